/*
 * Keeps a RealTimeData snapshot of device status filled from a key=value monitor file, first
 * fetched from the device's /proc/monitor into the local program config folder and then refreshed
 * whenever a matching local file is written. The constructor prepares a file watcher left
 * disabled; LoadFromDevice runs a one-step receive Sequence whose completion parses the download,
 * enables the watcher, reports the result and marks the repository initialized. Later watcher
 * events are handed to Dispatcher, which must be set by then, to parse the changed file and delete
 * it. Reset turns the watcher off again.
 */
using System;
using System.Linq;
using AppLib;
using System.IO;
using CentralModelLib.Model.RealTime;
using pclibCS;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using AppLib.Settings;
using NLog;
using SharedStrings;


namespace CentralModelLib.Repository
{
	public class RealTimeDataRepository : RepositoryBase
	{
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public RealTimeData Data { get; private set; }

        public bool IsInitialized { get; set; }
        public ILnDispatcher Dispatcher { get; set; }
        public ModuleType ModuleType { get; private set; }

        /// <summary>
        /// Public limits for consumers; ParseMonitorFile itself does not check module ids against
        /// them.
        /// </summary>
        public const int IO_MODULES_COUNT = 8;
        public const int IO_PORTS_COUNT = 4;

        /// <summary>
        /// Key prefixes for per-module and per-camera lines, whose next character is the numeric
        /// id.
        /// </summary>
        private const string IO_MODULE = "IO_MODULE";
        private const string CAMERA = "CAMERA";

        /// <summary>
        /// Watches the monitor file's folder for writes to files whose names begin with the monitor
        /// file name; events only arrive after loadFromDeviceDone sets EnableRaisingEvents.
        /// </summary>
        private readonly FileSystemWatcher watcher;

        /// <summary>
        /// The serialNr given here should match the one later passed to LoadFromDevice, because
        /// both build the file name through GetMonitorFile and the watcher filter is fixed at
        /// construction.
        /// </summary>
        public RealTimeDataRepository(string serialNr = null, ModuleType defaultModuleType = ModuleType.Unknown)
        {
            IsInitialized = false;

            Data = new RealTimeData();
            ModuleType = defaultModuleType;

            FileInfo monitorFile = GetMonitorFile(serialNr);
            watcher = new FileSystemWatcher(monitorFile.DirectoryName)
            {
                Filter = monitorFile.Name == "monitor" ? monitorFile.Name + "*" : monitorFile.Name + "*",
                NotifyFilter = NotifyFilters.LastWrite
            };
            watcher.Changed += onFileChanged;
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            // Uses no serial number, so the download goes to the plain monitor file.
            LoadFromDevice(doneAction, null);
        }

        /// <summary>
        /// The doneAction is stored by SetDoneAction and invoked through Done from
        /// loadFromDeviceDone once the transfer finishes, whether or not it succeeded.
        /// </summary>
        public void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction, string serialNr = null)
        {
            SetDoneAction(doneAction);

            Sequence seq = new Sequence(true, loadFromDeviceDone);
            seq.Tunnel = TargetTunnel;

            FileInfo monitorFile = GetMonitorFile(serialNr);
            // Single transaction copying /proc/monitor from the device to the local monitor file;
            // loadFromDeviceDone reads it back as Transactions[0].
            seq.Add(new RecvFile("/proc/monitor", monitorFile.FullName));

            seq.BusyString = Resources.DeviceInfoLoadingBusyString;

            seq.Start();
        }

        /// <summary>
        /// Example: serial "A1" gives monitor_A1 in the program config folder; a null, empty or
        /// whitespace serial gives plain monitor.
        /// </summary>
        private static FileInfo GetMonitorFile(string serialNr)
        {
            string fileName = "monitor";

            if (!string.IsNullOrWhiteSpace(serialNr))
                fileName += "_" + serialNr;

            return new FileInfo(Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, fileName));
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {

        }

        public override bool SaveToFile(string fileName)
        {
            return true;
        }

        public override bool LoadFromFile(string fileName)
        {
            return true;
        }

        public override void Reset()
        {
            // Stops file events before notifying listeners and resetting the base, so later writes
            // to the monitor file no longer trigger parsing.
            watcher.EnableRaisingEvents = false;

            OnRepoChanged(new RepositoryResultEventArgs() { Success = true });

            base.Reset();
        }

        private void loadFromDeviceDone(TransactionCollBase coll)
        {
            Sequence seq = (Sequence)coll;
            // Parsing happens only on success, but the watcher is enabled and listeners are
            // notified in every case.
            if (coll.Success)
            {
                ParseMonitorFile(((RecvFile)seq.Transactions[0]).LocalPath);
            }

            watcher.EnableRaisingEvents = true;

            // Success and DisconnectedByHost are taken from the single receive transaction, not
            // from the sequence as a whole.
            RepositoryResultEventArgs e = new RepositoryResultEventArgs()
            {
                Success = !seq.Transactions[0].Error,
                DisconnectedByHost = (seq.Transactions[0].ErrorSource == TransactionErrorSourceType.DisconnectedByHost),
                Info = "Realtime data was not loaded."
            };

            Done(e);

            OnRepoChanged(e);
            // Set only after Done and OnRepoChanged have been called.
            IsInitialized = true;
        }

        private static bool parseLine(string line, out string key, out string value)
        {
            key = value = null;
            // Splits at the first '=' only, so values may contain '='; e.g. "A=b=c" gives key A
            // and value "b=c". A line without '=' returns false and is skipped. Key and value are
            // not trimmed.
            string[] splitted = line.Split(new[] { '=' }, 2);
            if (splitted.Count() != 2)
                return false;
            key = splitted[0];
            value = splitted[1];
            return true;
        }

        private void onFileChanged(object source, FileSystemEventArgs e)
        {
            if (e == null)
                return;

            // Parsing and deleting run through Dispatcher.BeginInvoke rather than on the watcher's
            // thread; the file is removed once parsed, and a failed delete is ignored.
            Dispatcher.BeginInvoke(this, (Action)(() =>
            {
                ParseMonitorFile(e.FullPath);

                try
                {
                    File.Delete(e.FullPath);
                }
                catch { }
            }), null);
        }

        private void ParseMonitorFile(string fileName)
        {
            StreamReader monitorFile = null;

            // Any exception, from a bad number, a missing property or an unreadable file, ends the
            // parse and is logged; values already assigned to Data stay as they are.
            try
            {
                using (monitorFile = new StreamReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
                {
                    string line = null;
                    string key, value;

                    while ((line = monitorFile.ReadLine()) != null)
                    {
                        if (parseLine(line, out key, out value))
                        {
                            if (key.StartsWith(IO_MODULE))
                            {
                                // The module id is the single character right after the prefix.
                                // Example: IO_MODULE3_INPUTS=5 gives id 3 and sets property
                                // IOModule3In to 5 by reflection; a STATE value is true only when
                                // it parses as 1.
                                int ioModuleId = int.Parse(new string(key[IO_MODULE.Length], 1));

                                if (key.Contains("STATE"))
                                    Data.GetType().GetProperty("IOModule" + ioModuleId + "State").SetValue(Data, int.Parse(value) == 1, null);
                                else if (key.Contains("INPUTS"))
                                    Data.GetType().GetProperty("IOModule" + ioModuleId + "In").SetValue(Data, int.Parse(value), null);
                                else if (key.Contains("OUTPUTS"))
                                    Data.GetType().GetProperty("IOModule" + ioModuleId + "Out").SetValue(Data, int.Parse(value), null);
                            }
                            else if (key.StartsWith(CAMERA))
                            {
                                // Same scheme for cameras, e.g. CAMERA1_STATE=1 sets Camera1State
                                // to true; other camera keys are ignored.
                                int cameraId = int.Parse(new string(key[CAMERA.Length], 1));

                                if (key.Contains("STATE"))
                                    Data.GetType().GetProperty("Camera" + cameraId + "State").SetValue(Data, int.Parse(value) == 1, null);
                            }

                            else
                            {
                                // Remaining keys map one to one onto Data; unknown keys fall
                                // through to default and are ignored.
                                switch (key)
                                {
                                    case "CORE_STATE":
                                        Data.CoreState = int.Parse(value);
                                        break;
                                    case "FS_FREE_SPACE":
                                        Data.FsFreeSpace = int.Parse(value);
                                        break;
                                    case "FS_USED_SPACE":
                                        Data.FsUsedSpace = int.Parse(value);
                                        break;
                                    case "FS_TOTAL_SPACE":
                                        Data.FsTotalSpace = int.Parse(value);
                                        break;

                                    case "EXT_LINE_TYPE":
                                        Data.ExtlType = int.Parse(value);
                                        // The numeric line type is cast straight to ModuleType,
                                        // and listeners are notified at once, before the rest of
                                        // the file is parsed.
                                        ModuleType = (ModuleType)Data.ExtlType;
                                        OnRepoChanged(new RepositoryResultEventArgs() { Success = true });
                                        break;

                                    case "EXT_LINE_CAPABILITIES":
                                        Data.ExtlCapabilities = int.Parse(value);
                                        break;

                                    case "EXT_LINE_STATE":
                                        Data.ExtlState = int.Parse(value);
                                        break;

                                    case "EXT_LINE_STATE_EX":
                                        Data.ExtlStateEx = int.Parse(value);
                                        break;
                                    case "GSM_OPERATOR_NAME":
                                        Data.GsmOperator = value;
                                        break;

                                    case "GSM_OPERATOR_ID":
                                        Data.GsmOperatorId = value;
                                        break;

                                    case "GSM_IMSI":
                                        Data.GsmImsi = value;
                                        break;
                                    case "GSM_IMEI":
                                        Data.GsmImei = value;
                                        break;
                                    case "GSM_ICCID":
                                        Data.GsmIccid = value;
                                        break;
                                    case "GSM_SIGNAL":
                                        Data.GsmSignal = int.Parse(value);
                                        break;
                                    case "GSM_SIM_LOCK":
                                        // Only the exact text "1" locks; any other value,
                                        // including " 1", clears the flag.
                                        if (value == "1")
                                            Data.GsmSimLock = true;
                                        else
                                            Data.GsmSimLock = false;
                                        break;
                                    case "GSM_IP_ADDR":
                                        Data.GsmIpAddress = value;
                                        break;
                                    case "GSM_MODULE_MANUF":
                                        Data.GsmModuleManuf = value;
                                        break;
                                    case "GSM_MODULE_TYPE":
                                        Data.GsmModuleType = value;
                                        break;
                                    case "GSM_MODULE_FW_VER":
                                        Data.GsmModuleFwVer = value;
                                        break;
                                    case "GSM_ACCESS_TECHNOLOGY":
                                        int technology = 0;
                                        // TryParse leaves 0 for a non-numeric value, so this key
                                        // alone cannot abort the parse.
                                        int.TryParse(value, out technology);
                                        Data.GsmTechnology = technology;
                                        break;

                                    case "PWR_BATT_VOLTAGE":
                                        Data.PwrBattVoltage = int.Parse(value);
                                        break;

                                    case "PWR_BATT_CAPACITY":
                                        Data.PwrBattCapacity = int.Parse(value);
                                        break;

                                    // Minutes of uptime are stored in PwrBattAge.
                                    case "PWR_BATT_UPTIME_MIN":
                                        Data.PwrBattAge = int.Parse(value);
                                        break;

                                    case "PWR_IN_OUT_CURRENT":
                                        Data.PwrBattCurrent = int.Parse(value);
                                        break;

                                    case "PWR_IN_OUT_TIME_EST":
                                        Data.PwrBattTimeEst = int.Parse(value);
                                        break;

                                    case "BATTERY_STATE":
                                        Data.PwrBattState = int.Parse(value);
                                        break;

                                    case "VOIP_NET_IPADDR":
                                        Data.IpAddress = value;
                                        break;

                                    case "VOIP_NET_NETMASK":
                                        Data.IpNetmask = value;
                                        break;

                                    case "VOIP_NET_GW":
                                        Data.IpGw = value;
                                        break;

                                    case "VOIP_NET_DNS":
                                        Data.IpDns = value;
                                        break;

                                    case "SYS_ERROR_FLAGS":
                                        Data.SysErrorFlags = value;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    monitorFile.Close();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("realtimeDataRepository parse monitor file error : {0} ", ex.ToString());
            }
        }

	}
}
