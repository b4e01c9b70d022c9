using System;

namespace CentralViewLib.LnLogs
{
    public enum LogConfigAction { Load, Save }

    /// <summary>
    /// Raised by LnAllLogsViewModel.LogSaveLoadEvent; the host picks the file and loads or saves the
    /// log settings.
    /// </summary>
    public class LogCfgEventArgs : EventArgs
    {
        public LogConfigAction action;
    }
}
