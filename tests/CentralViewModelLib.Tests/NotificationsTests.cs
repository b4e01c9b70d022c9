/*
 * Checks LiftIPNotificationsViewModel against the notifications repository attached to a new
 * configuration. Names come from resources by notification type, the first notification is
 * selected, and the list is rebuilt on NewCfg. Each notification holds at most ten behaviours, and
 * deleting one also removes it from the model.
 */
using System.Linq;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using Xunit;

namespace CentralViewModelLib.Tests
{
    /// <summary>
    /// Adding a behaviour binds it to the I/O modules view model, whose window field Mono cannot
    /// load; the list of notifications, the limit of ten and deleting run here.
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
            // The configuration repository's _notifRepo field gives the same notifications
            // repository the view model reads.
            var notifRepo = (LiftIPNotificationsRepository)repo._notifRepo;

            // Each name is the resource NotificationType_ plus the type, or unsupported
            // notification when the resources have no such entry.
            Assert.Equal(notifRepo.NotificationsConfiguration.Notifications.Select(n => SharedStrings.Resources.ResourceManager.GetString("NotificationType_" + n.Type) ?? "unsupported notification"),
                vm.Notifications.Select(n => n.Name));
            Assert.Same(vm.Notifications[0], vm.SelectedNotification);
            Assert.True(vm.Notifications[0].AddBehaviourCmd.CanExecute(null));
            // Deleting needs a selected behaviour, and a fresh notification has none.
            Assert.False(vm.Notifications[0].DeleteBehaviourCmd.CanExecute(null));

            // A new configuration replaces the list.
            var first = vm.Notifications[0];
            // NewCfg builds new view models, so the old first item is not reused.
            repo.NewCfg();
            Assert.Equal(notifRepo.NotificationsConfiguration.Notifications.Count, vm.Notifications.Count);
            Assert.NotSame(first, vm.Notifications[0]);
        }

        [Fact]
        public void Behaviours_AreAtMostTenAndDeletedFromTheModel()
        {
            var repo = Cfg.New(_unit, Cfg.Option("_011", "typedef_int32", "5"));
            var notification = new LiftIPNotificationsViewModel(repo).Notifications[0];
            var model = (CentralModelLib.Model.NotificationModel)repo._notifRepo.GetNotification(0);
            // Ten behaviours, as the page holds them after ten adds.
            for (int i = 0; i < 10; i++)
            {
                // Each behaviour goes into both the model and the view model, keeping the two
                // lists in step.
                var behaviour = new IOBehavior(new CentralModelLib.Model.IOBehaviorModel(), new[] { "beep" });
                model.Behaviours.Add(behaviour.Model);
                notification.Behaviours.Add(behaviour);
            }

            // At ten behaviours, adding is refused.
            Assert.False(notification.AddBehaviourCmd.CanExecute(null));
            notification.SelectedBehaviour = notification.Behaviours[4];
            // Deleting the fifth leaves nine in both lists and allows adding again. The selection
            // still points at the removed behaviour, which the checks use.
            notification.DeleteBehaviourCmd.Execute(null);

            Assert.Equal(9, model.Behaviours.Count);
            Assert.DoesNotContain(notification.SelectedBehaviour.Model, model.Behaviours);
            Assert.DoesNotContain(notification.SelectedBehaviour, notification.Behaviours);
            Assert.True(notification.AddBehaviourCmd.CanExecute(null));
        }
    }
}
