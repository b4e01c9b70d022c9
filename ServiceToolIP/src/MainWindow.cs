/*
 * Loads a persisted window state (culture plus current and previous window state) from a file and
 * owns the set of repositories the service tool uses for one device. The repository constructor
 * loads the MainWindow object from the given file and builds every sub-repository, and Dispose
 * writes that object back to the same file. IntialLoadFromDevice resets the registered
 * repositories and runs a chain of callbacks: device info, then configuration, then real-time
 * data. A failed step ends the chain and passes its own result to Done; after the real-time load,
 * Done receives the configuration result.
 */
namespace ServiceToolIP
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using AppLib;
    using AppLib.Cfg;
    using AppLib.Connect;
    using AppLib.Settings;

    using CentralModelLib.Model;
    using CentralModelLib.Repository;

    using CentralViewModelLib;

    using pclibCS;
    using ServiceToolIP.Model;
    using ServiceToolIP.View;

    using NLog;
    using SharedStrings;

    [Serializable]
    public class MainWindow
    {
        /// <summary>
        /// Runtime-only window state; the XmlIgnore on its property keeps it out of XML
        /// serialization, so a reloaded file starts from the default set in the constructor.
        /// </summary>
        private MainWindowState _ActState;
        private MainWindowState _PrevState;

        [System.Xml.Serialization.XmlIgnore]
        public MainWindowState ActState
        {
            get { return this._ActState; }
            set { this._ActState = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public MainWindowState PrevState
        {
            get { return this._PrevState; }
            set { this._PrevState = value; }
        }
        /// <summary>
        /// Culture name stored with the window; defaults to "en-US" until a loaded file supplies
        /// another value.
        /// </summary>
        public string CultureInfo { get; set; }

        public MainWindow()
        {
            this._ActState = MainWindowState.None;
            this._PrevState = MainWindowState.None;
            this.CultureInfo = "en-US";
        }
    }

    /// <summary>
    /// Repo for main window
    /// </summary>
    public class MainWindowRepository : RepositoryBase
    {
        #region Data members
        // logger
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private MainWindow _MainWindow;

        private LnLogsRepository _lnLogsRepository;
        private LnLogsSettingsRepository _lnLogsSettingsRepository;

        private ConfigurationRepository _configurationRepository;
        private DeviceInfoRepository _deviceInfoRepository;
        private DiagPackageRepository _diagnosticsRepository;
        private RealTimeDataRepository _realTimeDataRepository;

        private CfgDb _cfgDb;
        private UserMsgRepository _userMsgRepository;

        private ConnectRepository _connectRepository;
        private ConnectTcpRepository _connectTcpRepository;

        private LiftIPNotificationsRepository _notifRepo;

        private ProtocolLogsRepository _protocolLogsRepo;

        private readonly LnMain lnMain;

        private string _fileName;

        #endregion Data members

        #region Properties

        public MainWindow MainWindow { get { return _MainWindow; } }

        public LnLogsRepository LnLogsRepository { get { return _lnLogsRepository; } }
        public LnLogsSettingsRepository LnLogsSettingsRepository { get { return _lnLogsSettingsRepository; } }

        public ConfigurationRepository ConfigurationRepository { get { return _configurationRepository; } }
        public DeviceInfoRepository DeviceInfoRepository { get { return _deviceInfoRepository; } }
        public DiagPackageRepository DiagnosticsRepository { get { return _diagnosticsRepository; } }
        public RealTimeDataRepository RealTimeDataRepository { get { return _realTimeDataRepository; } }

        public CfgDb Db { get { return _cfgDb; } }
        public UserMsgRepository UserMsgRepository { get { return _userMsgRepository; } }

        public ConnectRepository ConnectRepository { get { return _connectRepository; } }
        public ConnectTcpRepository ConnectTcpRepository { get { return this._connectTcpRepository; } }

        public ProtocolLogsRepository ProtocolLogsRepo
        {
            get { return _protocolLogsRepo; }
        }

        #endregion Properties

        /// <summary>
        /// Paths are built once, when the type is initialized, under the program configuration
        /// folder from CommonSettings.
        /// </summary>
        private static readonly string _connectTcpRepositoryFileName = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connectTcp.config");
        private static readonly string _connectUsbRepositoryFileName = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connectUsb.config");
        private static readonly string _connectRepositoryFileName = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "connect.config");

        /// <summary>
        /// Repositories reset at the start of IntialLoadFromDevice, in the order they are added in
        /// the constructor. _diagnosticsRepository, _notifRepo and _cfgDb are not added, so they
        /// are not reset there.
        /// </summary>
        private IList<RepositoryBase> _repos = new List<RepositoryBase>();

        public MainWindowRepository(string fileName, LnMain lnMain)
        {
            // Empty strings are rejected too, with the same ArgumentNullException.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            this.lnMain = lnMain;

            // A default MainWindow exists before loading, so _MainWindow is not null when
            // LoadFromFile passes it by ref.
            this._MainWindow = new MainWindow();
            this._fileName = fileName;
            // LoadFromFile reads _fileName rather than its argument, so _fileName has to be set
            // before this call.
            this.LoadFromFile(this._fileName);

            this._cfgDb = new CfgDb(CommonSettings.ProgramConfigCompanyAndProductAndAppPath);

            this._lnLogsRepository = new LnLogsRepository(lnMain);
            this._lnLogsSettingsRepository = new LnLogsSettingsRepository();

            this._deviceInfoRepository = new DeviceInfoRepository("LiftIP", CentralModelLib.Model.CentralUnitType.EasyDriveNT, false);

            this._notifRepo = new LiftIPNotificationsRepository();
            // Takes _cfgDb, _deviceInfoRepository and _notifRepo, so all three must be created
            // before this line.
            this._configurationRepository = new ConfigurationRepository(lnMain, _cfgDb, _deviceInfoRepository, _notifRepo, "liftip");
            this._userMsgRepository = new UserMsgRepository();
            this._connectTcpRepository = new ConnectTcpRepository(MainWindowRepository._connectTcpRepositoryFileName);
            this._connectRepository = new ConnectRepository(MainWindowRepository._connectRepositoryFileName);
            this._diagnosticsRepository = new DiagPackageRepository();
            // Created with null as its first argument; its Dispatcher is set only through
            // SetDispatcher.
            this._realTimeDataRepository = new RealTimeDataRepository(null, ModuleType.EasyDrive);
            _protocolLogsRepo = new ProtocolLogsRepository();

            this._repos.Add(this._lnLogsRepository);
            this._repos.Add(this._lnLogsSettingsRepository);
            this._repos.Add(this._deviceInfoRepository);
            this._repos.Add(this._configurationRepository);
            this._repos.Add(this._userMsgRepository);
            this._repos.Add(this._connectTcpRepository);
            this._repos.Add(this._connectRepository);
            this._repos.Add(this._realTimeDataRepository);
            this._repos.Add(this._protocolLogsRepo);
        }

        /// <summary>
        /// Starts the asynchronous chain and returns at once; doneAction is reached through Done
        /// when a step fails or when real-time data has loaded.
        /// </summary>
        public void IntialLoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            foreach (var repo in this._repos)
            {
                repo.Reset();
            }

            logger.Info("Start of the initial data loading.");

            // Set before the first load starts, because every callback in the chain ends in Done.
            this.SetDoneAction(doneAction);

            // DeviceInfoLoadedDone runs next and needs a successful result before configuration is
            // requested.
            this._deviceInfoRepository.LoadFromDevice(this.DeviceInfoLoadedDone);
        }

        public void SetDispatcher(ILnDispatcher dispatcher)
        {
            this._realTimeDataRepository.Dispatcher = dispatcher;
        }

        /// <summary>
        /// First callback in the chain. On failure, configuration and real-time data are not
        /// requested.
        /// </summary>
        private void DeviceInfoLoadedDone(object sender, RepositoryResultEventArgs result)
        {
            if (result.Success)
            {
                logger.Info("Start of the loading configuration from the device.");
                this._configurationRepository.LoadFromDevice(this.cfgLoaded, false);
            }
            else
            {
                logger.Error("DeviceInfo not loaded from the device", ((object)result.Info).ToString());
                this.Done(result);
            }
        }

        /// <summary>
        /// Second callback in the chain. The real-time request uses the serial number read in the
        /// device-info step, so it depends on that step having succeeded.
        /// </summary>
        private void cfgLoaded(object sender, RepositoryResultEventArgs result)
        {
            if (result.Success)
            {
                logger.Info("Start of the loading real time data from the device.");
                this._realTimeDataRepository.LoadFromDevice(
                    (snd, e) =>
                    {
                        // Hands on the configuration result; the real-time load's own arguments
                        // are not used, so Done reports success whenever configuration loaded.
                        this.Done(result);
                    }, this._deviceInfoRepository.DeviceInfo.SerialNumber);
            }
            else
            {
                logger.Error("cfg not loaded from the device", ((object)result.Info).ToString());
                this.Done(result);
            }
        }

        /// <summary>
        /// Always writes to the path given to the constructor; the fileName argument is not used.
        /// </summary>
        public override bool SaveToFile(string fileName)
        {
            return Serializer.Serialize<MainWindow>(this._fileName, this._MainWindow);
        }

        /// <summary>
        /// Reads from _fileName, not from fileName; the instance is passed by ref so the
        /// deserializer can assign it.
        /// </summary>
        public override bool LoadFromFile(string fileName)
        {
            return Serializer.Deserialize<MainWindow>(this._fileName, ref this._MainWindow);
        }

        /// <summary>
        /// Disposes five of the sub-repositories, then saves the window state to the constructor's
        /// file as the last step.
        /// </summary>
        public override void Dispose()
        {
            logger.Info("Disposing of the MainWindowRepository");
            this._deviceInfoRepository.Dispose();
            this._lnLogsRepository.Dispose();
            this._lnLogsSettingsRepository.Dispose();
            this._connectTcpRepository.Dispose();
            this._connectRepository.Dispose();
            this.SaveToFile(this._fileName);
        }
    }
}
