using System.Net;
using System.Net.Sockets;

namespace AppLib.Cfg
{
    /// <summary>
    /// Value of a time-interval item: start and end time of day.
    /// </summary>
    public class DateTimeInterval
    {
        public System.DateTime? StartValue { get; set; }
        public System.DateTime? EndValue { get; set; }

        public DateTimeInterval Clone()
        {
            return new DateTimeInterval { StartValue = StartValue, EndValue = EndValue };
        }
    }

    /// <summary>
    /// One choice of an integer enumeration item: its caption and its value.
    /// </summary>
    public class IntegerTypeEnumItem
    {
        public IntegerTypeEnumItem(string caption, long value)
        {
            Caption = caption;
            Value = value;
        }

        public string Caption { get; private set; }
        public long Value { get; private set; }
    }

    /// <summary>
    /// Limits of a configuration item as the settings schema gives them.
    /// </summary>
    public class ConfigurationItemValidator
    {
        public bool Required { get; set; }
        public long? MinVal { get; set; }
        public long? MaxVal { get; set; }
        public long? MinLength { get; set; }
        public long? MaxLength { get; set; }
        public string RegExpr { get; set; }
        public string RegExprHelpKey { get; set; }

        /// <summary>
        /// True for a dotted IPv4 address of four parts or an IPv6 address.
        /// </summary>
        public static bool ValidateIpAddress(string address)
        {
            IPAddress ip;
            return address != null && IPAddress.TryParse(address, out ip)
                && (ip.AddressFamily == AddressFamily.InterNetworkV6 || address.Split('.').Length == 4);
        }
    }
}
