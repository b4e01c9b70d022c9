/*
 * Checks that HwSetupRepository.LoadFromDevice reports a hardware setup file cut off mid-element
 * as a failure, with HwSetupParseError as its info.
 */
using CentralModelLib.Tests;
using CentralViewModelLib.DeviceInfo;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class HwSetupTests
    {
        private readonly UnitFixture _unit;

        public HwSetupTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void LoadFromDevice_ReportsAnIncompleteSetupFile()
        {
            // The XML stops inside the CentralUnit start tag, so it cannot be parsed.
            _unit.Write("/proc/hwsetup.xml", "<LN2HwSetup version=\"2\"><CentralUnit");
            var repo = new HwSetupRepository(_unit.LnMain);

            var result = _unit.Wait(repo.LoadFromDevice);

            Assert.False(result.Success);
            Assert.Equal(SharedStrings.Resources.HwSetupParseError, result.Info);
        }
    }
}
