/*
 * Starts a firmware upgrade through the native externals layer, using the given flags and this
 * transaction's tunnel; on failure it stores the error code, otherwise the returned value becomes
 * the transaction Id.
 */
using pclibCS.External;
using System;

namespace pclibCS.Protocol.Transactions {

    /// <summary>
    /// Upgrades device firmware
    /// </summary>
    public class UpgradeFw : Transaction {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private UInt32 flags;

        public UpgradeFw(UInt32 flags) {
            this.flags = flags;
        }

        internal override bool Start() {
            base.Start();

            int error = 0;
            // A null result means the call failed, and error then holds the reason.
            var result = Externals.UpgradeFw(this.flags, out error, this.TunnelId);
            if (result == null) {
                _logger.Error("obtaining version failed with error:{0}", error);
                ErrorCode = error;
                return false;
            }

            Id = result.Value;
            _logger.Debug("version id:{0}", result);
            return true;
        }
    }
}
