/*
 * Code-behind for a window that shows the version and offers license links.
 */
using System.Windows;
using System.Windows.Controls;

using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.IO;

namespace Communicator
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen(bool asSplash)
        {
            this.InitializeComponent();
            labelVersion.Text = L8Version.L8Version.Version5;
            labelVersion.ToolTip = AppLib.LnApp.AppInfoVersion;
            
            // In splash mode the window is 100 units shorter than the XAML height.
            Height -= (asSplash ? 100 : 0);
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Opens license.txt from the folder of the running assembly in Notepad. Any
                // failure to start the process is ignored.
                System.Diagnostics.Process.Start("notepad.exe", Path.Combine(dir, "license.txt"));
            }
            catch { }
        }

        private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the license agreement web page with the default handler. Failures are
                // silently ignored.
                System.Diagnostics.Process.Start(@"https://www.vendor.example/en_GB/eula");
            }
            catch { }
        }
    }
}
