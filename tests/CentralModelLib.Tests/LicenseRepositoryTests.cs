/*
 * Tests LicenseRepository on a loaded unit. Reading /proc/license.lic gives the unit's allowed
 * IMSI numbers. A local licence file that fails the signature check is reported NotValid, leaves
 * the serial number null and is never written to the unit.
 */
using System.IO;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class LicenseRepositoryTests
    {
        private readonly UnitFixture _unit;

        public LicenseRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void LoadFromDevice_ReadsTheAllowedImsiNumbers()
        {
            _unit.Write("/proc/license.lic", "product=LiftIP\nid=LIP12345\nallowed_imsi_numbers=230011234567890\n");
            var repo = new LicenseRepository(DeviceInfoRepositoryTests.Load(_unit));

            Assert.True(_unit.Wait(repo.LoadFromDevice).Success);

            Assert.Equal("230011234567890", repo.License.AllowedImsiNumbers);
        }

        [Fact]
        public void ALicenceFileWhoseSignatureIsRefusedIsNeitherValidNorSent()
        {
            var repo = new LicenseRepository(DeviceInfoRepositoryTests.Load(_unit));
            string file = Path.GetTempFileName();
            // The file carries no signature, so the check refuses it.
            File.WriteAllText(file, "product=LiftIP\nid=LIP12345\nfeatures=all\n");
            string serialNumber = null;

            Assert.Equal(CheckLicenseResult.NotValid, repo.CheckLicenceFile(file, ref serialNumber));
            Assert.Null(serialNumber);
            // SaveToDevice returns false without calling its callback; the callback fails the test
            // if it is ever invoked.
            Assert.False(repo.SaveToDevice(file, (sender, e) => Assert.Fail("nothing is sent")));
            Assert.False(File.Exists(_unit.Local("/lic/license.lic")));
            File.Delete(file);
        }
    }
}
