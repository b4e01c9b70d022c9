using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using AppLib;
using AppLib.Cfg;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using Xunit;

namespace ServiceToolIP.Tests
{
    /// <summary>
    /// The initial load the tool starts once logged in: device info, then configuration, then
    /// real-time data. The repository's constructor also builds the log-view settings, whose
    /// colours are WPF types that Mono lacks, so the test joins the three repositories of the
    /// chain as that constructor does; the configuration's success ends in WPF's dispatcher too,
    /// so the chain is followed through its failures.
    /// </summary>
    [Collection("Unit")]
    public class MainWindowRepositoryTests
    {
        private readonly UnitFixture _unit;

        public MainWindowRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        private MainWindowRepository Repository()
        {
            var repo = (MainWindowRepository)FormatterServices.GetUninitializedObject(typeof(MainWindowRepository));
            var deviceInfo = new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT, false);
            var configuration = new ConfigurationRepository(_unit.LnMain, new CfgDb(Path.Combine(_unit.Remote, "pc")), deviceInfo, new LiftIPNotificationsRepository(), "liftip");
            var realTime = new RealTimeDataRepository(null, ModuleType.EasyDrive);
            Set(repo, "_deviceInfoRepository", deviceInfo);
            Set(repo, "_configurationRepository", configuration);
            Set(repo, "_realTimeDataRepository", realTime);
            Set(repo, "_repos", new List<RepositoryBase> { deviceInfo, configuration, realTime });
            return repo;
        }

        private static void Set(MainWindowRepository repo, string field, object value)
        {
            typeof(MainWindowRepository).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(repo, value);
        }

        [Fact]
        public void InitialLoad_EndsAtTheFirstStepThatFails()
        {
            var repo = Repository();
            _unit.Write("/proc/hwinfo.xml", "<hwinfo><LiftIP sn=\"LIP777\" fw_version=\"2.5.31.0.7\" vm_lang=\"en\" script_version=\"2\" mac_address=\"00:11:22:33:44:55\" /></hwinfo>");
            _unit.Write("/proc/time", "86400");
            _unit.Write("/cfg/settings.xsd", "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" />");
            File.Delete(_unit.Local("/cfg/settings.xml"));

            // The device info loads, the configuration has no settings on the unit.
            var result = _unit.Wait(repo.IntialLoadFromDevice);
            Assert.False(result.Success);
            Assert.Equal("cannot download settings", result.Info);
            Assert.Equal("LIP777", repo.DeviceInfoRepository.DeviceInfo.SerialNumber);

            // Without the device info the chain ends there, with its result.
            File.Delete(_unit.Local("/proc/hwinfo.xml"));
            result = _unit.Wait(repo.IntialLoadFromDevice);
            Assert.False(result.Success);
            Assert.False(result.DisconnectedByHost);
            Assert.Equal("Device info was not loaded.", result.Info);
        }
    }
}
