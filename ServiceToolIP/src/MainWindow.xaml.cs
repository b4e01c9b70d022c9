/*
 * Lists the main window's states; None is zero, the default value.
 */
namespace ServiceToolIP
{
  public enum MainWindowState
  {
    None = 0,
    ViewLog,
    UpgradeFw,
    ViewCfg,
    DeviceInfo,
    Studio,
    DiagnosticsLoad,
    DiagnosticsSave,
    SaveLogCfg,
    LoadLogCfg,
  }
}
