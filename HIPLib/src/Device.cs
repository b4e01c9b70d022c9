using System.Net;

namespace HIPLib.Scanner
{
    /// <summary>
    /// A unit that answered the scan: its identity, its network values, whether it takes a network
    /// configuration, and the address it answered from, where SendConfig sends to.
    /// </summary>
    public class Device
    {
        public string SerialNumber { get; set; }
        public string ProductId { get; set; }
        public bool IsCanConfig { get; set; }
        public string IpAddress { get; set; }
        public string NetMask { get; set; }
        public string Gateway { get; set; }
        public bool Dhcp { get; set; }
        public IPEndPoint EndPoint { get; set; }
    }
}
