/*
 * Gets the software version as a single 16-bit number: Start sends the request over the
 * transaction's tunnel and records its Id, and Update later reads the number from the data buffer
 * once the status is FINISHED.
 */
using pclibCS.External;
using System;
using System.Runtime.InteropServices;

namespace pclibCS.Protocol.Transactions {

    /// <summary>
    /// Get SW version as simple integer
    /// </summary>
    public class Version2 : Transaction {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public UInt16 VersionInt {
            get;
            private set;
        }

        internal override bool Start() {
            base.Start();

            int error = 0;
            var result = Externals.Version2(out error, this.TunnelId);
            if (result == null) {
                _logger.Error("obtaining version2 failed with error:{0}", error);
                ErrorCode = error;
                return false;
            }

            Id = result.Value;
            _logger.Debug("version2 id:{0}", result);
            return true;
        }

        internal override void Update(IntPtr data, ELnDpTransactionStatus status) {
            base.Update(data, status);

            if (status == ELnDpTransactionStatus.FINISHED) {
                // The buffer is read as a signed 16-bit value and cast to UInt16, so the bits are
                // kept; a raw -1 becomes 65535.
                VersionInt = (UInt16)Marshal.ReadInt16(data);
            }
        }
    }
}
