/*
 * Drives the user view model over a USER entity on the host's dispatcher thread. One test checks
 * that the rights come from the role, and that the SMS and e-mail flags are saved as channel rows
 * that can be switched off again. The other sets e-mail notifications twice and reads the flag
 * back.
 */
using System.Linq;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class UserTests : ServerHost
    {
        [Fact]
        public void User_TakesItsRolesRights_AndItsChannelsReachTheServer()
        {
            var role = NewEntity<ROLE>(r => { r.name = NewName(); r.user_management = 1; });
            var name = NewName();
            var user = On(() =>
            {
                var entity = Repo<USER>().New();
                var vm = new User(entity, User.UserState.New) { Name = name, Password = "secret" };
                // The Role setter holds a WPF confirmation dialog, which Mono cannot load.
                entity.role = role;
                Assert.True(Repo<USER>().Save(entity));
                return vm;
            });
            DbSave();

            On(() =>
            {
                // The role grants only user management, so lift management stays off.
                Assert.True(user.Rights.UserManagement);
                Assert.False(user.Rights.LiftManagement);
                Assert.False(user.SMSNotifications);
                user.SMSNotifications = true;
                user.EmailNotifications = true;
            });
            DbSave();
            // Waits until both flags read back as set after the save.
            WaitFor(() => user.SMSNotifications && user.EmailNotifications);

            On(() => user.SMSNotifications = false);
            DbSave();
            // With SMS off, the user's only channel row is e-mail.
            WaitFor(() => Repo<USER_CHANNEL_TYPE>().Items.Where(c => c.user_id == user.Id).Select(c => c.channel_type_id).SequenceEqual(new[] { GenCHANNEL_TYPE.DB_EMAIL }));
        }

        [Fact]
        public void EmailNotifications_SwitchedOnTwice_StaysReadable()
        {
            On(() =>
            {
                var entity = Repo<USER>().New();
                var user = new User(entity, User.UserState.New) { Name = NewName(), Password = "secret" };
                Assert.True(Repo<USER>().Save(entity));
                user.EmailNotifications = true;
                // Setting the same value a second time must leave it readable as true.
                user.EmailNotifications = true;
                Assert.True(user.EmailNotifications);
            });
        }
    }
}
