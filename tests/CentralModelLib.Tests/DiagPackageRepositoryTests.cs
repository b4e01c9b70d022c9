/*
 * Checks that DiagPackageRepository.ReadFromDevice zips those listed unit files that exist, skips
 * a missing one, and adds the unit's log. Each entry is named by its unit path and holds the
 * unit's content unchanged.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class DiagPackageRepositoryTests
    {
        private readonly UnitFixture _unit;

        public DiagPackageRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void ReadFromDevice_PacksTheUnitsFilesThatExistAndItsLog()
        {
            _unit.Write("/proc/hwinfo.xml", DeviceInfoRepositoryTests.HwInfo);
            _unit.Write("/proc/monitor", "CORE_STATE=1\n");
            _unit.Write("/log/ln_log.log", LnLogsRepositoryTests.Log);
            string zip = Path.GetTempFileName();
            // /proc/missing is never written, so it is absent from the archive; the log is not
            // listed here yet comes last in it.
            var fileDefs = new[]
            {
                new DiagPackageRepository.FileDef("/proc/hwinfo.xml", ""),
                new DiagPackageRepository.FileDef("/proc/missing", ""),
                new DiagPackageRepository.FileDef("/proc/monitor", ""),
            };

            // Wait<bool> returns the value the job passes to done, which here tells whether the
            // package was made.
            bool result = _unit.Wait<bool>(done => new DiagPackageRepository().ReadFromDevice(fileDefs, zip, done));

            using (var archive = ZipFile.OpenRead(zip))
            {
                var names = archive.Entries.Select(e => e.FullName).ToArray();
                Assert.True(result);
                Assert.Equal(new[] { "/proc/hwinfo.xml", "/proc/monitor", "/log/ln_log.log" }, names);
                using (var reader = new StreamReader(archive.Entries[0].Open()))
                    Assert.Equal(DeviceInfoRepositoryTests.HwInfo, reader.ReadToEnd());
                using (var reader = new StreamReader(archive.Entries[2].Open()))
                    Assert.Equal(LnLogsRepositoryTests.Log, reader.ReadToEnd());
            }
            File.Delete(zip);
        }
    }
}
