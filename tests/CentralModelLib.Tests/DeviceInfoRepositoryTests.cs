/*
 * Exercises DeviceInfoRepository against the unit fixture's files. The static Load writes a
 * hwinfo, a clock and a schema into the unit and loads them; the other repository tests use it as
 * their connected unit. The tests check the identity fields read from hwinfo, failure when hwinfo
 * is missing, offline reading of a hwinfo file, upload and reload of the clock, the restart
 * command written to /proc/shell, and the password hash written to /proc/setpwd.
 */
using System;
using System.IO;
using System.Threading;
using AppLib;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using pclibCS.External;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class DeviceInfoRepositoryTests
    {
        /// <summary>
        /// Also shared with the diagnostic package test. The ExtDataUnit type 31 reads as
        /// DataUnits.Ethernet, and the five-part fw_version reads back whole.
        /// </summary>
        public const string HwInfo =
            "<hwinfo>\n" +
            "  <LiftIP sn=\"LIP12345\" fw_version=\"2.5.31.0.7\" vm_lang=\"en\" hw_version=\"1.2\" script_version=\"2\" mac_address=\"00:11:22:33:44:55\" />\n" +
            "  <ExtDataUnit hw_version=\"3.1\" type=\"31\" />\n" +
            "</hwinfo>\n";

        private readonly UnitFixture _unit;

        public DeviceInfoRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        /// <summary>
        /// The unit as the service tool loads it on connecting.
        /// </summary>
        public static DeviceInfoRepository Load(UnitFixture unit)
        {
            unit.Write("/proc/hwinfo.xml", HwInfo);
            // Seconds since 1970 UTC: 86400 is one day, so the unit's time reads as 1970-01-02
            // 00:00.
            unit.Write("/proc/time", "86400");
            // Writing the 2.5.31 schema here makes SchemeCrc the CRC32 of exactly these bytes,
            // which ConfigurationRepositoryTests uses as the unit's schema CRC.
            unit.Write("/cfg/settings.xsd", ConfigurationRepositoryTests.Schema);
            var repo = new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT, false);
            var result = unit.Wait(repo.LoadFromDevice);
            // Asserting here makes a failed load stop the calling test at its cause.
            Assert.True(result.Success);
            return repo;
        }

        [Fact]
        public void LoadFromDevice_ReadsIdentityClockAndSchemaCrc()
        {
            var repo = Load(_unit);

            var info = repo.DeviceInfo;
            Assert.Equal("LIP12345", info.SerialNumber);
            Assert.Equal("2.5.31.0.7", info.FwVersion.ToLongVersionString());
            Assert.Equal("en", info.VoiceMenuLanguage);
            Assert.Equal(2, info.ScriptVersion);
            Assert.Equal("00:11:22:33:44:55", info.MacAddress);
            Assert.True(info.IsExtDataUnit);
            Assert.Equal(DataUnits.Ethernet, info.ExtDataUnitType);
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), info.ActualDeviceTime);
            // The CRC is taken from the file as the fixture stores it, the same bytes the
            // repository read.
            using (var schema = File.OpenRead(_unit.Local("/cfg/settings.xsd")))
                Assert.Equal(CRC32.Compute(schema), info.SchemeCrc);
        }

        [Fact]
        public void LoadFromDevice_FailsWhenTheUnitHasNoHwInfo()
        {
            // Without hwinfo the load fails, is not reported as disconnected by the host, and
            // leaves SerialNumber null.
            File.Delete(_unit.Local("/proc/hwinfo.xml"));
            var repo = new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT);

            var result = _unit.Wait(repo.LoadFromDevice);

            Assert.False(result.Success);
            Assert.False(result.DisconnectedByHost);
            Assert.Null(repo.DeviceInfo.SerialNumber);
        }

        [Fact]
        public void LoadFromFile_ReadsAHwInfoFileOffline()
        {
            string file = Path.GetTempFileName();
            // Here the MAC address comes from an ExtLineUnit element, and with no ExtDataUnit
            // element IsExtDataUnit stays false.
            File.WriteAllText(file, "<hwinfo><CentralUnit sn=\"L8-1\" fw_version=\"1.2\" vm_lang=\"cs\" /><ExtLineUnit mac_address=\"aa:bb\" /></hwinfo>");
            var repo = new DeviceInfoRepository(null, CentralUnitType.Standard);

            Assert.True(repo.LoadFromFile(file));

            Assert.Equal("L8-1", repo.DeviceInfo.SerialNumber);
            // A version of other than five parts reads as the null version.
            Assert.True(repo.DeviceInfo.FwVersion.IsNullVersion());
            Assert.Equal("aa:bb", repo.DeviceInfo.MacAddress);
            Assert.False(repo.DeviceInfo.IsExtDataUnit);

            // The serial number is mandatory.
            File.WriteAllText(file, "<hwinfo><CentralUnit fw_version=\"1.2.3.4.5\" vm_lang=\"cs\" /></hwinfo>");
            Assert.False(repo.LoadFromFile(file));
            File.Delete(file);
        }

        [Fact]
        public void LoadFromFile_FailsWithoutTheUnitElement()
        {
            string file = Path.GetTempFileName();
            // Only ExtLineUnit is present, with no CentralUnit element to read the identity from.
            File.WriteAllText(file, "<hwinfo><ExtLineUnit mac_address=\"aa:bb\" /></hwinfo>");

            Assert.False(new DeviceInfoRepository(null, CentralUnitType.Standard).LoadFromFile(file));
            File.Delete(file);
        }

        [Fact]
        public void SaveTimeToDevice_SendsTheClockFileAndLoadTimeReadsIt()
        {
            var repo = Load(_unit);
            string file = Path.GetTempFileName();
            // 172800 seconds is two days, so the reload below reads 1970-01-03 00:00.
            File.WriteAllText(file, "172800");

            var saved = _unit.Wait(done => repo.SaveTimeToDevice(done, file));

            Assert.True(saved.Success);
            Assert.Equal("172800", _unit.Read("/proc/time"));
            // SaveTimeToDevice takes the clock value from the local file and deletes that file
            // once it has been sent.
            Assert.False(File.Exists(file));
            Assert.True(_unit.Wait(repo.LoadTimeFromDevice).Success);
            Assert.Equal(new DateTime(1970, 1, 3, 0, 0, 0, DateTimeKind.Utc), repo.DeviceInfo.ActualDeviceTime);
        }

        [Fact]
        public void RestartDevice_SendsTheRestartCommand()
        {
            var repo = Load(_unit);
            bool restarted = false;
            // The event is raised only once the restart command has gone through.
            repo.SuccessfullyRestarted += () => restarted = true;

            var result = _unit.Wait(repo.RestartDevice);

            Assert.True(result.Success);
            Assert.True(restarted);
            Assert.Equal("restart 1\n", _unit.Read("/proc/shell"));
        }

        [Fact]
        public void RestartDevice_SendsTheRestartCommandBeforeAnyLoad()
        {
            // The fixture is shared across the collection, so /proc/shell is emptied first; the
            // content check then depends on this call alone.
            _unit.Write("/proc/shell", "");
            var repo = new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT);

            Assert.True(_unit.Wait(repo.RestartDevice).Success);

            Assert.Equal("restart 1\n", _unit.Read("/proc/shell"));
        }

        /// <summary>
        /// On completion the job sets the program's login password through LnApp, a WPF
        /// Application that Mono lacks; the test follows it as far as the unit.
        /// </summary>
        [Fact]
        public void SavePasswordToDevice_SendsTheHashOfTheNewPassword()
        {
            var repo = Load(_unit);
            repo.DeviceInfo.NewPassword = "secret";
            // The unit gets the first 30 characters of the hash, never the plain password.
            string expected = Externals.ComputeHash("secret").Substring(0, 30);

            // Started on the fixture's dispatcher with no completion callback, since the test
            // cannot wait on the job's end; it polls for the file instead.
            _unit.Dispatcher.BeginInvoke(this, (Action)(() => repo.SavePasswordToDevice(null)));

            string file = _unit.Local("/proc/setpwd");
            // Polls for up to 20 seconds until the file exists and holds exactly the expected
            // hash.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(file) && File.ReadAllText(file) == expected, 20000));
        }
    }
}
