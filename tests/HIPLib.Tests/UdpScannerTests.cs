using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using HIPLib.Scanner;
using Xunit;

namespace HIPLib.Tests
{
    /// <summary>
    /// The scanner as ServiceToolIP's connect view drives it, against the IP unit stand-in on this
    /// machine's loopback address.
    /// </summary>
    public class UdpScannerTests : IDisposable
    {
        private readonly IpUnit _unit = new IpUnit(IPAddress.Loopback, 0, "0042", "secret", "10.1.2.3", "255.255.255.0", "10.1.2.1", false);
        private readonly UdpScanner _scanner = new UdpScanner(new NetworkService(), false);

        public UdpScannerTests()
        {
            _scanner.Init(_unit.Port, IPAddress.Loopback.ToString(), 2, 50);
        }

        public void Dispose()
        {
            _scanner.Dispose();
            _unit.Dispose();
        }

        /// <summary>
        /// The hash ConnectViewModel's ConfigCmd sends.
        /// </summary>
        private static string Hash(string password)
        {
            using (var sha = new SHA256Managed())
            {
                // SHA-256 gives 32 bytes, but only the first 15 are Base64-encoded, which gives a
                // 20-character string.
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)), 0, 15);
            }
        }

        private Device Scan()
        {
            _scanner.Run();
            // The loop polls up to 100 times, 20 ms apart, so about two seconds before giving up.
            for (int i = 0; i < 100; i++)
            {
                if (_scanner.Devices.Count > 0)
                {
                    // Single also fails the test if more than one device has answered.
                    return _scanner.Devices.Single();
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("no unit answered");
        }

        private ConfigResult Configure(Device device, string hash, int timeout)
        {
            object result = null;
            var done = new ManualResetEvent(false);
            // The handler is added on every call and never removed, so within one test each later
            // DoneConfig also reaches the earlier handlers.
            _scanner.DoneConfig += (s, e) => { result = e.Result; done.Set(); };
            _scanner.SendConfig(device, hash, timeout);
            Assert.True(done.WaitOne(5000));
            return (ConfigResult)result;
        }

        [Fact]
        public void FindsTheUnitAndConfiguresItsNetwork()
        {
            Device device = Scan();
            Assert.Equal(new object[] { "0042", "liftip", "10.1.2.3", "255.255.255.0", "10.1.2.1", false, true },
                new object[] { device.SerialNumber, device.ProductId, device.IpAddress, device.NetMask, device.Gateway, device.Dhcp, device.IsCanConfig });

            device.IpAddress = "10.1.2.50";
            device.Gateway = "10.1.2.254";
            Assert.Equal(ConfigResult.Ok, Configure(device, Hash("secret"), 5000));

            // A fresh scan shows the values the unit now holds, not the edited Device object.
            Device again = Scan();
            Assert.Equal(new[] { "10.1.2.50", "255.255.255.0", "10.1.2.254" }, new[] { again.IpAddress, again.NetMask, again.Gateway });
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheUnitKeepsItsValues()
        {
            Device device = Scan();
            device.IpAddress = "10.1.2.50";
            Assert.Equal(ConfigResult.Unauthorized, Configure(device, Hash("guess"), 5000));
            // The unit still reports its first address.
            Assert.Equal("10.1.2.3", Scan().IpAddress);
        }

        [Fact]
        public void UnitThatDoesNotAnswerIsUnavailable()
        {
            Device device = Scan();
            _unit.Dispose();
            // With the unit closed nothing answers, and the 300 ms timeout keeps this well inside
            // Configure's 5-second wait.
            Assert.Equal(ConfigResult.Unavailable, Configure(device, Hash("secret"), 300));
        }

        [Fact]
        public void SecondConfigurationEndsThePendingOne()
        {
            Device device = Scan();
            _unit.Dispose();
            int done = 0;
            _scanner.DoneConfig += (s, e) => Interlocked.Increment(ref done);
            _scanner.SendConfig(device, Hash("secret"), 5000);
            // The second send ends the first, whose own 5-second timeout could not run out within
            // the one-second sleep, so both DoneConfig events must arrive by then.
            _scanner.SendConfig(device, Hash("secret"), 300);
            Thread.Sleep(1000);
            Assert.Equal(2, done);
        }
    }
}
