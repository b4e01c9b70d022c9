/*
 * Runs a firmware upgrade through UpgradeFwViewModel on the fixture unit. The package is copied to
 * REMOTE_PACKAGE, and the unit's answer becomes the result text and its suggestion. A second
 * upgrade from the deleted file ends with FWNotFound.
 */
using System.IO;
using AppLib.Cfg;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using SharedStrings;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class UpgradeFwTests
    {
        private readonly UnitFixture _unit;

        public UpgradeFwTests(UnitFixture unit)
        {
            _unit = unit;
        }

        /// <summary>
        /// The form the ServiceToolIP creates. The stand-in refuses every package, as its licence
        /// check refuses every signed file, so an upgrade here ends as a corrupted package.
        /// </summary>
        [Fact]
        public void Upgrade_SendsThePackageAndReportsTheUnitsAnswer()
        {
            var vm = new UpgradeFwViewModel(new CfgDb(Path.Combine(_unit.Remote, "pc-fw")), new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT));
            bool upgraded = false;
            vm.SuccessfullyUpgraded += () => upgraded = true;
            string package = Path.GetTempFileName();
            File.WriteAllText(package, "firmware");

            vm.FileName = package;
            Assert.True(vm.UpgradeCmd.CanExecute(null));
            // Wait ends when IsUpgrading turns false, when Result holds the unit's answer. The
            // handler is added before Execute so that change cannot be missed.
            string result = _unit.Wait<string>(done =>
            {
                vm.PropertyChanged += (s, e) => { if (e.PropertyName == "IsUpgrading" && !vm.IsUpgrading) done(vm.Result); };
                vm.UpgradeCmd.Execute(null);
            });

            Assert.Equal(Resources.FWCorrupted, result);
            Assert.Equal(Resources.FWCorruptedSugg, vm.ResultSugg);
            // The package reached the unit even though the upgrade was refused.
            Assert.Equal("firmware", _unit.Read(UpgradeFwViewModel.REMOTE_PACKAGE));
            Assert.False(upgraded);
            File.Delete(package);

            // The package file was deleted above; Upgrade answers FWNotFound and IsUpgrading stays
            // false.
            vm.Upgrade(package);
            Assert.Equal(Resources.FWNotFound, vm.Result);
            Assert.False(vm.IsUpgrading);
        }
    }
}
