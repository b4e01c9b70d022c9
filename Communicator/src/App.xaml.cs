/*
 * Runs one desktop process from start to exit: the constructor loads the main-window repository
 * and the culture, and OnStartup either forwards an exit request or does the full startup. A
 * process started with an "Exit-<pid>" argument connects to the named pipe that the running
 * instance opened under its own process id, which makes that instance shut down. A second normal
 * start is stopped by a named mutex and broadcasts a registered window message instead;
 * MainWindowView handles that message by showing itself. Full startup builds the main window and
 * its view model, passing it the Navigate, Next and Back callbacks, and OnExit releases what
 * startup created.
 */
using AppLib;
using AppLib.Settings;
using Settings = AppLib.Settings;
using Communicator.ConfigAppData;
using H.NotifyIcon;
using NLog;
using pclibCS;
using pclibCS.Database.Model;
using pclibCS.External;
using SharedStrings;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using Telerik.Windows.Controls;

namespace Communicator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : LnApp
    {
        /// <summary>
        /// Used with HWND_BROADCAST so the message reaches the top-level windows of other
        /// processes, including an already running instance.
        /// </summary>
        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created only in OnStartup, so it stays null when startup returns early (exit request or
        /// second instance); OnExit checks for that.
        /// </summary>
        private MainWindowViewModel _mainWindowViewModel = null;
        private MainWindowRepository _mainWindowRepository = null;

        private SplashScreen _scr;
        private TaskbarIcon trayIcon = null;

        /// <summary>
        /// Owned by this process from creation until OnExit closes it; its existence is what marks
        /// the first running instance.
        /// </summary>
        private Mutex _mutex = null;

        public const int HWND_BROADCAST = 0xffff;
        /// <summary>
        /// RegisterWindowMessage returns the same id in every process that registers the same
        /// string, so the sender here and the WndProc hook in MainWindowView agree on the value.
        /// </summary>
        public static readonly int WM_SHOW_2N_LIFT8_COMMUNICATOR = RegisterWindowMessage("WM_SHOW_2N_LIFT8_COMMUNICATOR");

        internal const String ProductDevelName = "Communicator";

        public App() : base()
        {
            logger.Info("Constructor of the main App class.");

            TelerikThemeManager tm = new TelerikThemeManager();
            
            LnMain.UseDatabase(new ModelMapper());
            DefaultHostPort = 7008;

            logger.Info("Creation of the MainWindowRepository class");

            // Built before SetCultureInfo because the culture name is read from the window
            // settings this repository loads.
            _mainWindowRepository = new MainWindowRepository(Path.Combine(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "mainWindow.config"), LnMain);

            logger.Info("Setting of the current culture.");

            SetCultureInfo(new System.Globalization.CultureInfo(_mainWindowRepository.MainWindow.CultureInfo));

            this.RemoteHostSupportedDescription = "SERVER";
            this.LocalClientDescription = "COMMUNICATOR";

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            String exitParam = null;

            // Handled before the mutex check so the short-lived helper process is not treated as a
            // second instance. Any argument containing "Exit" enters this branch, and the finally
            // block shuts this process down whether or not the request could be forwarded.
            if ((exitParam = e.Args.FirstOrDefault(x => { return (x.Contains("Exit")); })) != null)
            {
                try
                {
                    // For example, "Exit-4312" splits into "Exit" and "4312", so the client
                    // connects to the pipe that process 4312 opened. An argument without a dash
                    // throws on index 1; the exception is logged.
                    var exitParamArray = exitParam.Split(new char[] { '-' });
                    if (exitParamArray[0] == "Exit")
                    {
                        using (var pipeClient = new NamedPipeClientStream(".", exitParamArray[1], PipeDirection.Out, PipeOptions.Asynchronous))
                        {
                            // Connecting is the whole signal and nothing is written. If no server
                            // answers within 2000 ms, Connect throws and the error is logged.
                            pipeClient.Connect(2000);
                            pipeClient.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message);
                }
                finally
                {
                    Shutdown();
                }
                return;
            }

            bool createdNew = false;
            // createdNew comes back false when the named mutex already exists, meaning another
            // instance created it first.
            _mutex = new System.Threading.Mutex(true, "89f3ce44-981c-425b-afbb-09fdb7ef1448", out createdNew);
            if (!createdNew)
            {
                logger.Error("Another instance of 'BRILEVIO Call Center Communicator.exe' app is already running.");
                PostMessage((IntPtr)HWND_BROADCAST, WM_SHOW_2N_LIFT8_COMMUNICATOR, IntPtr.Zero, IntPtr.Zero);
                Shutdown();
                return;
            }

            _scr = new SplashScreen(true);

            // Localization manager for RadControls.
            LocalizationManager.Manager = new LocalizationManager()
            {
                ResourceManager = LocalizationResourceManager.Manager
            };

            // Waits for the connection made by an "Exit-<pid>" helper process and then shuts this
            // instance down.
            Thread shutdownThread = new Thread(new ThreadStart(() =>
            {
                // The pipe is named after this process id, the same number written into the jump
                // list argument below, and accepts one connection.
                using (var pipeServer = new NamedPipeServerStream(Process.GetCurrentProcess().Id.ToString(), PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous))
                {
                    pipeServer.WaitForConnection();
                    pipeServer.Disconnect();
                    pipeServer.Dispose();
                    // Shutdown must run on the UI thread, so it is marshalled through the
                    // dispatcher.
                    Current.Dispatcher.Invoke(() => { Shutdown(); });
                }
            }));

            shutdownThread.SetApartmentState(ApartmentState.STA);
            // A background thread, so its blocking WaitForConnection does not keep the process
            // alive after shutdown.
            shutdownThread.IsBackground = true;
            shutdownThread.Start();

            SetPosition(_scr);

            _scr.Show();

            logger.Info("Startup of the main App class.");

            base.OnStartup(e);

            // Choosing this jump list entry starts a new process with "Exit-<pid>", which is
            // handled at the top of OnStartup.
            var exitTask = new JumpTask { 
                Title = SharedStrings.Resources.MainMenuExit, 
                Arguments = "Exit-" + Process.GetCurrentProcess().Id.ToString(), 
                ApplicationPath = System.Reflection.Assembly.GetEntryAssembly().Location };

            JumpList jumpList = new JumpList();
            jumpList.JumpItems.Add(exitTask);
            JumpList.SetJumpList(Current, jumpList);

            _mainWindowRepository.SetPageFactory(new PagesFactory());

            logger.Info("Creation of the MainWindowView");

            MainWindow = new MainWindowView();

            logger.Info("Creation of the MainWindowViewModel class");

            try
            {
                // If the resource lookup fails, trayIcon stays null, and the null checks below, in
                // OnExit and in the unhandled-exception handler cover that case.
                trayIcon = ((TaskbarIcon)FindResource("trayIcon"));
                trayIcon.ForceCreate();
            }
            catch { logger.Error("TrayIcon cannot be created"); }

            _mainWindowViewModel = new MainWindowViewModel(MainWindow, _mainWindowRepository, trayIcon, Navigate, Next, Back, LnMain, Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath);

            if (trayIcon != null)
                trayIcon.DataContext = _mainWindowViewModel;

            MainWindow.DataContext = _mainWindowViewModel;

            logger.Info("Show of the main window.");
            // With /BringTop the window is shown as topmost so it appears above other windows,
            // then Topmost falls back to the configured AlwaysOnTop value.
            if (Environment.GetCommandLineArgs().Length > 0)
            {
                if (Environment.GetCommandLineArgs().FirstOrDefault(x => { return (x == "/BringTop"); }) != null)
                {
                    MainWindow.Topmost = true;
                    MainWindow.Show();
                    if (AppConfigProvider<ConfigData>.GetConfigData.AlwaysOnTop)
                        MainWindow.Topmost = true;
                    else
                        MainWindow.Topmost = false;
                }
                else MainWindow.Show();
            }
            else MainWindow.Show();

            _scr.Close();

            // Logging for the pjsip wrapper keeps at most 10 files with a size limit of 1000 *
            // 1000 = 1,000,000, in a pjsip_lib folder whose path is given a trailing backslash.
            ELnPcLogCfg config = new ELnPcLogCfg();
            config.max_log_files_count = 10;
            config.max_log_files_size = 1000 * 1000;
            config.p_logs_dir = Path.Combine(_logStorage, "pjsip_lib");
            config.p_logs_dir += @"\";
            pjsipLibCS.External.Init(config);
        }

        /// <summary>
        /// Centres on the primary screen; for example, a 400x300 window on 1920x1080 gets Top 390
        /// and Left 760.
        /// </summary>
        private void SetPosition(Window window)
        {
            window.Top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
            window.Left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
        }

        /// <summary>
        /// Tray disposal and pjsip exit run only when the view model was created, so a process that
        /// returned early from OnStartup skips them.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {

            logger.Info("Disposing of the MainWindowRepository instance.");

            if (_mainWindowViewModel != null)
            {
                _mainWindowViewModel.Dispose();

                if (trayIcon != null)
                    trayIcon.Dispose();

                pjsipLibCS.External.Exit();
            }
            _mainWindowRepository.Dispose();
            if (_mutex != null)
                _mutex.Close();
            base.OnExit(e);
        }

        /// <summary>
        /// Next and Back differ only in their log text; both hand the target state to the view
        /// model.
        /// </summary>
        private void Next(MainWindowState val)
        {
            logger.Info("Navigation to next state :{0}", val.ToString());
            _mainWindowViewModel.SetState(val);
        }

        private void Back(MainWindowState val)
        {
            logger.Info("Navigation to previous state :{0}", val.ToString());
            _mainWindowViewModel.SetState(val);
        }

        /// <summary>
        /// Every navigation goes into frame1 of the main window, whose Navigated handler drops the
        /// back entry.
        /// </summary>
        private void Navigate(Page page)
        {
            ((MainWindowView)MainWindow).frame1.Navigate(page);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Shutdown();
        }

        /// <summary>
        /// Restores a minimized window on left click and leaves a normal or maximized window
        /// unchanged.
        /// </summary>
        private void TaskbarIcon_TrayLeftMouseDown(object sender, RoutedEventArgs e)
        {
            if(MainWindow.WindowState == WindowState.Minimized)
                MainWindow.WindowState = WindowState.Normal;
        }

        protected override ILnTimerFactory GetTimerFactory()
        {
            return new CommunicatorTimerFactory();
        }

        /// <summary>
        /// Removes the notification-area icon before the process dies from the unhandled exception.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (trayIcon != null)
                trayIcon.Dispose();
        }
    }
}
