/*
 * Sets up the WPF application on top of LnApp and ties the main window to its view model and
 * repository. The constructor applies the Telerik theme, sets LnApp's default host port, loads the
 * repository from mainWindow.config under the user config path and applies the culture saved
 * there. OnStartup keeps a centered splash screen visible while the main view, view model and
 * dispatcher are wired up, then shows the main window and closes the splash. OnExit disposes the
 * view model before the repository.
 */
using System.Configuration;
using System.Linq;
using System.Windows;

namespace ServisMan
{
    using System.Linq;
    using System.Windows;
    using SharedStrings;
    using AppLib;
    using System.Globalization;
    using System.IO;
    using AppLib.Settings;
    using AppLib.Timers;
    using Telerik.Windows.Controls;
    using System.Windows.Controls;
    using CentralViewModelLib;
    using NLog;

    public partial class App : LnApp
    {
        /// <summary>
        /// View model of the main window.
        /// </summary>
        private MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// Repository.
        /// </summary>
        private MainWindowRepository _mainWindowRepository;
        /// <summary>
        /// View of splash screen.
        /// </summary>
        private SplashScreen _scr;

        static NLog.Logger logger = LogManager.GetCurrentClassLogger();


        public App() : base()
        {
            logger.Info("Constructor of the main App class.");
            // Only the constructor's side effect matters, which sets the Telerik application
            // theme; it runs before any window is built.
            var theme = new TelerikThemeManager();
            AppLib.LnApp.DefaultHostPort = 7007;
            logger.Info("Creation of the MainWindowRepository class");
            // The repository shares the LnApp.LnMain connection object that the view model also
            // receives.
            _mainWindowRepository = new MainWindowRepository(
              System.IO.Path.Combine(CommonSettings.UserConfigCompanyAndProductAndAppPath, "mainWindow.config"),
              LnApp.LnMain);
            logger.Info("Setting of the current culture.");
            // The culture comes from the saved settings, so it must be set after the repository
            // loads; SetLang in the view model writes this value and restarts the app.
            SetCultureInfo(new System.Globalization.CultureInfo(_mainWindowRepository.MainWindow.CultureInfo));
            RemoteHostSupportedDescription = "CENTRAL_UNIT";
            LocalClientDescription = "SERVICE_TOOL";
        }

        /// <summary>
        /// OnStartup of the application.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // add splash screen
            _scr = new SplashScreen();
            LocalizationManager.Manager = new LocalizationManager()
            {
                ResourceManager = LocalizationResourceManager.Manager
            };
            // SetPosition reads the window's Height and Width, so the splash is placed before it
            // is shown.
            SetPosition(_scr);
            _scr.Show();
            logger.Info("Startup of the main App class.");
            base.OnStartup(e);
            logger.Info("Creation of the MainWindowView");
            MainWindow = new MainWindowView();
            logger.Info("Creation of the MainWindowViewModel class");
            // Navigate is passed as a delegate so the view model can switch frame pages without
            // knowing the view type.
            _mainWindowViewModel = new MainWindowViewModel(MainWindow, _mainWindowRepository, Navigate, AppLib.LnApp.LnMain);
            // This can only happen after MainWindow exists, because the dispatcher is taken from
            // it.
            _mainWindowRepository.SetDispatcher(new WpfDispatcher(MainWindow.Dispatcher));
            MainWindow.DataContext = _mainWindowViewModel;
            // From here on, relative paths resolve against the user config folder, not the install
            // folder.
            System.IO.Directory.SetCurrentDirectory(CommonSettings.UserConfigCompanyAndProductAndAppPath);
            logger.Info("Show of the main window.");
            MainWindow.Show();
            _scr.Close();
        }
        private void SetPosition(Window window)
        {
            // With a 1080 px high screen and a 300 px high window, Top = (1080 - 300) / 2 = 390.
            window.Top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
            window.Left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
        }

        /// <summary>
        /// LoadCompleted function.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnLoadCompleted(System.Windows.Navigation.NavigationEventArgs e)
        {
        }

        /// <summary>
        /// On exit from the application.
        /// </summary>
        /// <param name="e">Exit event</param>
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            logger.Info("Disposing of the MainWindowRepository instance.");
            // The view model goes first, because its OnDispose disconnects LnMain while the
            // repository is still alive.
            _mainWindowViewModel.Dispose();
            _mainWindowRepository.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// This assumes MainWindow is a MainWindowView, which OnStartup assigns before the view
        /// model can call it.
        /// </summary>
        private void Navigate(Page page)
        {
          ((MainWindowView)this.MainWindow).frame1.Navigate(page);
        }

    }
}
