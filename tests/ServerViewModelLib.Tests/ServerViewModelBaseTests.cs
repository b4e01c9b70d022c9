/*
 * Checks SaveToRepo on a roles page: it returns false while the save delegate fails, even when
 * called twice in a row. Once a delegate saves the user, it returns true and the model has nothing
 * left to undo.
 */
using serverModelLib.Model;
using Xunit;

namespace ServerViewModelLib.Tests
{
    public class ServerViewModelBaseTests : ServerHost
    {
        [Fact]
        public void SaveFailingTwice_ThenAccepted_LeavesNothingToUndo()
        {
            On(() =>
            {
                var page = new RolesViewModel();
                var entity = Repo<USER>().New();
                var user = new User(entity, User.UserState.New);
                Assert.False(page.SaveToRepo(user, entity, e => false));
                Assert.False(page.SaveToRepo(user, entity, e => false));
                // Username and password are set only before the save that succeeds.
                entity.username = NewName();
                entity.password = "secret";
                Assert.True(page.SaveToRepo(user, entity, e => Repo<USER>().Save(entity)));
                Assert.False(Model.CanUndoAll());
            });
        }
    }
}
