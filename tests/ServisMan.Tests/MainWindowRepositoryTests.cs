using System;
using System.IO;
using AppLib;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using Xunit;

namespace ServisMan.Tests
{
    /// <summary>
    /// The repository ServisMan's App builds, against the pclib stand-in. A configuration that loads
    /// ends in WPF's dispatcher, which Mono lacks, so the chain is followed up to the configuration's
    /// own answer.
    /// </summary>
    [Collection("Unit")]
    public class MainWindowRepositoryTests
    {
        private const string HwInfo = "<hwinfo><CentralUnit sn=\"CU0042\" fw_version=\"2.5.31.0.7\" vm_lang=\"en\" /></hwinfo>";

        private readonly UnitFixture _unit;

        public MainWindowRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
            foreach (var file in new[] { "/proc/hwinfo.xml", "/proc/time", "/cfg/settings.xsd", "/cfg/settings.xml" })
            {
                File.Delete(_unit.Local(file));
            }
        }

        private static string SettingsFile()
        {
            return Path.Combine(Path.GetTempPath(), "mainWindow-" + Guid.NewGuid().ToString("N") + ".config");
        }

        /// <summary>
        /// InitialLoadDone in MainWindowViewModel enters service mode on a failure that is no
        /// host disconnect and carries no DB_STATUS.
        /// </summary>
        private static void AssertServiceMode(RepositoryResultEventArgs result)
        {
            Assert.False(result.Success);
            Assert.False(result.DisconnectedByHost);
            Assert.False(result.Info is ConfigurationRepository.DB_STATUS);
        }

        [Fact]
        public void InitialLoad_LoadsTheConfigurationAfterTheDeviceInfo()
        {
            _unit.Write("/proc/hwinfo.xml", HwInfo);
            _unit.Write("/proc/time", "86400");
            _unit.Write("/cfg/settings.xsd", "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" />");
            var repository = new MainWindowRepository(SettingsFile(), _unit.LnMain);

            var result = _unit.Wait(repository.IntialLoadFromDevice);

            Assert.Equal("CU0042", repository.DeviceInfoRepository.DeviceInfo.SerialNumber);
            // The unit holds no settings: the configuration's answer ends the load.
            Assert.Equal("cannot download settings", result.Info);
            AssertServiceMode(result);
        }

        [Fact]
        public void InitialLoad_EndsWhenTheDeviceInfoFails()
        {
            _unit.Write("/proc/time", "86400");
            var repository = new MainWindowRepository(SettingsFile(), _unit.LnMain);

            var result = _unit.Wait(repository.IntialLoadFromDevice);

            Assert.Equal("Device info was not loaded.", result.Info);
            AssertServiceMode(result);
        }

        [Fact]
        public void WindowSettings_AreSavedOnDisposeAndLoadedByTheNextStart()
        {
            var file = SettingsFile();
            var repository = new MainWindowRepository(file, _unit.LnMain);
            Assert.Equal("en-US", repository.MainWindow.CultureInfo);
            repository.MainWindow.CultureInfo = "de-DE";

            repository.Dispose();

            Assert.Equal("de-DE", new MainWindowRepository(file, _unit.LnMain).MainWindow.CultureInfo);
        }
    }
}
