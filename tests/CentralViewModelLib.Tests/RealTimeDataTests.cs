/*
 * Loads a two-line monitor file through a RealTimeDataRepository and checks that
 * RealTimeDataViewModel shows its data. It also checks that the view model raises ModuleType when
 * EXT_LINE_TYPE=1 makes the module EasyDrive.
 */
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using CentralViewModelLib.RealTime;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class RealTimeDataTests
    {
        private readonly UnitFixture _unit;

        public RealTimeDataTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void LiveData_ShowsTheUnitsMonitorFile()
        {
            _unit.Write("/proc/monitor", "GSM_OPERATOR_NAME=Op\nEXT_LINE_TYPE=1\n");
            var repo = new RealTimeDataRepository() { Dispatcher = _unit.Dispatcher };
            var vm = new RealTimeDataViewModel(repo, new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT));
            bool moduleChanged = false;
            // The |= keeps the flag set even if other properties are raised after ModuleType.
            vm.PropertyChanged += (s, e) => moduleChanged |= e.PropertyName == "ModuleType";

            Assert.True(_unit.Wait(repo.LoadFromDevice).Success);

            Assert.Equal("Op", vm.Data.GsmOperator);
            Assert.Equal(ModuleType.EasyDrive, vm.ModuleType);
            Assert.True(moduleChanged);
            repo.Reset();
        }
    }
}
