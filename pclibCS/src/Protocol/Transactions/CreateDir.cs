/*
 * Asks the native library to create the remote folder Path through this transaction's tunnel,
 * handing Started the returned value and error code.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Creates a remote folder.
    /// </summary>
    public class CreateDir : Transaction
    {
        public string Path { get; private set; }

        public CreateDir(string path)
        {
            Path = path;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.CreateDir(Path, out error, TunnelId), error);
        }
    }
}
