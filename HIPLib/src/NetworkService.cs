using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace HIPLib.Scanner
{
    /// <summary>
    /// The machine's network side of a scan: the IPv4 addresses of its interfaces that are up and
    /// take multicast, from each of which a multicast scan is sent.
    /// </summary>
    public class NetworkService
    {
        public IList<IPAddress> GetLocalAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.SupportsMulticast)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .ToList();
        }
    }
}
