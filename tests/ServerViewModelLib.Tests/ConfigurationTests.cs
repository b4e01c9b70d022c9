/*
 * Exercises the configuration view models against the server: the licence totals, the map key, and
 * the maps page detaching on dispose. Server rows are written through ServerSave and awaited in
 * the repository before view models read them. Local edits are pushed with DbSave before the test
 * waits on the server's copy.
 */
using System.Linq;
using pclibCS.External;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    public class ConfigurationTests : ServerHost
    {
        [Fact]
        public void License_CountsTheServersLicenceAndWhatTheGroupsAssign()
        {
            var license = NewRow<GenDbLICENSE>();
            license.users = 10;
            license.lifts = 20;
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.LICENSE, license);
            WaitFor(() => Repo<LICENSE>().Items.Any(l => l.users == 10));
            var first = NewEntity<LIFT_GROUP>(g => { g.name = NewName(); g.license_users = 2; g.license_intercoms = 1; });
            DbSave();

            On(() =>
            {
                // The licence is read after the model has loaded, as the configuration page does.
                License.Instance.Dispose();
                var config = new ConfigManagerViewModel();
                var used = License.UsersUsed;
                // Groups made by other tests may also assign users, so only a lower bound set by
                // the first group's 2 holds.
                Assert.True(used >= 2);
                Assert.Equal(10, License.Users);
                // Intercoms reports the licence's lifts value.
                Assert.Equal(20, License.Intercoms);

                var second = Repo<LIFT_GROUP>().New();
                second.name = NewName();
                second.license_users = 3;
                Assert.True(Repo<LIFT_GROUP>().Save(second));
                // Saving a new group with 3 users adds 3 to the count.
                Assert.Equal(used + 3, License.UsersUsed);
                first.license_users = 4;
                // Raising the first group from 2 to 4 adds 2 more without a save, which gives used
                // + 5.
                Assert.Equal(used + 5, License.UsersUsed);

                config.LicenseType = LicenseType.Group;
                // A second view model reads Group, so the licence type is stored rather than held
                // by one instance.
                Assert.Equal(LicenseType.Group, new ConfigManagerViewModel().LicenseType);
                License.Instance.Dispose();
            });
        }

        [Fact]
        public void MapKey_IsTheKeyOfTheDefaultMap_AndReachesTheServer()
        {
            var row = NewRow<GenDbMAP>();
            row.name = Text("default", row.name.Length);
            row.key = Text("old key", row.key.Length);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.MAP, row);
            WaitFor(() => Repo<MAP>().Items.Any(m => m.name == "default"));
            var map = On(() => Repo<MAP>().Items.Single(m => m.name == "default"));

            On(() =>
            {
                var maps = new MapsManagerViewModel();
                Assert.Equal("old key", maps.ApiKey);
                // The key is written to the map entity, DbSave below sends it, and the wait checks
                // the map's key.
                maps.ApiKey = "new key";
            });
            DbSave();
            WaitFor(() => map.key == "new key");
        }

        [Fact]
        public void MapsPage_Disposed_NoLongerFollowsTheMaps()
        {
            var changed = false;
            On(() =>
            {
                var maps = new MapsManagerViewModel();
                maps.Dispose();
                // The handler is attached after Dispose, so any event it sees would come from a
                // subscription that Dispose left in place.
                maps.PropertyChanged += (s, e) => changed = true;
            });
            var name = NewName();
            var row = NewRow<GenDbMAP>();
            row.name = Text(name, row.name.Length);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.MAP, row);
            WaitFor(() => Repo<MAP>().Items.Any(m => m.name == name));
            Assert.False(On(() => changed));
        }
    }
}
