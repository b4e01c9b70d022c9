using System;
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Lists a remote folder; the finished data is an ELnListData of ELnFileData, copied to Data
    /// as ELnFileData[].
    /// </summary>
    public class FileList : Transaction
    {
        public string Path { get; private set; }

        public FileList(string path)
        {
            Path = path;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.FileList(Path, out error, TunnelId), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                var list = ELnListData.Read(data);
                Data = Utils.StructArrayFromIntPtr<ELnFileData>(list.items, list.count);
            }
        }
    }
}
