/*
 * Holds the persisted main-window settings and the repositories the window works with, and runs
 * the initial load of data from the device. The constructor first loads MainWindow from the given
 * file, then creates the device-info, configuration, user-message and two connection repositories,
 * handing the device-info repository to the configuration one. IntialLoadFromDevice resets the
 * first three and loads device info. Only if that succeeds does it load configuration, and it
 * reports the outcome through Done to the action registered with SetDoneAction. Dispose writes
 * MainWindow back to the same file.
 */
using AppLib;
using AppLib.Cfg;
using AppLib.Connect;
using AppLib.Settings;
using CentralModelLib;
using CentralModelLib.Repository;
using NLog;
using pclibCS;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ServisMan
{
    /// <summary>
    /// ActState and PrevState are marked XmlIgnore, so among the public properties only CultureInfo
    /// is left for XML serialization.
    /// </summary>
    [Serializable]
    public class MainWindow
    {
        MainWindowState _ActState;
        MainWindowState _PrevState;

        [XmlIgnore]
        public MainWindowState ActState
        {
            get { return _ActState; }
            set { _ActState = value; }
        }

        [XmlIgnore]
        public MainWindowState PrevState
        {
            get { return _PrevState; }
            set { _PrevState = value; }
        }

        public string CultureInfo { get; set; }
        /// <summary>
        /// These defaults stand until LoadFromFile replaces or fills the object; the state pair
        /// starts at None.
        /// </summary>
        public MainWindow()
        {
            _ActState = MainWindowState.None;
            _PrevState = MainWindowState.None;
            CultureInfo = "en-US";
        }
    }

    public class MainWindowRepository : RepositoryBase
    {
        private MainWindow _MainWindow;
        public MainWindow MainWindow { get { return _MainWindow; } }

        private ConfigurationRepository _configurationRepository;
        public ConfigurationRepository ConfigurationRepository { get { return _configurationRepository; } }

        private DeviceInfoRepository _deviceInfoRepository;
        public DeviceInfoRepository DeviceInfoRepository { get { return _deviceInfoRepository; } }

        private UserMsgRepository _userMsgRepository;
        public UserMsgRepository UserMsgRepository { get { return _userMsgRepository; } }

        private ConnectRepository _connectRepository;
        public ConnectRepository ConnectRepository { get { return _connectRepository; } }

        private ConnectUsbRepository _connectUsbRepository;
        public ConnectUsbRepository ConnectUsbRepository { get { return _connectUsbRepository; } }

        private readonly LnMain lnMain;
        private string _fileName;
        /// <summary>
        /// This lists only the repositories reset at the start of IntialLoadFromDevice; the two
        /// connection repositories are not in it.
        /// </summary>
        private IList<RepositoryBase> _repos = new List<RepositoryBase>();

        public MainWindowRepository(string fileName, LnMain lnMain)
        {
            // An empty name is rejected too, with the same exception type.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            this.lnMain = lnMain;

            this._MainWindow = new MainWindow();
            this._fileName = fileName;

            // This runs before the child repositories exist, so loading the window settings
            // depends on none of them.
            LoadFromFile(_fileName);

            _deviceInfoRepository = new DeviceInfoRepository(null, CentralModelLib.Model.CentralUnitType.Standard);
            _configurationRepository = new ConfigurationRepository(lnMain, new CfgDb(CommonSettings.ProgramConfigCompanyAndProductAndAppPath),
                _deviceInfoRepository, new LiftIPNotificationsRepository(), "centralunit");
            _userMsgRepository = new UserMsgRepository();
            _connectRepository = new ConnectRepository(System.IO.Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connect.config"));
            _connectUsbRepository = new ConnectUsbRepository(System.IO.Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connectUsb.config"));

            _repos.Add(_deviceInfoRepository);
            _repos.Add(_configurationRepository);
            _repos.Add(_userMsgRepository);
        }

        public void IntialLoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            foreach(RepositoryBase r in _repos)
            {
                r.Reset();
            }

            _logger.Info("Start of the initial data loading.");

            // The done action is registered before the load starts, so the callback is in place
            // when either completion handler calls Done.
            SetDoneAction(doneAction);           

            // Start: Load DeviceInfo
            _deviceInfoRepository.LoadFromDevice(DeviceInfoLoadedDone);
        }

        public void SetDispatcher(ILnDispatcher dispatcher)
        {
        }
        /// <summary>
        /// This is the first completion step. On failure the chain stops here and configuration is
        /// never requested, so Done is reached once on either path.
        /// </summary>
        private void DeviceInfoLoadedDone(object sender, RepositoryResultEventArgs result)
        {
            if (result.Success)
            {
                // Step 2: Load Configuration
                _logger.Info("Start of the loading configuration from the device.");
                _configurationRepository.LoadFromDevice(cfgLoaded, false);
            }
            else
            {
                _logger.Error("DeviceInfo not loaded from the device", result.Info.ToString());
                Done(result);
            }
        }

        private void cfgLoaded(object sender, RepositoryResultEventArgs result)
        {
            if (result.Success)
            {
                _logger.Info("Start of the loading real time data from the device.");
            }
            else
            {
                _logger.Error("cfg not loaded from the device", result.Info.ToString());
            }
            // Done receives the configuration result whether it succeeded or not, which ends the
            // chain.
            Done(result);
        }

        /// <summary>
        /// The fileName argument is not used; both save and load go to the path given to the
        /// constructor.
        /// </summary>
        public override bool SaveToFile(string fileName)
        {
            return Serializer.Serialize<MainWindow>(_fileName, _MainWindow);
        }

        public override bool LoadFromFile(string fileName)
        {
            return Serializer.Deserialize(_fileName, ref _MainWindow);
        }

        /// <summary>
        /// Of the child repositories only device info is disposed here, and the window settings are
        /// saved afterwards.
        /// </summary>
        public override void Dispose()
        {
            _logger.Info("Disposing of the MainWindowRepository");
            _deviceInfoRepository.Dispose();
            SaveToFile(_fileName);
        }


        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
