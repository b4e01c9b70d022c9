/*
 * Extends the repository result arguments with the name of a hardware info file.
 */
using AppLib;
using CentralModelLib.Model;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace CentralModelLib.Repository
{
    public class DeviceInfoRepositoryResultEventArgs : RepositoryResultEventArgs
    {
        public string HwInfoFileName { get; set; }
    }
}
