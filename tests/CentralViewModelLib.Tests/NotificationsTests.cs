using System.Linq;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using Xunit;

namespace CentralViewModelLib.Tests
{
    /// <summary>
    /// Adding a behaviour binds it to the I/O modules view model, whose window field Mono cannot
    /// load; the list of notifications runs here.
    /// </summary>
    [Collection("Unit")]
    public class NotificationsTests
    {
        private readonly UnitFixture _unit;

        public NotificationsTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void Notifications_FollowTheConfiguration()
        {
            var repo = Cfg.New(_unit, Cfg.Option("_011", "typedef_int32", "5"));
            var vm = new LiftIPNotificationsViewModel(repo);
            var notifRepo = (LiftIPNotificationsRepository)repo._notifRepo;

            Assert.Equal(notifRepo.NotificationsConfiguration.Notifications.Select(n => SharedStrings.Resources.ResourceManager.GetString("NotificationType_" + n.Type) ?? "unsupported notification"),
                vm.Notifications.Select(n => n.Name));
            Assert.Same(vm.Notifications[0], vm.SelectedNotification);
            Assert.True(vm.Notifications[0].AddBehaviourCmd.CanExecute(null));
            Assert.False(vm.Notifications[0].DeleteBehaviourCmd.CanExecute(null));

            // A new configuration replaces the list.
            var first = vm.Notifications[0];
            repo.NewCfg();
            Assert.Equal(notifRepo.NotificationsConfiguration.Notifications.Count, vm.Notifications.Count);
            Assert.NotSame(first, vm.Notifications[0]);
        }
    }
}
