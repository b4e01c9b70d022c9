// HIPLib's scanner protocol (the library's own; nothing else fixes these datagrams).
// Every message is one UDP datagram of UTF-8 text: a first line naming the message, then one
// "key=value" line per value. Flags are 0 or 1.
//   tool -> group:port   SCAN
//   unit -> tool         DEVICE         serial, product, ip, mask, gw, dhcp, config (takes a network configuration)
//   tool -> unit         CONFIG         serial, password, ip, mask, gw, dhcp
//   unit -> tool         CONFIG-RESULT  serial, result (ok, unauthorized or error)
// The tool sends SCAN to the group (a multicast group, sent from every local interface, or any
// one address) and answers come back to the port it sent from. password is the hash the caller
// gives to SendConfig; a unit takes the configuration only when it matches its own. No
// CONFIG-RESULT within the timeout ends the configuration as Unavailable.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HIPLib.Scanner
{
    public enum ConfigResult
    {
        Ok,
        Unavailable,
        Unauthorized,
        Error,
    }

    public class DoneEventArgs : EventArgs
    {
        public DoneEventArgs(object result)
        {
            Result = result;
        }

        /// <summary>
        /// For DoneConfig a ConfigResult.
        /// </summary>
        public object Result { get; private set; }
    }

    /// <summary>
    /// Finds the units on the network and sends one of them its network configuration. Answers
    /// are taken on a thread of the scanner's own, so Devices, ItemChanged and DoneConfig are
    /// raised off the caller's thread.
    /// </summary>
    public class UdpScanner : IDisposable
    {
        private readonly NetworkService _networkService;
        private readonly bool _multicastLoopback;
        private readonly object _lock = new object();
        private UdpClient _client;
        private IPEndPoint _group;
        private int _repeat;
        private int _repeatInterval;
        private Device _configDevice;
        private Timer _configTimer;

        public UdpScanner(NetworkService networkService, bool multicastLoopback)
        {
            _networkService = networkService;
            _multicastLoopback = multicastLoopback;
            Devices = new ObservableCollection<Device>();
        }

        /// <summary>
        /// The units found since the last Run, one per serial number.
        /// </summary>
        public ObservableCollection<Device> Devices { get; private set; }

        /// <summary>
        /// A unit already in Devices answered with other values; its entry is replaced by this one.
        /// </summary>
        public event Action<Device> ItemChanged;

        public event EventHandler<DoneEventArgs> DoneConfig;

        /// <summary>
        /// Sets where a scan goes (group:port) and how often it is sent per Run (repeat times,
        /// repeatInterval ms apart, as a datagram may be lost), and starts taking answers.
        /// </summary>
        public void Init(int port, string group, int repeat, int repeatInterval)
        {
            _group = new IPEndPoint(IPAddress.Parse(group), port);
            _repeat = repeat;
            _repeatInterval = repeatInterval;
            _client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            _client.MulticastLoopback = _multicastLoopback;
            new Thread(Receive) { IsBackground = true, Name = "UdpScanner" }.Start();
        }

        /// <summary>
        /// Clears Devices and sends the scan; the units' answers fill Devices.
        /// </summary>
        public void Run()
        {
            lock (_lock)
            {
                Devices.Clear();
            }
            byte[] scan = Format("SCAN", new Dictionary<string, string>());
            ThreadPool.QueueUserWorkItem(state =>
            {
                for (int i = 0; i < _repeat; i++)
                {
                    if (i > 0)
                    {
                        Thread.Sleep(_repeatInterval);
                    }
                    SendScan(scan);
                }
            });
        }

        private void SendScan(byte[] scan)
        {
            try
            {
                if (!IsMulticast(_group.Address))
                {
                    _client.Send(scan, scan.Length, _group);
                    return;
                }
                foreach (IPAddress local in _networkService.GetLocalAddresses())
                {
                    _client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, local.GetAddressBytes());
                    _client.Send(scan, scan.Length, _group);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Sends device's values (as the caller has set them) with the password hash; DoneConfig
        /// tells the unit's answer, or Unavailable when none came within timeout ms. A configuration
        /// still pending ends first, as Unavailable.
        /// </summary>
        public void SendConfig(Device device, string passwordHash, int timeout)
        {
            EndConfig(_configDevice, ConfigResult.Unavailable);
            lock (_lock)
            {
                _configDevice = device;
                _configTimer = new Timer(state => EndConfig(device, ConfigResult.Unavailable), null, timeout, Timeout.Infinite);
            }
            byte[] config = Format("CONFIG", new Dictionary<string, string>
            {
                { "serial", device.SerialNumber },
                { "password", passwordHash },
                { "ip", device.IpAddress },
                { "mask", device.NetMask },
                { "gw", device.Gateway },
                { "dhcp", device.Dhcp ? "1" : "0" },
            });
            try
            {
                _client.Send(config, config.Length, device.EndPoint);
            }
            catch (SocketException)
            {
                EndConfig(device, ConfigResult.Unavailable);
            }
        }

        private void EndConfig(Device device, ConfigResult result)
        {
            lock (_lock)
            {
                if (device == null || _configDevice != device)
                {
                    return;
                }
                _configDevice = null;
                _configTimer.Dispose();
            }
            if (DoneConfig != null)
            {
                DoneConfig(this, new DoneEventArgs(result));
            }
        }

        private void Receive()
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = _client.Receive(ref from);
                }
                catch (SocketException)
                {
                    // Windows reports an earlier datagram's unreachable port here.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                string name;
                Dictionary<string, string> values = Parse(data, out name);
                if (name == "DEVICE")
                {
                    DeviceAnswered(new Device
                    {
                        SerialNumber = Value(values, "serial"),
                        ProductId = Value(values, "product"),
                        IpAddress = Value(values, "ip"),
                        NetMask = Value(values, "mask"),
                        Gateway = Value(values, "gw"),
                        Dhcp = Value(values, "dhcp") == "1",
                        IsCanConfig = Value(values, "config") == "1",
                        EndPoint = from,
                    });
                }
                else if (name == "CONFIG-RESULT")
                {
                    Device device = _configDevice;
                    if (device != null && device.SerialNumber == Value(values, "serial"))
                    {
                        string result = Value(values, "result");
                        EndConfig(device, result == "ok" ? ConfigResult.Ok : result == "unauthorized" ? ConfigResult.Unauthorized : ConfigResult.Error);
                    }
                }
            }
        }

        private void DeviceAnswered(Device device)
        {
            lock (_lock)
            {
                Device known = Devices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber);
                if (known == null)
                {
                    Devices.Add(device);
                    return;
                }
                if (known.ProductId == device.ProductId && known.IpAddress == device.IpAddress && known.NetMask == device.NetMask
                    && known.Gateway == device.Gateway && known.Dhcp == device.Dhcp && known.IsCanConfig == device.IsCanConfig
                    && known.EndPoint.Equals(device.EndPoint))
                {
                    return;
                }
                Devices[Devices.IndexOf(known)] = device;
            }
            if (ItemChanged != null)
            {
                ItemChanged(device);
            }
        }

        public void Dispose()
        {
            if (_client != null)
            {
                _client.Close();
            }
        }

        private static bool IsMulticast(IPAddress address)
        {
            return address.AddressFamily == AddressFamily.InterNetwork && (address.GetAddressBytes()[0] & 0xF0) == 0xE0;
        }

        private static string Value(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        private static byte[] Format(string name, Dictionary<string, string> values)
        {
            var text = new StringBuilder(name).Append('\n');
            foreach (var value in values)
            {
                text.Append(value.Key).Append('=').Append(value.Value).Append('\n');
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        private static Dictionary<string, string> Parse(byte[] data, out string name)
        {
            string[] lines = Encoding.UTF8.GetString(data).Split('\n');
            name = lines[0].Trim();
            var values = new Dictionary<string, string>();
            foreach (string line in lines.Skip(1))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    values[line.Substring(0, equals)] = line.Substring(equals + 1).Trim();
                }
            }
            return values;
        }
    }
}
