using System.Windows.Controls;

namespace CentralViewLib.Notifications
{
    /// <summary>
    /// Notification behaviours page of the ServiceToolIP; its DataContext is the host's
    /// LiftIPNotificationsViewModel.
    /// </summary>
    public partial class NotificationsView : Page
    {
        public NotificationsView()
        {
            InitializeComponent();
        }
    }
}
