using System;
using System.Threading.Tasks;
using pclibCS.External;
using pclibCS.Protocol;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// Saves the unit's log as the unit wrote it, for the diagnostic package.
    /// </summary>
    public class LnLogsDownloaderHelper
    {
        /// <summary>
        /// Downloads the log into fileName on a worker thread; done gets whether that succeeded.
        /// Returns false, without calling done, when no unit is connected.
        /// </summary>
        public bool LoadFromDevice(string fileName, Action<bool> done)
        {
            var protocol = DpProtocol.GetInstance();
            if (protocol == null || !protocol.IsConnected)
                return false;
            Task.Factory.StartNew(() => done(Externals.DownloadLogToFile(fileName) == ELnRet.LN_RET_OK));
            return true;
        }
    }
}
