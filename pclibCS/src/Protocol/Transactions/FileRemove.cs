/*
 * Asks the native library to delete the remote file Path through this transaction's tunnel,
 * handing Started the returned value and error code.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Removes a remote file.
    /// </summary>
    public class FileRemove : Transaction
    {
        public string Path { get; private set; }

        public FileRemove(string path)
        {
            Path = path;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.FileRemove(Path, out error, TunnelId), error);
        }
    }
}
