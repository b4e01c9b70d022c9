// Stand-in for an IP unit on the network as HIPLib's UdpScanner finds and configures it (the
// device itself is not rebuilt). It speaks the scanner's format (see the top of
// HIPLib/src/UdpScanner.cs): it answers SCAN with its identity and network values, and takes a
// CONFIG for its serial number only with its password's hash (Base64 of the first 15 bytes of
// the SHA-256 of the UTF-8 password, as ServiceToolIP sends it); the values it takes are the ones
// it then reports, the machine's own network is left as it is.
// Settings: IPUNIT_ADDRESS (address to listen on, default 127.0.0.1; a multicast group is joined
// on the default interface), IPUNIT_PORT (default 8002), IPUNIT_SERIAL, IPUNIT_PASSWORD,
// IPUNIT_IP, IPUNIT_MASK, IPUNIT_GW, IPUNIT_DHCP (0 or 1).
// Usage: mono IpUnit.exe   (answers until Enter is pressed)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class IpUnit : IDisposable
{
    private readonly UdpClient _socket;
    private readonly string _serial;
    private readonly string _passwordHash;
    private string _ip, _mask, _gw, _dhcp;

    public IpUnit(IPAddress address, int port, string serial, string password, string ip, string mask, string gw, bool dhcp)
    {
        bool multicast = (address.GetAddressBytes()[0] & 0xF0) == 0xE0;
        _socket = new UdpClient(new IPEndPoint(multicast ? IPAddress.Any : address, port));
        if (multicast)
        {
            _socket.JoinMulticastGroup(address);
        }
        _serial = serial;
        using (var sha = SHA256.Create())
        {
            _passwordHash = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)), 0, 15);
        }
        _ip = ip;
        _mask = mask;
        _gw = gw;
        _dhcp = dhcp ? "1" : "0";
        new Thread(Answer) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The port it listens on (the one given, or the one the system chose for 0).
    /// </summary>
    public int Port
    {
        get { return ((IPEndPoint)_socket.Client.LocalEndPoint).Port; }
    }

    private void Answer()
    {
        while (true)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            string[] lines;
            try
            {
                lines = Encoding.UTF8.GetString(_socket.Receive(ref from)).Split('\n');
            }
            catch (SocketException)
            {
                continue;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            var values = lines.Skip(1).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
            string answer;
            if (lines[0] == "SCAN")
            {
                answer = string.Format("DEVICE\nserial={0}\nproduct=liftip\nip={1}\nmask={2}\ngw={3}\ndhcp={4}\nconfig=1\n", _serial, _ip, _mask, _gw, _dhcp);
            }
            else if (lines[0] == "CONFIG" && Get(values, "serial") == _serial)
            {
                answer = "CONFIG-RESULT\nserial=" + _serial + "\nresult=" + Configure(values) + "\n";
            }
            else
            {
                continue;
            }
            byte[] data = Encoding.UTF8.GetBytes(answer);
            _socket.Send(data, data.Length, from);
        }
    }

    private string Configure(Dictionary<string, string> values)
    {
        if (Get(values, "password") != _passwordHash)
        {
            return "unauthorized";
        }
        bool dhcp = Get(values, "dhcp") == "1";
        IPAddress parsed;
        if (!dhcp && !(IPAddress.TryParse(Get(values, "ip"), out parsed) && IPAddress.TryParse(Get(values, "mask"), out parsed)))
        {
            return "error";
        }
        _dhcp = dhcp ? "1" : "0";
        if (!dhcp)
        {
            _ip = Get(values, "ip");
            _mask = Get(values, "mask");
            _gw = Get(values, "gw");
        }
        return "ok";
    }

    private static string Get(Dictionary<string, string> values, string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : "";
    }

    public void Dispose()
    {
        _socket.Close();
    }

    private static string Setting(string name, string fallback)
    {
        return Environment.GetEnvironmentVariable(name) ?? fallback;
    }

    static void Main()
    {
        using (var unit = new IpUnit(IPAddress.Parse(Setting("IPUNIT_ADDRESS", "127.0.0.1")), int.Parse(Setting("IPUNIT_PORT", "8002")),
            Setting("IPUNIT_SERIAL", "00000001"), Setting("IPUNIT_PASSWORD", "1234"), Setting("IPUNIT_IP", "127.0.0.1"),
            Setting("IPUNIT_MASK", "255.0.0.0"), Setting("IPUNIT_GW", ""), Setting("IPUNIT_DHCP", "0") == "1"))
        {
            Console.WriteLine("IP unit {0} answers on port {1}; Enter ends it.", Setting("IPUNIT_SERIAL", "00000001"), unit.Port);
            Console.ReadLine();
        }
    }
}
