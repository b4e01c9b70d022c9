/*
 * Asks the native library to copy the local file LocalPath to the remote file RemotePath through
 * this transaction's tunnel. FileSend still takes the remote path first, and Started gets its
 * returned value and error code.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Copies a local file to a remote one.
    /// </summary>
    public class SendFile : Transaction
    {
        public string RemotePath { get; private set; }
        public string LocalPath { get; private set; }

        public SendFile(string remotePath, string localPath)
        {
            RemotePath = remotePath;
            LocalPath = localPath;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.FileSend(RemotePath, LocalPath, out error, TunnelId), error);
        }
    }
}
