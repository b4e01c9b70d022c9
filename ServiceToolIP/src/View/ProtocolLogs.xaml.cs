/*
 * Page for the protocol logs whose FileLoaded method matches the repository's log callback. On
 * success it opens the downloaded file in Notepad; otherwise it shows an error dialog owned by the
 * MainWindow field.
 */
using System.Windows.Controls;

using SharedStrings;
using AppLib;
using AppLib.ModalDialogs;

namespace ServiceToolIP.View
{
  public partial class ProtocolLogs : Page
  {
    public System.Windows.Window MainWindow;

    public ProtocolLogs()
    {
      InitializeComponent();
    }

    public void FileLoaded(bool success, string filename)
    {
      if (success)
      {
        try
        {
          System.Diagnostics.Process.Start("notepad.exe", filename);
        }
        catch { }
      }
      else
      {
        ErrorWindow.ShowDialogStaticAsync(this.MainWindow, LnApp.AppName, SharedStrings.Resources.ProtocolLogsErrorReadingHeader, SharedStrings.Resources.ProtocolLogsErrorReadingSugg);
      }
    }
  }
}
