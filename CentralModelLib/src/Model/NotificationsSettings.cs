using System.Collections.Generic;

namespace CentralModelLib.Model
{
    /// <summary>
    /// The notification settings of the unit (/cfg/notifications_settings.xml).
    /// </summary>
    public class NotificationsSettings
    {
        public List<NotificationModel> Notifications { get; set; }
    }
}
