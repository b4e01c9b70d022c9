/*
 * Asks the native library to copy the remote file RemotePath into the local file LocalPath through
 * this transaction's tunnel. FileRecv takes the remote path first, and Started gets its returned
 * value and error code.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Copies a remote file to a local one.
    /// </summary>
    public class RecvFile : Transaction
    {
        public string RemotePath { get; private set; }
        public string LocalPath { get; private set; }

        public RecvFile(string remotePath, string localPath)
        {
            RemotePath = remotePath;
            LocalPath = localPath;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.FileRecv(RemotePath, LocalPath, out error, TunnelId), error);
        }
    }
}
