using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using AppLib.Settings;
using AppLib.Timers;
using pclibCS;
using pclibCS.External;

namespace AppLib
{
    /// <summary>
    /// Application base of the programs. It owns the program's one LnMain, made with the timers
    /// of GetTimerFactory, starts pclib on start-up (its logs in the log folder) and stops it on
    /// exit.
    /// </summary>
    public class LnApp : Application
    {
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The log folder, logs in the program's shared settings folder.
        /// </summary>
        protected string _logStorage;

        public LnApp()
        {
            _logStorage = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "logs");
            Directory.CreateDirectory(_logStorage);
            LnMain = new LnMain(GetTimerFactory());
        }

        public static LnMain LnMain { get; private set; }

        /// <summary>
        /// The port a new TCP connection starts with.
        /// </summary>
        public static uint DefaultHostPort { get; set; }

        /// <summary>
        /// The program's title (its assembly title, else its assembly name), used for message boxes.
        /// </summary>
        public static string AppName
        {
            get { return CommonSettings.AppTitle; }
        }

        public static string AppInfoVersion
        {
            get
            {
                var app = Assembly.GetEntryAssembly() ?? typeof(LnApp).Assembly;
                var info = app.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                return info != null ? info.InformationalVersion : app.GetName().Version.ToString();
            }
        }

        public string RemoteHostSupportedDescription
        {
            get { return LnMain.RemoteHostSupportedDescription; }
            set { LnMain.RemoteHostSupportedDescription = value; }
        }

        public string LocalClientDescription
        {
            get { return LnMain.LocalClientDescription; }
            set { LnMain.LocalClientDescription = value; }
        }

        /// <summary>
        /// Culture of this thread, of threads started later, and of the shared strings.
        /// </summary>
        public void SetCultureInfo(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            SharedStrings.Resources.Culture = culture;
        }

        /// <summary>
        /// Timers of pclibCS: dispatched ones run on the UI thread.
        /// </summary>
        protected virtual ILnTimerFactory GetTimerFactory()
        {
            return new TimerFactory();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            _logger.Info("pclib start");
            Externals.Init(new ELnPcLogCfg
            {
                p_logs_dir = Path.Combine(_logStorage, "pclib") + Path.DirectorySeparatorChar,
                max_log_files_count = 10,
                max_log_files_size = 1000 * 1000,
            }, new ELnPclibStartInfo { p_app_name = AppName });
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (LnMain.IsConnected)
            {
                LnMain.Disconnect();
            }
            Externals.Exit();
            _logger.Info("pclib exit");
            base.OnExit(e);
        }

        private class TimerFactory : ILnTimerFactory
        {
            public ILnTimer Create()
            {
                return new WpfTimer();
            }

            public ILnTimer CreateNotDispatched()
            {
                return new WpfNotDispatchedTimer();
            }
        }
    }
}
