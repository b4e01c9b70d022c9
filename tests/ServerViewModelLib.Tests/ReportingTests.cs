/*
 * Drives the lift group reporting view model on the host's dispatcher thread against the server.
 * Turning reporting on for a chosen group creates a report task and a monthly scheduler. After a
 * save the task gets the report id and the group id. Assigning a user then creates a report
 * destination row. Other tests cover a save after the group is deselected and the state shown for
 * a group whose report task already exists.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using pclibCS.Database.Cache;
using serverModelLib.Model;
using ServerViewModelLib.Configuration.Groups.ViewModels;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class ReportingTests : ServerHost
    {
        [Fact]
        public void GroupReport_TurnedOn_SchedulesTheReportTask_AndMailsTheChosenUsers()
        {
            // The user and the group are saved first and linked in a second save, so both rows
            // exist before the link.
            var user = NewEntity<USER>(u => { u.username = NewName(); u.password = "secret"; u.email = "anna@example.com"; });
            var group = NewEntity<LIFT_GROUP>(g => g.name = NewName());
            DbSave();
            On(() => group.users.Add(user));
            DbSave();

            var reporting = On(() =>
            {
                var vm = new LiftGroupReportingViewModel();
                // The view model is made before the message is sent, so it is there to take the
                // chosen group.
                Messenger.Default.Send(new LiftGroupDetailRequest { Message = new LiftGroup(group) });
                Assert.True(vm.TurnOnReporting.CanExecute(null));
                vm.TurnOnReporting.Execute(null);
                return vm;
            });
            DbSave();

            // After the save the task learns the report's id, and is saved again.
            WaitFor(() => reporting.Report.Id != 0 && reporting.ReportTask.par3 == (int)reporting.Report.Id && reporting.ReportTask.par2 == (int)group.Id);
            On(() =>
            {
                Assert.Equal(GenTASK_TYPE.DB_REPORT, reporting.ReportTask.type);
                Assert.Same(reporting.ReportTask, reporting.ReportScheduler.task);
                Assert.Equal(GenSCHEDULER_TYPE.DB_MONTHLY, reporting.ReportScheduler.type);
                Assert.True(reporting.IsPeriodicReportActive);
                var changed = new List<string>();
                reporting.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                // Switching it off must raise a change notice under the property's name.
                reporting.IsPeriodicReportActive = false;
                Assert.Contains("IsPeriodicReportActive", changed);
            });

            // The user shows up among the available users only after a while, so the test polls.
            WaitFor(() => reporting.AvailableUsers.Contains(user));
            On(() =>
            {
                reporting.SelectedAvailableUsers.Add(user);
                reporting.AssignUserCmd.Execute(null);
                Assert.Contains(user, reporting.AssignedUsers);
            });
            DbSave();
            // A destination row must link this user to this report.
            WaitFor(() => Repo<REPORT_USER_DESTINATION>().Items.Any(d => d.user == user && d.report == reporting.Report));
        }

        [Fact]
        public void GroupReport_SavedAfterTheGroupIsDeselected_SavesTheTaskAgain()
        {
            var group = NewEntity<LIFT_GROUP>(g => g.name = NewName());
            DbSave();
            var reporting = On(() =>
            {
                var vm = new LiftGroupReportingViewModel();
                Messenger.Default.Send(new LiftGroupDetailRequest { Message = new LiftGroup(group) });
                vm.TurnOnReporting.Execute(null);
                // A null message deselects the group before the save.
                Messenger.Default.Send(new LiftGroupDetailRequest { Message = null });
                return vm;
            });
            DbSave();
            // The task learns the report's id and the second save leaves nothing unsaved.
            WaitFor(() => reporting.ReportTask.par3 == (int)reporting.Report.Id && !DbCache.GetInstance().DbDirty());
            On(() => reporting.Dispose());
        }

        [Fact]
        public void GroupReport_ChosenGroup_AnnouncesItsPeriodicReportState()
        {
            var group = NewEntity<LIFT_GROUP>(g => g.name = NewName());
            var report = NewEntity<REPORT>(r => { r.lift_group = group; r.instant_group_description = group.name; });
            DbSave();
            // A report task already saved, pointing at the report through par3.
            NewEntity<TASK>(t => { t.type = GenTASK_TYPE.DB_REPORT; t.par1 = 1; t.par3 = (int)report.Id; });
            DbSave();
            On(() =>
            {
                var reporting = new LiftGroupReportingViewModel();
                var changed = new List<string>();
                reporting.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                Messenger.Default.Send(new LiftGroupDetailRequest { Message = new LiftGroup(group) });
                Assert.True(reporting.IsPeriodicReportActive);
                // Choosing the group must announce the state, not merely set it.
                Assert.Contains("IsPeriodicReportActive", changed);
                reporting.Dispose();
            });
        }
    }
}
