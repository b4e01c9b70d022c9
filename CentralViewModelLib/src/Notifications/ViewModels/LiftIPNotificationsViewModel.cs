using System.Collections.ObjectModel;
using AppLib;
using CentralModelLib.Model;
using CentralModelLib.Repository;

namespace CentralViewModelLib
{
    /// <summary>
    /// Notifications page of the ServiceToolIP: one NotificationViewModel for each notification of
    /// the configuration's notification settings, built again whenever the configuration
    /// repository reports a load. The unit has no I/O modules to bind behaviours to.
    /// </summary>
    public class LiftIPNotificationsViewModel : ViewModelBase
    {
        private readonly ConfigurationRepository _configRepo;
        private Notifications.ViewModels.NotificationViewModel _selectedNotification;

        public LiftIPNotificationsViewModel(ConfigurationRepository configRepo)
        {
            _configRepo = configRepo;
            Notifications = new ObservableCollection<Notifications.ViewModels.NotificationViewModel>();
            _configRepo.RepoChanged += (s, e) => Build();
            Build();
        }

        public ObservableCollection<Notifications.ViewModels.NotificationViewModel> Notifications { get; private set; }

        public Notifications.ViewModels.NotificationViewModel SelectedNotification
        {
            get { return _selectedNotification; }
            set { _selectedNotification = value; OnPropertyChanged("SelectedNotification"); }
        }

        private void Build()
        {
            Notifications.Clear();
            for (int i = 0; i < _configRepo._notifRepo.GetNotificationsCount(); i++)
            {
                Notifications.Add(new Notifications.ViewModels.NotificationViewModel(
                    (NotificationModel)_configRepo._notifRepo.GetNotification(i), null, _configRepo.ScriptVersion));
            }
            SelectedNotification = Notifications.Count > 0 ? Notifications[0] : null;
        }
    }
}
