/*
 * Serves as both the startup splash and the About dialog. It shows version text, and its close
 * button and two links open the license file and the EULA page, ignoring any failure.
 */
namespace ServisMan
{
  using CentralModelLib;
  using L8Version;
  using Microsoft.Win32;
  using System.IO;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;

  public partial class SplashScreen : Window
  {
    public SplashScreen()
    {
      this.InitializeComponent();
      this.labelVersion.Text = L8Version.Version5;
      this.labelVersion.ToolTip = AppLib.LnApp.AppInfoVersion;
    }

    private void RadButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        string location = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        // The license is looked up beside the executing assembly, because App changes the current
        // directory to the config folder.
        System.Diagnostics.Process.Start("notepad.exe", System.IO.Path.Combine(location, "license.txt"));
      }
      catch
      { }
    }

    private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
    {
      try
      {
        // The shell opens the URL, and any exception is ignored.
        System.Diagnostics.Process.Start("https://www.vendor.example/en_GB/eula");
      }
      catch
      { }
    }
  }
}
