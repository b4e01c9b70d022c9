/*
 * Builds a server model over the shared database cache and makes users and connections in its
 * repositories. It then checks that the call page lists each other dispatcher once per user, not
 * once per connection. The view model follows the connection collection it is given, so the test
 * edits that collection and reads Users straight after.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Communicator.ViewModel;
using pclibCS.Database.Cache;
using pclibCS.Database.Model;
using serverModelLib;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace Communicator.Tests
{
    /// <summary>
    /// The call page's list of the other dispatchers online, kept from the server's connections.
    /// </summary>
    public class AvailableDispatchersTests
    {
        private readonly ServerModel _model;

        public AvailableDispatchersTests()
        {
            var mapper = new ModelMapper();
            mapper.SetDatabaseCache(DbCache.GetInstance());
            _model = new ServerModel(mapper);
        }

        private USER NewUser(uint id, string name)
        {
            var user = _model.GetRepository<USER>().New();
            ((GenDbUSER)((IModelBase)user).GetRow()).id = id;
            user.username = name;
            return user;
        }

        private CONNECTION NewConnection(USER user)
        {
            // Connections are read-only, filled by the server: the field is set as a fetch sets it.
            var conn = _model.GetRepository<CONNECTION>().New();
            typeof(CONNECTION).GetField("_communicator_id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(conn, user);
            return conn;
        }

        [Fact]
        public void DispatcherWithTwoConnectionsIsListedOnceUntilBothAreGone()
        {
            var other = NewUser(2, "dispatcher2");
            var connections = new ObservableCollection<CONNECTION> { NewConnection(other), NewConnection(other) };

            var vm = new AvailableDispatchersViewModel(connections, NewUser(1, "dispatcher1"));
            // Only the first word of each name is compared, since the shown name carries more text
            // after a space.
            Assert.Equal(new[] { "dispatcher2" }, vm.Users.Select(u => u.Name.Split(' ')[0]));

            // Removing one of the two connections keeps the dispatcher listed, and removing the
            // second takes it off.
            connections.RemoveAt(0);
            Assert.Single(vm.Users);
            connections.RemoveAt(0);
            Assert.Empty(vm.Users);
        }
    }
}
