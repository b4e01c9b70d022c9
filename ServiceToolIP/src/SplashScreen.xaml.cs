/*
 * Shows a splash window with the program version, a button that closes it, and two links. One link
 * opens license.txt from the executable's folder in Notepad, and the other opens the licence web
 * page; if either process fails to start, the exception is swallowed. A separate class sets the
 * Windows8 Telerik theme for the whole application when it is constructed.
 */
using System.Windows;
using System.IO;
using System.Diagnostics;
using System.Reflection;

using L8Version;
using Telerik.Windows.Controls;

namespace ServiceToolIP
{
  public partial class SplashScreen : Window
  {

    public SplashScreen()
    {
      InitializeComponent();

      this.labelVersion.Text = global::L8Version.L8Version.Version5;
    }

    void RadButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        Process.Start("notepad.exe", Path.Combine(path, "license.txt"));
      }
      catch
      { }
    }

    private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
    {
      try
      {
        Process.Start("https://www.vendor.example/en_GB/eula");
      }
      catch
      { }
    }

  }


  public class TelerikThemeManager
  {
    public TelerikThemeManager()
    {
      Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Windows8Theme();
    }
  }
}
