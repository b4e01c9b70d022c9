using System;
using System.Windows;
using AppLib;
using pclibCS;

namespace ControlPanel
{
    /// <summary>
    /// The control panel program: its timers come from ControlPanelTimerFactory, and it shows the
    /// splash screen, which ends the program when closed.
    /// </summary>
    public class App : LnApp
    {
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override ILnTimerFactory GetTimerFactory()
        {
            return new ControlPanelTimerFactory();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new SplashScreen().Show();
        }
    }
}
