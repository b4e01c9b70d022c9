/*
 * Looks up the application resource "trayIcon" once, the first time the class is used, and shares
 * it through NotifyIcon.
 */
using System.Windows;
using H.NotifyIcon;


namespace CentralViewModelLib
{
    public static class TaskbarIconFactory
    {
        private static TaskbarIcon icon = (TaskbarIcon)(Application.Current.FindResource("trayIcon"));
        public static TaskbarIcon NotifyIcon
        {
            get
            {
                return icon;
            }
        }
    }
}
