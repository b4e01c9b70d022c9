using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AppLib;
using System.ComponentModel;
using SharedStrings;
using CentralModelLib;
using CentralModelLib.Repository;
using CentralViewModelLib;
using System.Diagnostics;
using AppLib.ModalDialogs;
using CentralViewModelLib.DeviceInfo;
using NLog;
using AppLib.Connect;

namespace ServisMan
{
    /// <summary>
    /// Main window view model. It owns the child view models, switches the frame between the
    /// connect view and the main menu, and reacts to connection events raised by LnMain.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Repository - data model.
        /// </summary>
        private MainWindowRepository _repository;
        /// <summary>
        /// Delegate for the navigation method.
        /// </summary>
        private Action<Page> _OnNavigate;
        /// <summary>
        /// View model of the CFG.
        /// </summary>
        private ConfigurationViewModel _configurationViewModel;
        /// <summary>
        /// View model of the Device info.
        /// </summary>
        private DeviceInfoViewModel _deviceInfoViewModel;
        /// <summary>
        /// View model of the Upgrade FW.
        /// </summary>
        private UpgradeFwViewModel _upgradeFwViewModel;
        /// <summary>
        /// View model of the Small Studio.
        /// </summary>
        private SmallStudioViewModel _smallStudioViewModel;
        /// <summary>
        /// View model of the Connect view.
        /// </summary>
        private ConnectViewModel _connectViewModel;
        /// <summary>
        /// View of the Connect.
        /// </summary>
        private ConnectView _connectView;
        /// <summary>
        /// View model of the Main menu.
        /// </summary>
        private MainMenuViewModel _mainMenuViewModel;
        /// <summary>
        /// View of main menu.
        /// </summary>
        private MainMenuView _mainMenuView;
        /// <summary>
        /// Command for the Connect menu item.
        /// </summary>
        private RelayCommand _ConnectCmd;
        /// <summary>
        /// Window.
        /// </summary>
        private Window _window;
        /// <summary>
        /// Command for the Disconnect menu item.
        /// </summary>
        private RelayCommand _DisconnectCmd;
        /// <summary>
        /// Command for the Exit menu item.
        /// </summary>
        private RelayCommand _ExitCmd;
        /// <summary>
        /// Command for the Help menu item.
        /// </summary>
        private RelayCommand _HelpCmd;
        /// <summary>
        /// Command for the About menu item.
        /// </summary>
        private RelayCommand _AboutCmd;
        /// <summary>
        /// Command for the Czech menu item.
        /// </summary>
        private RelayCommand _CzechCmd;
        /// <summary>
        /// Command for the English menu item.
        /// </summary>
        private RelayCommand _EnglishCmd;
        /// <summary>
        /// Command for the Deutch menu item.
        /// </summary>
        private RelayCommand _DeutschCmd;
        /// <summary>
        /// Command for the Spanish menu item.
        /// </summary>
        private RelayCommand _SpanishCmd;
        /// <summary>
        /// Command for the French menu item.
        /// </summary>
        private RelayCommand _FrenchCmd;
        /// <summary>
        /// Command for the Italian menu item.
        /// </summary>
        private RelayCommand _ItalianCmd;
        /// <summary>
        /// Command for the Russian menu item.
        /// </summary>
        private RelayCommand _RussianCmd;
        /// <summary>
        /// Command for the New configuration menu item.
        /// </summary>
        private RelayCommand _NewCfgCmd;
        /// <summary>
        /// Copy of the shared object.
        /// </summary>
        private LnMain _lnMain;
        /// <summary>
        /// If connected.
        /// </summary>
        private bool _connect;
        /// <summary>
        /// If the configuration view model is loaded.
        /// </summary>
        public bool CfgLoaded;
        /// <summary>
        /// If the log is loaded.
        /// </summary>
        public bool LogLoaded;
        /// <summary>
        /// Gets the Connect command.
        /// </summary>
        public RelayCommand ConnectCmd
        {
            get { return _ConnectCmd; }
        }
        /// <summary>
        /// Gets the Disconnect command.
        /// </summary>
        public RelayCommand DisconnectCmd
        {
            get { return _DisconnectCmd; }
        }
        /// <summary>
        /// Gets the Exit command.
        /// </summary>
        public RelayCommand ExitCmd
        {
            get { return _ExitCmd; }
        }
        /// <summary>
        /// Gets the Help command.
        /// </summary>
        public RelayCommand HelpCmd
        {
            get { return _HelpCmd; }
        }
        /// <summary>
        /// Gets the About command.
        /// </summary>
        public RelayCommand AboutCmd
        {
            get { return _AboutCmd; }
        }
        /// <summary>
        /// Gets the Czech command.
        /// </summary>
        public RelayCommand CzechCmd
        {
            get { return _CzechCmd; }
        }
        /// <summary>
        /// Gets the English command.
        /// </summary>
        public RelayCommand EnglishCmd
        {
            get { return _EnglishCmd; }
        }
        /// <summary>
        /// Gets the Deutsch command.
        /// </summary>
        public RelayCommand DeutschCmd
        {
            get { return _DeutschCmd; }
        }
        /// <summary>
        /// Gets the Spanish command.
        /// </summary>
        public RelayCommand SpanishCmd
        {
            get { return _SpanishCmd; }
        }
        /// <summary>
        /// Gets the French command.
        /// </summary>
        public RelayCommand FrenchCmd
        {
            get { return _FrenchCmd; }
        }
        /// <summary>
        /// Gets the Italian command.
        /// </summary>
        public RelayCommand ItalianCmd
        {
            get { return _ItalianCmd; }
        }
        /// <summary>
        /// Gets the Russian command.
        /// </summary>
        public RelayCommand RussianCmd
        {
            get { return _RussianCmd; }
        }
        /// <summary>
        /// Gets the New command.
        /// </summary>
        public RelayCommand NewCfgCmd
        {
            get { return _NewCfgCmd; }
        }

        /// <summary>
        /// Gets the shared connection object.
        /// </summary>
        public LnMain LnMain
        {
            get { return _lnMain; }
        }
 
        /// <summary>
        /// Gets fw version of a device.
        /// </summary>
        public string FwVersion
        {
            // While the device reports a null version, the format argument is empty, so the label
            // shows only the resource text.
            get { return String.Format(Resources.DeviceFwVersion, _deviceInfoViewModel.FwVersion.IsNullVersion() ? "" : _deviceInfoViewModel.FwVersion.ToLongVersionString()); }
            // The assigned value is ignored. Setting this property only raises change
            // notification, so bindings re-read the formatted getter.
            set { OnPropertyChanged("FwVersion"); }
        }

        /// <summary>
        /// Gets User.
        /// </summary>
        public string CurrentUser
        {
            // LoginContext is read on every call; the view is notified through "CurrentUser" after
            // authentication.
            get { return String.Format(Resources.CurrentUser, LnMain.LoginContext.Username); }
        }

        /// <summary>
        /// Gets serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return String.Format(Resources.DeviceSerialNumber, _deviceInfoViewModel.SerialNumber); }
            // The assigned value is ignored. Setting this property only raises change notification
            // for the formatted getter.
            set { OnPropertyChanged("SerialNumber"); }
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header
        {
            get { return Resources.AppNameServiceTool; }
        }

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        public string CurrentCulture
        {
            get { return _repository.MainWindow.CultureInfo; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="window">Window.</param>
        /// <param name="repository">Repository.</param>
        /// <param name="onNavigate">Method for the navigation.</param>
        /// <param name="lnMain">Class with the session of the current connection.</param>
        public MainWindowViewModel(Window window, MainWindowRepository repository, Action<Page> onNavigate, LnMain lnMain)
        {
            // The repository, the navigation delegate and the window are required; lnMain is used
            // directly below.
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (onNavigate == null)
            {
                throw new ArgumentNullException("onNavigate");
            }
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            _repository = repository;
            _OnNavigate = onNavigate;
            _window = window;
            _lnMain = lnMain;
            _lnMain.ConnectingCompleted += _lnMain_ConnectingCompleted;
            _lnMain.DisconnectedByHost += _lnMain_DisconnectedByHost;
            _lnMain.DisconnectedByUser += _lnMain_DisconnectedByUser;
            _deviceInfoViewModel = new DeviceInfoViewModel(_window, _repository.DeviceInfoRepository);
            // Forwards FwVersion and SerialNumber changes, so the labels built from those
            // properties refresh.
            _repository.DeviceInfoRepository.PropertyChanged += DeviceInfoRepository_PropertyChanged;
            _upgradeFwViewModel = new UpgradeFwViewModel(_window, lnMain, _repository.DeviceInfoRepository);
            _upgradeFwViewModel.SuccessfullyUpgraded += _upgradeFwViewModel_SuccessfullyUpgraded;
            SetCommands();
            _connectView = new ConnectView();
            _mainMenuView = new MainMenuView();
            // Connect and Disconnect are passed in as callbacks, so the menu can switch the frame
            // and close the session.
            _mainMenuViewModel = new MainMenuViewModel(_lnMain, _repository, Connect, Disconnect);
            _mainMenuView.DataContext = _mainMenuViewModel;
            _mainMenuViewModel.SelectedItemChanged += _mainMenuViewModel_SelectedItemChanged;
            CfgLoaded = false;
            LogLoaded = false;
            // The window starts on the main menu, not connected. SetCfgState must follow, because
            // it navigates to a page of the menu built here.
            NavigateMainFrame(false);
            SetCfgState();
            _mainMenuViewModel.IsConnected = false;
        }

        /// <summary>
        /// When FW upgraded.
        /// </summary>
        private void _upgradeFwViewModel_SuccessfullyUpgraded()
        {
            CheckIfDisconnect();
            NavigateMainFrame(true);
        }

        /// <summary>
        /// When back from the connect view.
        /// </summary>
        private void BackFromConnectView()
        {
            NavigateMainFrame(false);
        }

        /// <summary>
        /// When connect.
        /// </summary>
        /// <param name="obj">Object.</param>
        private void Connect(object obj)
        {
            NavigateMainFrame(true);
        }

        /// <summary>
        /// When disconnect.
        /// </summary>
        /// <param name="obj">Object.</param>
        private void Disconnect(object obj)
        {
            CheckIfDisconnect();
        }

        /// <summary>
        /// When Index changed.
        /// </summary>
        /// <param name="obj">New item.</param>
        /// <param name="oldItem">Old item.</param>
        private void _mainMenuViewModel_SelectedItemChanged(string obj, string oldItem)
        {
            // Keys must match the page names used by the main menu. An unknown key changes
            // nothing.
            if (obj == "MainMenuParametres")
            {
                _mainMenuViewModel.DataContextMenuItems = _configurationViewModel;
            }
            if (obj == "MainMenuDeviceInfo")
            {
                // The device info page has no menu items of its own, so the menu item context is
                // cleared.
                FrameworkElement fe = (FrameworkElement)_mainMenuViewModel.GetPage("MainMenuDeviceInfo");
                fe.DataContext = _deviceInfoViewModel;
                fe.DataContext = _deviceInfoViewModel;
                _mainMenuViewModel.DataContextMenuItems = null;
            }
            if (obj == "MainMenuSmallStudio")
            {
                _mainMenuViewModel.GetPage(obj).DataContext = _smallStudioViewModel;
                _mainMenuViewModel.DataContextMenuItems = _smallStudioViewModel;
            }
            if (obj == "MainMenuUpgradeFw")
            {
                _mainMenuViewModel.GetPage(obj).DataContext = _upgradeFwViewModel;
                _mainMenuViewModel.DataContextMenuItems = _upgradeFwViewModel;
            }

        }

        /// <summary>
        /// Navigation of the main window frame.
        /// </summary>
        /// <param name="connect"> True - connect, false - main menu.</param>
        private void NavigateMainFrame(bool connect)
        {
            if (connect)
            {
                // The connect view model is created once and reused. Its back command and events
                // are set again on every entry.
                if (_connectViewModel == null)
                {
                    _connectViewModel = new ConnectViewModel(_window, _lnMain, _repository.ConnectRepository, null,
                        _repository.ConnectUsbRepository, _repository.ConfigurationRepository);
                }
                _connectViewModel.BackCmd = new RelayCommand((param) => BackFromConnectView());
                _connectViewModel.SetEvents();
                _connectViewModel.HeaderString = Resources.ConnectToDevice;
                _connectView.DataContext = _connectViewModel;
                // The service tool connects over USB: this starts the device scan, and the saved
                // username and password reach the view once it holds the view model.
                _connectViewModel.IsUsbSelected = true;
                _repository.ConnectUsbRepository.LoadFromFile();
                // A new SmallStudioViewModel is created on each connect attempt; CheckIfDisconnect
                // disposes it.
                _smallStudioViewModel = new SmallStudioViewModel(_window, _repository.UserMsgRepository);
                _OnNavigate(_connectView);
                // Stays true while the connect view is shown, so CanConnect disables the Connect
                // command.
                _connect = true;
            }
            else
            {
                HideConnectView();
                _mainMenuViewModel.BuildMainMenu();
                _OnNavigate(_mainMenuView);
                _connect = false;
            }
        }

        /// <summary>
        /// Saves the USB login and stops the device scan once the connect view is left.
        /// </summary>
        private void HideConnectView()
        {
            if (_connectViewModel != null)
            {
                _repository.ConnectUsbRepository.SaveToFile();
                _connectViewModel.DisposeEvents();
            }
        }

        /// <summary>
        /// Navigation of the main window frame.
        /// </summary>
        private void NavigateServiceMode()
        {
            HideConnectView();
            // Service mode is set before BuildMainMenu, so the menu is built for that mode.
            _mainMenuViewModel.ServiceMode = true;
            _mainMenuViewModel.BuildMainMenu();
            _OnNavigate(_mainMenuView);
            _connect = false;
        }
        

        /// <summary>
        /// Non-blocking load of data from a device.
        /// </summary>
        private void InitialLoad()
        {
            // Returns at once; InitialLoadDone runs when the load finishes.
            _repository.IntialLoadFromDevice(InitialLoadDone);
        }

        /// <summary>
        /// Is called after finishing of initial load.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="value">Value.</param>
        private void InitialLoadDone(object sender, RepositoryResultEventArgs value)
        {
            // On success, service mode is left and the normal menu and configuration editor are
            // rebuilt.
            if (value.Success)
            {
                _mainMenuViewModel.ServiceMode = false;
                NavigateMainFrame(false);
                SetCfgState();
            }
            else
            {
                // A host disconnect shows nothing here; the DisconnectedByHost handler already
                // clears the connected state.
                if (!value.DisconnectedByHost)
                {
                    // Any other DB_STATUS value does nothing. Failure info of any other type
                    // switches to service mode.
                    if (value.Info is ConfigurationRepository.DB_STATUS)
                    {
                        if ((ConfigurationRepository.DB_STATUS)value.Info == ConfigurationRepository.DB_STATUS.INITIALLOAD_VALID_CFG_BUT_ERROR)
                        {
                            Disconnect(null);
                            InformationWindow.ShowDialogStaticAsync(_window, Resources.AppNameServiceTool,
                                Resources.ConfigurationEditorCfgError, Resources.ConfigurationEditorCfgErrorSugg);
                        }
                    }
                    else
                    {
                        NavigateServiceMode();
                        InformationWindow.ShowDialogStaticAsync(_window, Resources.AppNameServiceTool,
                            Resources.ServiceToolServiceMode, Resources.ServiceToolServiceModeSuggestion);
                    }
                }
              
            }
        }

        /// <summary>
        /// Start of the CFG menu.
        /// </summary>
        public void SetCfgState()
        {
            var cfgView = _mainMenuViewModel.Navigate("MainMenuParametres");
            // The configuration view model is created once and reused across connections.
            // CfgLoaded is set only at that point.
            if (_configurationViewModel == null)
            {
                _configurationViewModel = new ConfigurationViewModel(_lnMain, _repository.ConfigurationRepository, 
                    _repository.DeviceInfoRepository, _window);
                CfgLoaded = true;
            }
            ((CentralViewLib.Cfg.ConfigurationEditor)cfgView).SetDataContext(_configurationViewModel);
            _mainMenuViewModel.DataContextMenuItems = _configurationViewModel;
            
        }

        /// <summary>
        /// When device info changes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Parameter.</param>
        private void DeviceInfoRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FwVersion" || e.PropertyName == "SerialNumber")
            {  
                    OnPropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// When LIB disconnects by host action.
        /// </summary>
        private void _lnMain_DisconnectedByHost()
        {
            _mainMenuViewModel.IsConnected = false;
            logger.Info("Disconnected by the host");
        }
        /// <summary>
        /// When LIB disconnects by user action.
        /// </summary>
        private void _lnMain_DisconnectedByUser()
        {
            _mainMenuViewModel.IsConnected = false;
            logger.Info("Disconnected by the user");
        }

        /// <summary>
        /// When connection finishes.
        /// </summary>
        /// <param name="state">Final state of the connection with the device.</param>
        /// <param name="errorString">Error string optional.</param>
        private void _lnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
        {
            if (state == LnMain.MainState.NotConnected)
            {
                logger.Error("Not connected to the device");
                new ErrorWindow().ShowDialog(_window, LnApp.AppName, 
                    String.Format(Resources.ConnectingToError, LnApp.LnMain.FormatHostString()),
                    Resources.ConnectingToSuggestionUSB.Replace("\\n", "\n"));
            }
            else
            {
                if (state == LnMain.MainState.NotAuthenticated)
                {
                    logger.Error("Not authenticated to the device.");
                    ErrorWindow ew = new ErrorWindow();
                    // Compares with localized resource text, so it matches only when LnMain
                    // reports exactly that string.
                    if (errorString == Resources.AuthorizationHostError)
                    {
                        ew.ShowDialog(_window, LnApp.AppName, Resources.AuthorizationError, Resources.AuthorizationHostError);
                    }
                    else
                    {
                        ew.ShowDialog(_window, LnApp.AppName, Resources.AuthorizationError, Resources.AuthorizationSuggestion);
                    }  
                }
                else
                {
                    if (state == LnMain.MainState.Authenticated)
                    {
                        logger.Info("Authenticated to the device.");
                        // The load is started before IsConnected is set; its completion callback
                        // arrives later.
                        InitialLoad();                        
                        _mainMenuViewModel.IsConnected = true;
                        OnPropertyChanged("CurrentUser");
                    }
                    else
                    {
                        // Any other state shows no message.
                        if (state == LnMain.MainState.ProtVerNotSupp)
                        {
                            new ErrorWindow().ShowDialog(_window, LnApp.AppName, Resources.ProtocolVersionError, Resources.ProtocolVersionErrorSugg);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Setting of an action for the commands.
        /// </summary>
        private void SetCommands()
        {
            // New configuration only navigates to the editor page.
            _NewCfgCmd = new RelayCommand((param) => { _mainMenuViewModel.Navigate("MainMenuParametres"); });
            _ConnectCmd = new RelayCommand((param) => NavigateMainFrame(true), (param) => CanConnect());
            _AboutCmd = new RelayCommand((param) => ShowAbout());
            _DisconnectCmd = new RelayCommand((param) => CheckIfDisconnect(), (param) => CanDisconnect());
            _ExitCmd = new RelayCommand((param) => CheckIfExit());
            // These culture names are saved to the settings. The App constructor turns them into a
            // CultureInfo at the next start.
            _CzechCmd = new RelayCommand((param) => SetLang("cs-CZ"));
            _DeutschCmd = new RelayCommand((param) => SetLang("de-DE"));
            _EnglishCmd = new RelayCommand((param) => SetLang("en-US"));
            _FrenchCmd = new RelayCommand((param) => SetLang("fr-FR"));
            _ItalianCmd = new RelayCommand((param) => SetLang("it-IT"));
            _SpanishCmd = new RelayCommand((param) => SetLang("es-ES"));
            _RussianCmd = new RelayCommand((param) => SetLang("ru-RU"));
            _HelpCmd = new RelayCommand((param) => ShowHelp());
        }

        bool CanViewCfg()
        {
            if (_configurationViewModel != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void SetLang(object val)
        {
            // Choosing the culture already set does nothing.
            if ((val != null) && (_repository.MainWindow.CultureInfo != val.ToString()))
            {
                // The culture is saved before the prompt, so declining the restart still applies
                // it on the next start.
                _repository.MainWindow.CultureInfo = val.ToString();
                OnPropertyChanged("CurrentCulture");
                if (new ConfirmWindow().ShowDialog(_window, Resources.AppNameServiceTool, Resources.LanguageChangeTitle, Resources.LanguageChangeMessage + "\n" + Resources.LanguageChangeSolution).Value)
                {
                    // Restarter.exe gets this process id and this executable path, quoted to allow
                    // spaces. The app then closes through CheckIfExit.
                    Process.Start(new ProcessStartInfo(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + "\\Restarter.exe",
                    Process.GetCurrentProcess().Id.ToString() + " \"" + Application.ResourceAssembly.Location + "\"") { UseShellExecute = false, CreateNoWindow = true });
                    CheckIfExit();
                }
            }
        }

        private void ShowHelp()
        {
            // Only cs-CZ gets Czech help; every other culture gets English.
            if (_repository.MainWindow.CultureInfo == "cs-CZ")
            {
                AppLib.Utils.ShowHelp("cz");
            }
            else
            {
                AppLib.Utils.ShowHelp("en");
            }
        }

        /// <summary>
        /// Reuses the startup splash window as a modal About box. It shows the close button and the
        /// links that are collapsed in XAML. The result is always true.
        /// </summary>
        private bool ShowAbout()
        {
            SplashScreen splashWIndow = new SplashScreen();
            splashWIndow.WindowStyle = WindowStyle.SingleBorderWindow;
            splashWIndow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            splashWIndow.CloseButton.Visibility = Visibility.Visible;
            splashWIndow.eulaLink.Visibility = Visibility.Visible;
            splashWIndow.licenseLink.Visibility = Visibility.Visible;
            splashWIndow.Owner = _window;
            splashWIndow.ShowDialog();
            return true;
        }

        private bool CanConnect()
        {
            // Connecting is disallowed while connected, while busy, or while the connect view is
            // already shown.
            if (LnApp.LnMain.IsConnected || LnApp.LnMain.IsBusy || _connect)            
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        private bool CanDisconnect()
        {
            if (LnApp.LnMain.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void CheckIfExit()
        {
            CheckIfDisconnect();
            _window.Close();
        }
        /// <summary>
        /// Can be called when already disconnected, since each step is guarded. Small Studio is
        /// disposed before the session is closed.
        /// </summary>
        private void CheckIfDisconnect()
        {
            if (_smallStudioViewModel != null)
            {
                _smallStudioViewModel.Dispose();
            }
            _smallStudioViewModel = null;
            if (_lnMain.IsConnected)
            {
                _lnMain.Disconnect();
            }
        }

        protected override void OnDispose()
        {
            // Disposing also ends the device session.
            CheckIfDisconnect();
        }
    }
}
