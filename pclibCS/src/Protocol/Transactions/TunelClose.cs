/*
 * Asks the native library to close the tunnel given to the constructor; no TunnelId is passed,
 * since the call names that tunnel itself.
 */
using pclibCS.External;

namespace pclibCS.Protocol.Transactions
{
    /// <summary>
    /// Closes a tunnel.
    /// </summary>
    public class TunelClose : Transaction
    {
        private uint _tunnelId;

        public TunelClose(uint tunnelId)
        {
            _tunnelId = tunnelId;
        }

        internal override bool Start()
        {
            base.Start();
            int error;
            return Started(Externals.TunelClose(_tunnelId, out error), error);
        }
    }
}
