/*
 * Feeds a written monitor file through RealTimeDataRepository.LoadFromDevice on the shared unit
 * fixture. It then checks where each KEY=value line lands in the repository's data: numbers,
 * flags, plain strings, the module type and the change notifications.
 */
using System.Collections.Generic;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class RealTimeDataRepositoryTests
    {
        private readonly UnitFixture _unit;

        public RealTimeDataRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void LoadFromDevice_ParsesTheMonitorFile()
        {
            // The lines cover the cases the parser meets. There is a value with its own '=' that
            // is kept whole after the first one, a line with no '=' that is passed over while
            // later keys are still read, and an unparsable free space just before the battery
            // voltage.
            _unit.Write("/proc/monitor",
                "CORE_STATE=3\nEXT_LINE_TYPE=1\nGSM_OPERATOR_NAME=Op=One\nGSM_SIGNAL=21\nGSM_SIM_LOCK=1\n" +
                "GSM_ACCESS_TECHNOLOGY=x\nVOIP_NET_IPADDR=10.0.0.5\nSYS_ERROR_FLAGS=68\nno value line\n" +
                "IO_MODULE2_STATE=1\nIO_MODULE2_INPUTS=5\nIO_MODULE2_OUTPUTS=9\nCAMERA1_STATE=1\n" +
                "FS_FREE_SPACE=oops\nPWR_BATT_VOLTAGE=12\n");
            var repo = new RealTimeDataRepository("LIP12345") { Dispatcher = _unit.Dispatcher };
            var changed = new List<string>();
            repo.Data.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Wait runs the load on the fixture's dispatcher thread and blocks until the
            // completion handler hands over its result.
            var result = _unit.Wait(done => repo.LoadFromDevice(done, "LIP12345"));
            repo.Reset();

            Assert.True(result.Success);
            Assert.True(repo.IsInitialized);
            var data = repo.Data;
            Assert.Equal(3, data.CoreState);
            // EXT_LINE_TYPE=1 is what makes the module type EasyDrive.
            Assert.Equal(ModuleType.EasyDrive, repo.ModuleType);
            Assert.Equal("Op=One", data.GsmOperator);
            Assert.Equal(21, data.GsmSignal);
            Assert.True(data.GsmSimLock);
            // The technology text x yields 0.
            Assert.Equal(0, data.GsmTechnology);
            Assert.Equal("10.0.0.5", data.IpAddress);
            // SYS_ERROR_FLAGS is kept as text, not converted to a number.
            Assert.Equal("68", data.SysErrorFlags);
            Assert.True(data.IOModule2State);
            Assert.Equal(5, data.IOModule2In);
            Assert.Equal(9, data.IOModule2Out);
            Assert.True(data.Camera1State);
            // Setting a value raises PropertyChanged on Data with the property's own name.
            Assert.Contains("IOModule2In", changed);
            // A value that does not parse ends the parse: what follows it is not read.
            Assert.Equal(0, data.PwrBattVoltage);
        }
    }
}
