using AppLib;
using AppLib.Timers;
using CentralModelLib.Model;
using NLog;
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using luaLibCS.Generated.Enums;
using Telerik.Windows.Controls;

namespace ServiceToolIP
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : LnApp
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();
		private MainWindowViewModel _mainWindowViewModel;
		private MainWindowRepository _mainWindowRepository;

		/// <summary>
		/// The main constructor.
		/// </summary>
		public App()
		{
			// Since this is a first applications call, we are going to log an information about the start.
			logger.Info("Constructor of the main App class.");

			// We are going to initialize the theme manager.
			TelerikThemeManager tt = new TelerikThemeManager();
			LnApp.DefaultHostPort = 7007;

			// Creation of the MainWindowRepository class.
			logger.Info("Creation of the MainWindowRepository class");
			// The repository is built here because its stored CultureInfo is needed by
			// SetCultureInfo below.
			_mainWindowRepository = new MainWindowRepository(Path.Combine(AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "mainWindow.config"), LnMain);

			// Setting of the culture info.
			logger.Info("Setting of the current culture.");
			SetCultureInfo(new System.Globalization.CultureInfo(_mainWindowRepository.MainWindow.CultureInfo));
			RemoteHostSupportedDescription = "LIFT_IP";
			LocalClientDescription = "SERVICE_TOOL";

			// These registrations run once, in the App constructor, before any startup code.
			NotificationModel.SupportedStatusCalls.Add(13, new StatusCallEvent[]
			{
				StatusCallEvent.AuthentificationToolAccepted
			});
			NotificationModel.SupportedStatusCalls.Add(11, new StatusCallEvent[]
			{
				StatusCallEvent.StartupTest
			});
			NotificationModel.SupportedStatusCalls.Add(12, new StatusCallEvent[]
			{
				StatusCallEvent.StopTest
			});
			NotificationModel.SupportedStatusCalls.Add(15, new StatusCallEvent[]
			{
				StatusCallEvent.TestingReady
			});
			NotificationModel.SupportedStatusCalls.Add(16, new StatusCallEvent[]
			{
				StatusCallEvent.LnDataToScanner
			});
		}

		SplashScreen _scr;
		/// <summary>
		/// This function is responsible for the starting point of the application.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnStartup(StartupEventArgs e)
		{
			// The splash is shown before base startup and main window construction, and it stays
			// up until the main window is shown.
			_scr = new SplashScreen();
			Telerik.Windows.Controls.LocalizationManager.Manager = new Telerik.Windows.Controls.LocalizationManager()
			{
				ResourceManager = SharedStrings.LocalizationResourceManager.Manager
			};

			// Setting the global events.
			EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox), System.Windows.Controls.TextBox.GotFocusEvent,
				new RoutedEventHandler(delegate (object sender, RoutedEventArgs re)
				{
					System.Windows.Controls.TextBox tb = (System.Windows.Controls.TextBox)re.OriginalSource;
					// Deferring SelectAll at Input priority lets the click that gave focus be
					// processed first, so the caret placement from that click does not undo the
					// selection.
					tb.Dispatcher.BeginInvoke(new Action(delegate ()
					{
						tb.SelectAll();
					}), System.Windows.Threading.DispatcherPriority.Input);
				}));

			SetPosition(_scr);
			_scr.Show();

			// A first call to the parent class startup function.
			logger.Info("Startup of the main App class.");
			base.OnStartup(e);

			// We are going to create the main window view and it's view model.
			logger.Info("Creation of the MainWindowView");
			MainWindow = new MainWindowView();

			// Creation of the main window view model.
			logger.Info("Creation of the MainWindowViewModel class");
			this._mainWindowViewModel = new MainWindowViewModel(MainWindow, this._mainWindowRepository, Navigate, LnMain);
			// This needs MainWindow's Dispatcher, so it can only follow the window's creation.
			_mainWindowRepository.SetDispatcher(new WpfDispatcher(MainWindow.Dispatcher));
			
			// We are going to assign the data context of the main view.
			MainWindow.DataContext = _mainWindowViewModel;

			// We must set current directory to normal directory because default windows ctx penalizes us.			
			Directory.SetCurrentDirectory(AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath);

			// We are going to show the main window.
			logger.Info("Show of the main window.");
			MainWindow.Show();
			_scr.Close();
		}
		private void SetPosition(Window window)
		{
			// Centers on the primary screen, for example a height of 1080 with a 300 tall window
			// gives Top 390. The window needs explicit Width and Height, because unset sizes are
			// NaN.
			window.Top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
			window.Left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
		}


		/// <summary>
		/// This function is responsible for the finish of the navigation events.
		/// </summary>
		/// <param name="e">The navigation event arguments.</param>
		protected override void OnLoadCompleted(System.Windows.Navigation.NavigationEventArgs e)
		{
		}

		/// <summary>
		/// We are going to handle the application exit event in here.
		/// </summary>
		/// <param name="e">The exit event arguments.</param>
		protected override void OnExit(ExitEventArgs e)
		{
			logger.Info("Disposing of the MainWindowRepository instance.");
			// The view model is disposed before the repository it was given.
			_mainWindowViewModel.Dispose();
			// We are going to dispose of the main window repository.
			_mainWindowRepository.Dispose();

			// We are going to call the parent class exit handler.
			base.OnExit(e);
		}

		/// <summary>
		/// The view model receives this as a delegate. It casts MainWindow to MainWindowView, so it
		/// only works after OnStartup has assigned it.
		/// </summary>
		private void Navigate(System.Windows.Controls.Page page)
		{
			((MainWindowView)MainWindow).frame1.Navigate(page);
		}
	}
}
