/*
 * Builds a camera settings page from thirteen configuration options and checks the IP address
 * validation, the zero-address command, the static-address toggle and Back restoring the stored
 * values. Each test makes a fresh configuration through Cfg.New and wraps every option in a
 * ConfigurationItemViewModel. The list then goes to a CameraModule, which the detail view model is
 * built on. Errors are read through the indexer by property name, with null meaning the value is
 * accepted.
 */
using System.Linq;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralModelLib.Tests;
using SharedStrings;
using Xunit;

namespace CentralViewModelLib.Tests
{
    /// <summary>
    /// A camera's settings page over its thirteen options, the last its IP address (the image and
    /// the camera list need GDI+ and WPF).
    /// </summary>
    [Collection("Unit")]
    public class CameraTests
    {
        private readonly UnitFixture _unit;

        public CameraTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void Address_IsCheckedAndTheSettingsComeBackOnBack()
        {
            // Eight codes _1300 to _1307, then five _1400 to _1404. The first twelve become int32
            // options set to 1, and the last, _1404, is the IPv4 address.
            string[] codes = Enumerable.Range(0, 8).Select(i => "_130" + i).Concat(Enumerable.Range(0, 5).Select(i => "_140" + i)).ToArray();
            var repo = Cfg.New(_unit, string.Concat(codes.Take(12).Select(c => Cfg.Option(c, "typedef_int32", "1"))) + Cfg.Option(codes[12], "typedef_ipv4", "192.168.1.20"));
            var config = codes.Select(c => new ConfigurationItemViewModel(repo.Configuration.Options.Single(o => o.Code == c), CentralUnitType.EasyDriveNT)).ToList();
            var camera = new CameraDetailViewModel(new CameraModule(config, _unit.LnMain, new RealTimeDataRepository()));

            Assert.True(camera.IsIpOk2);
            Assert.Null(camera["IpAddr"]);
            // Three octets fail the IPv4 format check, so IsIpOk2 drops and the indexer returns
            // WrongFormat.
            camera.IpAddr = "192.168.1";
            Assert.False(camera.IsIpOk2);
            Assert.Equal(Resources.WrongFormat, camera["IpAddr"]);

            // A zero address chosen as such must be replaced by a real one.
            camera.SetZeroIp.Execute(true);
            Assert.Equal("0.0.0.0", camera.IpAddr);
            Assert.Equal(Resources.WrongFormat, camera["IpAddr"]);
            // A real address clears the error.
            camera.IpAddr = "10.0.0.9";
            Assert.Null(camera["IpAddr"]);

            config[3].ValueNr = 5;
            camera.Back();
            Assert.Equal("192.168.1.20", camera.IpAddr);
            Assert.Equal(1L, config[3].ValueNr);
        }

        [Fact]
        public void StaticAddress_CanBeChosenAfterTheZeroAddress()
        {
            string[] codes = Enumerable.Range(0, 8).Select(i => "_130" + i).Concat(Enumerable.Range(0, 5).Select(i => "_140" + i)).ToArray();
            var repo = Cfg.New(_unit, string.Concat(codes.Take(12).Select(c => Cfg.Option(c, "typedef_int32", "1"))) + Cfg.Option(codes[12], "typedef_ipv4", "0.0.0.0"));
            var config = codes.Select(c => new ConfigurationItemViewModel(repo.Configuration.Options.Single(o => o.Code == c), CentralUnitType.EasyDriveNT)).ToList();
            var camera = new CameraDetailViewModel(new CameraModule(config, _unit.LnMain, new RealTimeDataRepository()));
            string changed = null;
            // Only the IsStaticIpChecked notification is kept; other property names leave the
            // variable as it was.
            camera.PropertyChanged += (s, e) => changed = e.PropertyName == "IsStaticIpChecked" ? e.PropertyName : changed;

            Assert.False(camera.IsStaticIpChecked);
            camera.IsStaticIpChecked = true;
            Assert.True(camera.IsStaticIpChecked);
            Assert.Equal("IsStaticIpChecked", changed);
            // Unticking static addressing again leaves the zero address in IpAddr.
            camera.IsStaticIpChecked = false;
            Assert.Equal("0.0.0.0", camera.IpAddr);
        }
    }
}
