/*
 * Checks the Role view model and the roles page against the model on ServerHost's dispatcher
 * thread. Turning LiftManagement on sets both of its rights, and LiftManagement stays on while
 * either right is set. After DbSave the four flags appear in the server's row. A roles page that
 * has been disposed no longer picks up roles saved after it.
 */
using System.Linq;
using serverModelLib.Model;
using Xunit;

namespace ServerViewModelLib.Tests
{
    public class RoleTests : ServerHost
    {
        [Fact]
        public void Role_LiftManagementFollowsItsTwoRights_AndTheFlagsReachTheServer()
        {
            var name = NewName();
            // The role is built and saved inside On, so the entity and its view model are touched
            // only on the dispatcher thread; the view model is returned for the next step.
            var role = On(() =>
            {
                var entity = Repo<ROLE>().New();
                var vm = new Role(entity) { Name = name };
                Assert.True(Repo<ROLE>().Save(entity));
                return vm;
            });

            On(() =>
            {
                role.LiftManagement = true;
                Assert.True(role.LiftManagementCreateLift);
                Assert.True(role.LiftManagementDeleteLift);

                // Clearing one right leaves LiftManagement on while the other is set. Clearing the
                // second turns it off. Setting one right again turns it back on without setting
                // the other.
                role.LiftManagementDeleteLift = false;
                Assert.True(role.LiftManagement);
                role.LiftManagementCreateLift = false;
                Assert.False(role.LiftManagement);

                role.LiftManagementDeleteLift = true;
                Assert.True(role.LiftManagement);
                Assert.False(role.LiftManagementCreateLift);
                role.UserManagement = true;
            });
            DbSave();

            // Polled because the row changes only when the server's answer reaches the repository;
            // the state left above is lift 1, delete 1, create 0, user 1.
            WaitFor(() => Repo<ROLE>().Items.Any(r => r.name == name && r.lift_management == 1 && r.lift_management_delete_lift == 1
                && r.lift_management_create_lift == 0 && r.user_management == 1));
        }

        [Fact]
        public void RolesPage_Disposed_NoLongerFollowsTheRoles()
        {
            On(() =>
            {
                var roles = new RolesViewModel();
                // The count before Dispose is the baseline that the role saved afterwards must not
                // change.
                var count = roles.Roles.Count;
                roles.Dispose();
                var entity = Repo<ROLE>().New();
                entity.name = NewName();
                Assert.True(Repo<ROLE>().Save(entity));
                Assert.Equal(count, roles.Roles.Count);
            });
        }
    }
}
