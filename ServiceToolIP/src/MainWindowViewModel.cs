/*
 * Runs the service tool's main window. The constructor subscribes to LnMain connection events and
 * device-info changes, builds the main menu and real-time data view models, and shows the menu
 * through the navigation callback. Connecting goes through NavigateMainFrame(true), which shows
 * the connect page. When LnMain reports Idle, InitialLoad reads the device, and its result chooses
 * between the normal menu and service mode. Menu selections attach view models to pages, and most
 * of those view models are built on first use and kept. The _connect flag records whether the
 * connect page is on screen; navigation sets it and CanConnect reads it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using AppLib;
using ModalDialogs = AppLib.ModalDialogs;
using Settings = AppLib.Settings;
using HIPLib;
using CentralViewLib.LnLogs;
using CentralViewModelLib;
using clib = pclibCS.Connect;
using SharedStrings;
using ServiceToolIP.ViewModel;
using CentralModelLib.Repository;

namespace ServiceToolIP
{
	/// <summary>
	/// Exposes the window's commands and header strings. Child view models live as long as this
	/// object, except the SmallStudio one, which is dropped on every disconnect.
	/// </summary>
	public class MainWindowViewModel : ViewModelBase
	{
		MainWindowRepository _repository;
		/// <summary>
		/// Puts a page into the window's frame. The constructor rejects null, so every navigation
		/// calls it without a check.
		/// </summary>
		Action<Page> _OnNavigate;
		LnAllLogsViewModel _lnAllLogsViewModel;
		ConfigurationViewModel _configurationViewModel;
		CentralViewModelLib.DeviceInfo.DeviceInfoViewModel _deviceInfoViewModel;
		UpgradeFwViewModel _upgradeFwViewModel;
		SmallStudioViewModel _smallStudioViewModel;

		ConnectViewModel _connectViewModel;
		ConnectView _connectView;
		MainMenuViewModel _mainMenuViewModel;
		CentralViewModelLib.RealTime.RealTimeDataViewModel _realTimeDataViewModel;

		//notifications
		LiftIPNotificationsViewModel _notificationsViewModel;

		//ProtocolLogs
		ProtocolLogsViewModel _protocolsViewModel;

		Window _window;
		MainMenuView _mainMenuView;
		ServiceModeView _serviceModeView;
		/// <summary>
		/// True only while the connect page is shown. NavigateMainFrame and NavigateServiceMode
		/// keep it current, and CanConnect uses it so Connect cannot be run again while the page is
		/// already open.
		/// </summary>
		bool _connect; 
		/// <summary>
		/// Becomes true when the configuration view model is first created in SetCfgState.
		/// LogLoaded does the same for the logs view model. The constructor starts both at false.
		/// </summary>
		public bool CfgLoaded;
		public bool LogLoaded;

		#region Commands
		/// <summary>
		/// Every command's backing field is assigned once by SetCommands during construction.
		/// </summary>
		public RelayCommand ConnectCmd
		{
			get { return _ConnectCmd; }
		}
		RelayCommand _ConnectCmd;

		public RelayCommand DisconnectCmd
		{
			get { return _DisconnectCmd; }
		}
		RelayCommand _DisconnectCmd;

		public RelayCommand ExitCmd
		{
			get { return _ExitCmd; }
		}
		RelayCommand _ExitCmd;

		public RelayCommand HelpCmd
		{
			get { return _HelpCmd; }
		}
		RelayCommand _HelpCmd;

		public RelayCommand AboutCmd
		{
			get { return _AboutCmd; }
		}
		RelayCommand _AboutCmd;

		public RelayCommand CzechCmd
		{
			get { return _CzechCmd; }
		}
		RelayCommand _CzechCmd;

		public RelayCommand EnglishCmd
		{
			get { return _EnglishCmd; }
		}
		RelayCommand _EnglishCmd;

		public RelayCommand DiagnosticsSaveCmd
		{
			get { return _DiagnosticsSaveCmd; }
		}
		RelayCommand _DiagnosticsSaveCmd;

		public RelayCommand NewCfgCmd
		{
			get { return _NewCfgCmd; }
		}
		RelayCommand _NewCfgCmd;

		public RelayCommand ViewLogsCmd
		{
			get { return _ViewLogsCmd; }
		}
		RelayCommand _ViewLogsCmd;

		public RelayCommand EnableProductStatisticsCmd
		{
			get { return _EnableProductStatistics; }
		}
		RelayCommand _EnableProductStatistics;

		public RelayCommand InterruptConnectionCmd
		{
			get { return _InterruptConnectionCmd; }
		}
		RelayCommand _InterruptConnectionCmd;

		#endregion Commands

		#region Properties
		public LnMain LnMain
		{
			get { return _lnMain; }
		}
		LnMain _lnMain;

		public string FwVersion
		{
			get
			{
				// Fills the resource format with the long version string, or with an empty string
				// while the device reports a null version. The label then shows without a number
				// until a version is read.
				return String.Format(Resources.DeviceFwVersion,
					_deviceInfoViewModel.FwVersion.IsNullVersion() ? "" : _deviceInfoViewModel.FwVersion.ToLongVersionString());
			}
			// The setter ignores its value and only raises the change notification, so bindings
			// re-read the getter. DeviceInfoRepository_PropertyChanged raises the same name.
			set { OnPropertyChanged("FwVersion"); }
		}

		public string CurrentUser
		{
			// Reads the login context's user name. It is refreshed by OnPropertyChanged once
			// ConnectingCompleted reaches Idle.
			get { return String.Format(Resources.CurrentUser, this.LnMain.LoginContext.Username); }
		}

		public string SerialNumber
		{
			get { return String.Format(Resources.DeviceSerialNumber, _deviceInfoViewModel.SerialNumber); }
			set { OnPropertyChanged("SerialNumber"); }
		}

		public string MacAddress
		{
			// A null MAC address gives an empty string instead of the formatted label. Otherwise
			// the address is shown in upper case.
			get { return _deviceInfoViewModel.MacAddress == null ? "" : String.Format(Resources.MacAddress, _deviceInfoViewModel.MacAddress.ToUpper()); }
			set { OnPropertyChanged("MacAddress"); }
		}

		public string Header
		{
			get { return Resources.AppNameServiceToolIP; }
		}

		public string CurrentCulture
		{
			get { return _repository.MainWindow.CultureInfo; }
		}

		public bool ProductStatisticsEnabled
		{
			get
			{
				bool enabled = false;
				// Not cached: every read deserializes the config file under the program config
				// path. Every write serializes it again and raises the change.
				ProductStatistics.DeserializeConfig(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, out enabled);
				return enabled;
			}
			set
			{
				ProductStatistics.SerializeConfig(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, value);
				OnPropertyChanged("ProductStatisticsEnabled");
			}
		}

		/// <summary>
		/// Set from ConnectingStarted for TCP logins. It is cleared at the start of
		/// ConnectingCompleted, whatever the outcome.
		/// </summary>
		public bool IsInterruptButtonVisible
		{
			get
			{
				return _IsInterruptButtonVisible;
			}
			set
			{
				_IsInterruptButtonVisible = value;
				OnPropertyChanged("IsInterruptButtonVisible");
			}
		}
		private bool _IsInterruptButtonVisible;
		#endregion Properties

		/// <summary>
		/// Device-side paths that DiagnosticsSave passes to the diagnostics repository to build a
		/// package. Each has an empty second argument.
		/// </summary>
		CentralModelLib.Repository.DiagPackageRepository.FileDef[] fileDefs = new CentralModelLib.Repository.DiagPackageRepository.FileDef[] {
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/cfg/settings.xml", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/proc/hwinfo.xml", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/cfg/settings.xsd", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/cfg/notifications_settings.xml", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/usr/notif.luc", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/proc/lnbus", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/proc/monitor", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/proc/time", ""),
				new CentralModelLib.Repository.DiagPackageRepository.FileDef ("/proc/ipstat", "")};

		#region Construction
		public MainWindowViewModel(System.Windows.Window window, MainWindowRepository repository, Action<Page> onNavigate, LnMain lnMain)
		{
			if (repository == null) throw new ArgumentNullException("repository");
			if (onNavigate == null) throw new ArgumentNullException("onNavigate");
			if (window == null) throw new ArgumentNullException("window");
			_repository = repository;
			_OnNavigate = onNavigate;
			_window = window;
			_lnMain = lnMain;
			// DisconnectedByHost and DisconnectedByUser both go to the same handler, so either way
			// the menu is disabled and the SmallStudio view model is disposed.
			_lnMain.ConnectingCompleted += new LnMain.ConnectingCompletedHandler (LnMain_ConnectingCompleted);
			_lnMain.DisconnectedByHost += new LnMain.DisconnectedHandler(LnMain_DisconnectedByHost);
			_lnMain.DisconnectedByUser += new LnMain.DisconnectedHandler(LnMain_DisconnectedByHost);
			_lnMain.ConnectingStarted += _lnMain_ConnectingStarted;
			_deviceInfoViewModel = new CentralViewModelLib.DeviceInfo.DeviceInfoViewModel(_window, _repository.DeviceInfoRepository);
			// Device-info property changes are relayed so the FwVersion, SerialNumber and
			// MacAddress strings in the header refresh.
			_repository.DeviceInfoRepository.PropertyChanged += new PropertyChangedEventHandler (DeviceInfoRepository_PropertyChanged);                               //to change the FW version in the main window
			_upgradeFwViewModel = new UpgradeFwViewModel(_repository.Db, _repository.DeviceInfoRepository);
			_upgradeFwViewModel.SuccessfullyUpgraded += _upgradeFwViewModel_SuccessfullyUpgraded;
			_repository.DeviceInfoRepository.SuccessfullyRestarted += DeviceInfoRepository_SuccessfullyRestarted;

			// The command lambdas read _mainMenuViewModel only when they run, so creating the
			// commands before the menu view model exists is fine.
			SetCommands();
			_realTimeDataViewModel = new CentralViewModelLib.RealTime.RealTimeDataViewModel(_repository.RealTimeDataRepository, _repository.DeviceInfoRepository);
			_connectView = new ConnectView();

			_mainMenuView = new MainMenuView ();
			// The menu view model gets the Connect and Disconnect callbacks, so its buttons route
			// back into this class's navigation and disconnect logic.
			_mainMenuViewModel = new MainMenuViewModel(
				_lnMain, _repository, new Action<object>(Connect), new Action<object>(Disconnect));
			_mainMenuView.DataContext = _mainMenuViewModel;
			_mainMenuViewModel.SelectedItemChanged += new Action<string, string>(_mainMenuViewModel_SelectedItemChanged);
			_mainMenuViewModel.RealTimeData = _realTimeDataViewModel;
			_serviceModeView = new ServiceModeView();
			CfgLoaded = false;
			LogLoaded = false;
			// This must come after _mainMenuViewModel is created, because both this call and
			// SetCfgState read it.
			NavigateMainFrame(false);      //show the main menu and the real time data view
			SetCfgState();
			_mainMenuViewModel.IsConnected = false;
		}

		/// <summary>
		/// After a device restart, the connection is dropped if still open, the menu is shown
		/// again, and the user gets a restart confirmation.
		/// </summary>
		void DeviceInfoRepository_SuccessfullyRestarted()
		{
			CheckIfDisconnect();
			NavigateMainFrame(false);
			AppLib.ModalDialogs.InformationWindow.ShowDialogStaticAsync(_window, LnApp.AppName, Resources.SystemRestartConfirmation, "");
		}

		/// <summary>
		/// After a successful firmware upgrade, does the same as a restart but shows no dialog.
		/// </summary>
		void _upgradeFwViewModel_SuccessfullyUpgraded()
		{
			CheckIfDisconnect();
			NavigateMainFrame(false);
		}
		#endregion Construction

		#region NavigateMainFrame
		/// <summary>
		/// Navigate back from ConnectView
		/// </summary>
		private void BackFromConnectView()
		{
			NavigateMainFrame(false);
		}

		/// <summary>
		/// Navigate to Connect
		/// </summary>
		/// <param name="obj"></param>
		private void Connect(object obj)
		{
			NavigateMainFrame(true);
		}

		private void Disconnect(object obj)
		{
			CheckIfDisconnect();
		}

		/// <summary>
		/// Main menu selection changed event 
		/// </summary>
		/// <param name="obj">current selection</param>
		/// <param name="oldItem">previous selection</param>
		private void _mainMenuViewModel_SelectedItemChanged(string obj, string oldItem)
		{
			// The logs view model is created the first time Logs is selected, so it already exists
			// when Logs is the item being left. Column widths and similar settings are saved at
			// that moment.
			if (oldItem == "MainMenu2Logs")
			{
				_repository.LnLogsSettingsRepository.Save();        //save the columns width, etc.
				//markni si, pokud odcházím ze záložky Logy, že už se nechci 'zaostřovat' na kurzor v seznamu logů, tj. že si nepřeju, aby se seznam rollup nebo scrolloval k logu určeného kurzorem
				//protože tohle chci jen na záložce Logy!:
				_lnAllLogsViewModel.EnsureVisible = null;
			}

			// The Parameters page gets its data context in SetCfgState; this branch only sets the
			// menu items.
			if (obj == "MainMenu2Parametres")
			{
				_mainMenuViewModel.DataContextMenuItems = _configurationViewModel;
			}
			else if (obj == "MainMenu2Logs")
			{
				// Built on the first visit and wired to ManageLogConfiguration for loading and
				// saving log settings. Later visits reuse it and only run its refresh command.
				if (_lnAllLogsViewModel == null)
				{
					_lnAllLogsViewModel = new LnAllLogsViewModel(_lnMain, _window, _repository.LnLogsSettingsRepository, _repository.LnLogsRepository);
					_lnAllLogsViewModel.LogSaveLoadEvent += new EventHandler(ManageLogConfiguration);
					LogLoaded = true;
				}
				_lnAllLogsViewModel.RefreshCommand.Execute(null);
				var page = _mainMenuViewModel.GetPage(obj);
				// The page returned for Logs is cast to LogView, and its EnsureVisible delegate is
				// handed to the view model.
				_lnAllLogsViewModel.EnsureVisible = (page as LogView).EnsureVisible;   //so that we can force logrec visibility later from another VM
				page.DataContext = _lnAllLogsViewModel;
				_mainMenuViewModel.DataContextMenuItems = _lnAllLogsViewModel;
			}
			else if (obj == "MainMenu2DeviceInfo")
			{
				// Reuses the device-info view model built in the constructor. This page has no
				// menu items.
				var v = (_mainMenuViewModel.GetPage("MainMenu2DeviceInfo") as CentralViewLib.DeviceInfo.DeviceInfoView);
				v.DataContext = _deviceInfoViewModel;
				v.DataContext = _deviceInfoViewModel;
				_mainMenuViewModel.DataContextMenuItems = null;
			}
			else if (obj == "MainMenu2Vm")
			{
				// Built lazily. The disconnect handler disposes it and sets it to null, so the
				// first visit after a reconnect builds a fresh one.
				if (_smallStudioViewModel == null)
					_smallStudioViewModel = new SmallStudioViewModel(_window, _repository.UserMsgRepository);
				_mainMenuViewModel.GetPage(obj).DataContext = _smallStudioViewModel;
				_mainMenuViewModel.DataContextMenuItems = _smallStudioViewModel;
			}
			else if (obj == "MainMenu2UpgradeFw")
			{
				_mainMenuViewModel.GetPage(obj).DataContext = _upgradeFwViewModel;
				_mainMenuViewModel.DataContextMenuItems = _upgradeFwViewModel;
			}
			else if (obj == "MainMenuNotifications")
			{
				// The menu items come from the configuration view model. SetCfgState creates that
				// during construction, so the null check normally passes.
				if (_notificationsViewModel == null)
				{
					_notificationsViewModel = new LiftIPNotificationsViewModel(_repository.ConfigurationRepository);
				}
				_mainMenuViewModel.GetPage(obj).DataContext = _notificationsViewModel;

				if (_configurationViewModel != null)
				{
					_mainMenuViewModel.DataContextMenuItems = _configurationViewModel;
				}
			}
			else if (obj == "MainMenu2ProtocolLogs")
			{
				if (_protocolsViewModel == null)
				{
					// The view model is created once, but every visit asks the repository to load
					// protocol logs from the device, with a null callback. The page's FileLoaded
					// delegate and the window are handed over each time.
					_protocolsViewModel = new ProtocolLogsViewModel(_repository.ProtocolLogsRepo);
				}

				_mainMenuViewModel.GetPage(obj).DataContext = _protocolsViewModel;
				_repository.ProtocolLogsRepo.LoadFromDevice(null);

				_protocolsViewModel.FileLoaded = ((ServiceToolIP.View.ProtocolLogs)_mainMenuViewModel.GetPage(obj)).FileLoaded;
				((ServiceToolIP.View.ProtocolLogs)_mainMenuViewModel.GetPage(obj)).MainWindow = _window;
				_mainMenuViewModel.DataContextMenuItems = _protocolsViewModel;
			}
		}

		private void ManageLogConfiguration(object sender, EventArgs e)
		{			
			// The event args are cast to LogCfgEventArgs. Load reads a settings file and Save
			// writes one; if the user cancels either file dialog, nothing changes.
			switch((e as LogCfgEventArgs).action)
			{
				case LogConfigAction.Load:
					Microsoft.Win32.OpenFileDialog loadDlg = new Microsoft.Win32.OpenFileDialog();
					loadDlg.Filter = Resources.OpenFileDialogLogCfgFilter;

					if (loadDlg.ShowDialog() == true)
					{
						_repository.LnLogsSettingsRepository.Load(loadDlg.FileName);
					}

					break;
				case LogConfigAction.Save:
					Microsoft.Win32.SaveFileDialog saveDlg = new Microsoft.Win32.SaveFileDialog();
					saveDlg.Filter = Resources.OpenFileDialogLogCfgFilter;

					if (saveDlg.ShowDialog() == true)
					{
						_repository.LnLogsSettingsRepository.Save(saveDlg.FileName);
					}
					break;
			}
		}

		private void NavigateMainFrame(bool connect)
		{
			if (connect)
			{
				// The connect view model and its tooltips are created once. The remaining
				// properties, the Back command and the events are reapplied on every show, because
				// HideConnectView removes the events.
				if (_connectViewModel == null)
				{
					_connectViewModel = new ConnectViewModel(_window, _lnMain, _repository.ConnectRepository, _repository.ConnectTcpRepository, null);
					_connectViewModel.PortToolTip = Resources.AppLib_ConnectView_LiftIPConnPortTip;
					_connectViewModel.IpAddressToolTip = Resources.AppLib_ConnectView_LiftIPConnAddressTip;
				}
				
				_connectViewModel.AddNewDeviceString = Resources.ConnectViewNewDeviceName;
				_connectViewModel.BackCmd = new RelayCommand(param => BackFromConnectView(), "Back");       //set command for Back button
				_connectViewModel.SetEvents();
				_connectViewModel.IsTcpUsernameVisible = false;
				_connectViewModel.IsActivateMonitoringVisible = true;
				_connectViewModel.HeaderString = Resources.ConnectToDevice;
				SetConnectEvents(_connectView);
				// Stored connection settings are loaded from file before the page appears.
				// HideConnectView writes them back when the page is left.
				_repository.ConnectTcpRepository.LoadFromFile();
				_repository.ConnectRepository.LoadFromFile();
				_connectView.DataContext = _connectViewModel;
				_OnNavigate(_connectView);
				_connect = true;
			}
			else
			{
				// Leaving the connect page saves its settings and removes its handlers. The menu
				// is then rebuilt and shown.
				HideConnectView();
				_mainMenuViewModel.BuildMainMenu();
				_OnNavigate(_mainMenuView);    //show main menu
				_connect = false;
			}
		}

		/// <summary>
		/// Save values from ConnectView and deregister events.
		/// </summary>
		private void HideConnectView()
		{
			// Does nothing until the connect page has been shown once. Removing a handler that is
			// not attached has no effect in C#, so a repeat call after a restart or upgrade is
			// harmless.
			if (_connectViewModel != null)
			{
				_repository.ConnectTcpRepository.SaveToFile();
				_repository.ConnectRepository.SaveToFile();
				_connectViewModel.DisposeEvents();
				_connectView.PasswordChanged -= new Action<string>(w_PasswordChanged);
				_connectViewModel.PasswordChanged -= new Action<string>(_connectViewModel_PasswordSet);
			}
		}

		/// <summary>
		/// ServiceMode is set before BuildMainMenu so the rebuilt menu reflects the limited mode.
		/// </summary>
		private void NavigateServiceMode()
		{
			HideConnectView();
			_mainMenuViewModel.ServiceMode = true;
			_mainMenuViewModel.BuildMainMenu();
			_OnNavigate(_mainMenuView);    //show main menu
			_connect = false;
		}

		private void InitialLoad()
		{
			// Starts reading the device after authentication. InitialLoadDone receives the result.
			_repository.IntialLoadFromDevice(InitialLoadDone);
		}
		
		/// <summary>
		/// On success, leaves service mode, shows the normal menu and re-binds the configuration
		/// editor. On a failure not caused by the host disconnecting, switches to service mode and
		/// explains why. A host disconnect is left to the disconnect handler.
		/// </summary>
		private void InitialLoadDone(object sender, RepositoryResultEventArgs value)
		{
			if (value.Success)
			{
				_mainMenuViewModel.ServiceMode = false;
				NavigateMainFrame(false);
				SetCfgState();
			}
			else if (!value.DisconnectedByHost)
			{
				NavigateServiceMode();
				ModalDialogs.InformationWindow.ShowDialogStaticAsync(_window, Resources.AppNameServiceTool, Resources.ServiceToolServiceMode, Resources.ServiceToolServiceModeSuggestion);
			}
		}
		#endregion NavigateMainFrame

		#region CfgState
		/// <summary>
		/// Sets the state of the configuration for the service mode.
		/// </summary>
		public void SetCfgState()
		{
			// Creates the configuration view model only once and sets CfgLoaded. Every call
			// re-binds the editor page to it. It is called from the constructor and after each
			// successful initial load.
			var cfg = _mainMenuViewModel.GetPage("MainMenu2Parametres");   //ConfigurationEditor
			if (_configurationViewModel == null)
			{
				_configurationViewModel = new ConfigurationViewModel(
						_lnMain,
						_repository.ConfigurationRepository,
						_repository.DeviceInfoRepository,
						_window);
				CfgLoaded = true;
			}
			(cfg as CentralViewLib.Cfg.ConfigurationEditor).SetDataContext(_configurationViewModel);
		}
		#endregion CfgState

		private void DeviceInfoRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these three names are forwarded. They match this class's property names, so the
			// header bindings re-read the formatted strings.
			if (e.PropertyName == "FwVersion" || e.PropertyName == "SerialNumber" || e.PropertyName == "MacAddress")
			{
				OnPropertyChanged(e.PropertyName);						    //to change the FW version in the main window
			}
		}

		#region Events

		/// <summary>
		/// Shared by both disconnect events. Disabling the menu first keeps its buttons from acting
		/// on a closed connection.
		/// </summary>
		private void LnMain_DisconnectedByHost()
		{
			//to disable menu buttons
			_mainMenuViewModel.IsConnected = false;

			if (_smallStudioViewModel != null)
				((ViewModelBase)_smallStudioViewModel).Dispose();
			_smallStudioViewModel = null;
			
			logger.Error("Disconnected by the host");
		}

		/// <summary>
		/// Callback as an answer for ConnectingCompletedHandler delegate.
		/// There we set ServiceMode.
		/// </summary>
		/// <param name="state">Connection state</param>
		void LnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
		{
			// The interrupt button is hidden before any branch, so it disappears on success and
			// failure alike.
			IsInterruptButtonVisible = false;
			if (state == LnMain.MainState.Error)
			{
				// A user interrupt ends in the Error state too, but shows no dialog. A host string
				// starting with "COM" selects the USB suggestion, and literal backslash-n
				// sequences in the resource text become real line breaks.
				if (LnMain.ConnectionWasInterrupted == false)
				{
					logger.Error("Not connected to the device");

					AppLib.ModalDialogs.ErrorWindow ew = new AppLib.ModalDialogs.ErrorWindow();
					String hostString = LnApp.LnMain.FormatHostString();
					ew.ShowDialog(_window, LnApp.AppName,
						string.Format(Resources.ConnectingToError, hostString),
						hostString.StartsWith("COM") ? Resources.ConnectingToSuggestionUSB.Replace("\\n", "\n") : Resources.ConnectingToSuggestion.Replace("\\n", "\n"));
				}
			}
			else
			{
				// Disconnected at this point is treated as a failed login. If the error string
				// equals the host-error resource, that text is shown as the suggestion; otherwise
				// the generic suggestion is shown.
				if (state == LnMain.MainState.Disconnected)
				{
					logger.Error("Not authenticated to the device.");

					AppLib.ModalDialogs.ErrorWindow ew = new AppLib.ModalDialogs.ErrorWindow();

					if (errorString == Resources.AuthorizationHostError)
					{
						ew.ShowDialog(_window, LnApp.AppName,
							Resources.AuthorizationError,
							Resources.AuthorizationHostError);
					}
					else
					{
						ew.ShowDialog(_window, LnApp.AppName,
							Resources.AuthorizationError,
							Resources.AuthorizationSuggestionServiceTool);
					}

				}
				else if (state == LnMain.MainState.Idle)
				{
					// The menu is enabled and the user name refreshed right away. The initial load
					// then finishes later in InitialLoadDone.
					logger.Info("Authenticated to the device.");

					InitialLoad();
					_mainMenuViewModel.IsConnected = true;		//to enable main menu buttons
					OnPropertyChanged("CurrentUser");
				}
				else if (state == LnMain.MainState.IncompatibleProtocolVersion)
				{
					var ew = new AppLib.ModalDialogs.ErrorWindow();
					ew.ShowDialog(_window, LnApp.AppName,
						Resources.ProtocolVersionError,
						Resources.ProtocolVersionErrorSugg);
				}
			}
		}

		private void _lnMain_ConnectingStarted()
		{
			// Only TCP logins show the interrupt button. Other connection types leave it hidden.
			IsInterruptButtonVisible = _lnMain.LoginContext.Type == pclibCS.Connect.LnConnectType.Tcp;
		}

		#endregion

		#region Helper methods
		private void SetCommands()
		{
			_NewCfgCmd = new RelayCommand(param => _mainMenuViewModel.Navigate("MainMenu2Parametres"), "NewCfg");
			_ViewLogsCmd = new RelayCommand(param => _mainMenuViewModel.Navigate("MainMenu2Logs"), "ViewLogs");
			// Connect is enabled only while not connected, not busy, and the connect page is not
			// already shown.
			_ConnectCmd = new RelayCommand(param => NavigateMainFrame(true), param => CanConnect(), "Connect");
			_AboutCmd = new RelayCommand(param => ShowAbout(), "About");
			_DisconnectCmd = new RelayCommand(param => CheckIfDisconnect(), param => CanDisconnect(), "Disconnect");
			_ExitCmd = new RelayCommand(param => CheckIfExit(), "Exit");
			// The culture names passed here are the values SetLang compares with the stored
			// culture, and that ShowHelp checks for the Czech help.
			_CzechCmd = new RelayCommand(param => SetLang("cs-CZ"), "LangCz");
			_EnglishCmd = new RelayCommand(param => SetLang("en-US"), "LangEn");
			_HelpCmd = new RelayCommand(param => ShowHelp(), "Help");
			// The diagnostics package can be saved only while a device is connected.
			_DiagnosticsSaveCmd = new RelayCommand(param => DiagnosticsSave(), param => _lnMain.IsConnected, "DiagSave");
			// The dialog opens with the current stored setting. The new value is persisted only
			// when the dialog returns true.
			_EnableProductStatistics = new RelayCommand(a =>
			{
				EnableProductStatistics eps = new EnableProductStatistics(Resources.ProductStatisticsWindowTitleIP);
				eps.Owner = this._window;
				eps.StatsEnabled = this.ProductStatisticsEnabled;

				var result = eps.ShowDialog();
				if (result == true)
				{
					this.ProductStatisticsEnabled = eps.StatsEnabled;
				}
			}, "EnableProductStatistics");
			_InterruptConnectionCmd = new RelayCommand(x => { _lnMain.InterruptConnection(); }, "InterruptConnection");
			
		}

		private bool CanViewCfg()
		{
			return _configurationViewModel != null;
		}

		/// <summary>
		/// Does nothing when the value is null or equals the stored culture. Otherwise it stores
		/// the new culture and asks to restart. On confirmation it starts Restarter.exe from the
		/// application folder, passing this process id and the application path, then disconnects
		/// and closes the window. If the user declines, the stored culture stays changed.
		/// </summary>
		private void SetLang(Object val)
		{
			if (val != null && _repository.MainWindow.CultureInfo != val.ToString())
			{      //set to new language
				_repository.MainWindow.CultureInfo = val.ToString();
				OnPropertyChanged("CurrentCulture");
				if (new ModalDialogs.ConfirmWindow().ShowDialog(_window, Resources.AppNameServiceTool, Resources.LanguageChangeTitle, Resources.LanguageChangeMessage + "\n" + Resources.LanguageChangeSolution).Value)
				{
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.GetDirectoryName(System.Windows.Application.ResourceAssembly.Location) + "\\Restarter.exe", +System.Diagnostics.Process.GetCurrentProcess().Id + " \"" + System.Windows.Application.ResourceAssembly.Location + "\"") { UseShellExecute = false, CreateNoWindow = true });
					CheckIfExit();
				}
			}
		}

		private void ShowHelp()
		{
			// Only "cs-CZ" opens the Czech help; any other culture opens the English help.
			if (_repository.MainWindow.CultureInfo == "cs-CZ")
				AppLib.Utils.ShowHelp("ServiceToolIP", "Cz");
			else
				AppLib.Utils.ShowHelp("ServiceToolIP", "En");
		}

		private void DiagnosticsSave()
		{
			Microsoft.Win32.SaveFileDialog saveDlg = new Microsoft.Win32.SaveFileDialog();
			saveDlg.Filter = Resources.OpenFileDialogDiagFilter;

			if (saveDlg.ShowDialog() == true)
			{
				// The callback reports whether the listed files were read into the chosen file:
				// true shows a success note, false shows an error with a suggestion. Cancelling
				// the save dialog skips the read.
				_repository.DiagnosticsRepository.ReadFromDevice(fileDefs, saveDlg.FileName, x =>
				{
					if (x)
					{
						var note = new ModalDialogs.SuccessWindow();
						note.ShowDialog(_window, LnApp.AppName, Resources.DiagPackageReadSuccess, null);
					}
					else
					{
						var err = new ModalDialogs.ErrorWindow();
						err.ShowDialog(_window, LnApp.AppName, Resources.DiagPackageReadError,
							   Resources.DiagPackageReadErrorSugg);
					}
				});
			}
		}

		/// <summary>
		/// Reuses the splash screen as a modal About box, with a border, close button and license
		/// links, centered on the main window. It always returns true.
		/// </summary>
		bool ShowAbout()
		{
			SplashScreen w = new SplashScreen();
			w.WindowStyle = WindowStyle.SingleBorderWindow;
			w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			w.CloseButton.Visibility = Visibility.Visible;
			w.eulaLink.Visibility = Visibility.Visible;
			w.licenseLink.Visibility = Visibility.Visible;
			w.Owner = _window;
			w.ShowDialog();
			return true;
		}

		bool CanConnect()
		{
			return !LnApp.LnMain.IsConnected && !LnApp.LnMain.IsBusy && !_connect;
		}
		bool CanDisconnect()
		{
			return LnApp.LnMain.IsConnected;
		}

		/// <summary>
		/// Keeps the password in sync both ways: view to view model through w_PasswordChanged, and
		/// view model to view through _connectViewModel_PasswordSet. HideConnectView removes this
		/// pair.
		/// </summary>
		void SetConnectEvents(ConnectView view)
		{
			view.PasswordChanged += new Action<string>(w_PasswordChanged);
			_connectViewModel.PasswordChanged += new Action<string>(_connectViewModel_PasswordSet);
		}

		private void _connectViewModel_PasswordSet(string obj)
		{
			_connectView.SetPassword(obj);
		}

		void w_PasswordChanged(string obj)
		{
			_connectViewModel.SetPassword(obj);
		}

		/// <summary>
		/// Disconnects before closing, so the device session ends before the window goes away.
		/// </summary>
		void CheckIfExit()
		{
			CheckIfDisconnect();
			_window.Close();
		}

		private void CheckIfDisconnect()
		{
			// Does nothing when not connected, so restart, upgrade, exit and dispose can all call
			// it without checking.
			if (_lnMain.IsConnected)
			{
				_lnMain.Disconnect();
			}
		}

		#endregion Helper methods

		#region Disposal
		/// <summary>
		/// Disposal ends any open device connection.
		/// </summary>
		protected override void OnDispose()
		{
			CheckIfDisconnect();
		}
		#endregion Disposal

		/// <summary>
		/// One NLog logger shared by all instances of the class.
		/// </summary>
		static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
	}
}
