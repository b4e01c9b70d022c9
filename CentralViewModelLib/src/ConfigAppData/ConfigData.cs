using System.Windows;

namespace CentralViewModelLib.ConfigAppData
{
    /// <summary>
    /// The service tools' own settings, kept through AppConfigProvider: the main window's place,
    /// the starred configuration options with their filter, and whether the log view shows its
    /// advanced settings.
    /// </summary>
    public class ConfigData
    {
        public ConfigData()
        {
            WindowHeight = 768;
            WindowWidth = 1024;

            // Centres the default 1024 by 768 window on the primary screen.
            WindowLeft = SystemParameters.PrimaryScreenWidth / 2 - 512;
            WindowTop = SystemParameters.PrimaryScreenHeight / 2 - 384;
            WindowState = WindowState.Normal;

            StarList = new StarList();
            AdvancedSettingsView = Visibility.Collapsed;
        }

        public WindowState WindowState { get; set; }
        public double WindowTop { get; set; }
        public double WindowLeft { get; set; }
        public double WindowHeight { get; set; }
        public double WindowWidth { get; set; }

        public StarList StarList { get; set; }
        public bool IsFilteredStar { get; set; }

        public Visibility AdvancedSettingsView { get; set; }
    }
}
