using System;
using System.Runtime.InteropServices;
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Checks the protocol version with the peer; the finished data is the peer's ELnVersion,
    /// copied to Data.
    /// </summary>
    public class Version : Transaction
    {
        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.Version(out error, TunnelId), error);
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status)
        {
            base.Update(data, status);
            if (status == ELnDpTransactionStatus.FINISHED && data != IntPtr.Zero)
            {
                Data = (ELnVersion)Marshal.PtrToStructure(data, typeof(ELnVersion));
            }
        }
    }
}
