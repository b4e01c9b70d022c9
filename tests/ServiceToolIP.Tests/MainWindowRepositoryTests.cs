using System;
using System.IO;
using CentralModelLib.Tests;
using Xunit;

namespace ServiceToolIP.Tests
{
    /// <summary>
    /// The initial load the tool starts once logged in: device info, then configuration, then
    /// real-time data, on the repository App builds. The configuration's success ends in WPF's
    /// dispatcher, which Mono lacks, so the chain is followed through its failures.
    /// </summary>
    [Collection("Unit")]
    public class MainWindowRepositoryTests
    {
        private readonly UnitFixture _unit;

        public MainWindowRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void InitialLoad_EndsAtTheFirstStepThatFails()
        {
            var repo = new MainWindowRepository(Path.Combine(Path.GetTempPath(), "mainWindow-" + Guid.NewGuid().ToString("N") + ".config"), _unit.LnMain);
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
