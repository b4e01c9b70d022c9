using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AppLib.Connect
{
    /// <summary>
    /// Names of one meaning share one value: a group is the folder that devices are dropped into.
    /// </summary>
    public enum TcpHiearchicalItemType
    {
        Group,
        GROUP = Group,
        Folder = Group,
        Device,
    }

    /// <summary>
    /// A node of the network connection tree: a group holding further nodes, or a device with
    /// its address and login. Password holds the text the connect view model encrypted.
    /// </summary>
    [Serializable]
    public class TcpHiearchicalItem
    {
        public TcpHiearchicalItem()
        {
            Items = new List<TcpHiearchicalItem>();
        }

        public TcpHiearchicalItem(TcpHiearchicalItemType type)
            : this()
        {
            Type = type;
        }

        public TcpHiearchicalItemType Type { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public uint Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsSavePassword { get; set; }
        public bool IsDefault { get; set; }
        public List<TcpHiearchicalItem> Items { get; set; }

        /// <summary>
        /// Rebuilt after loading (ConnectTcp.SetParents); not saved.
        /// </summary>
        [XmlIgnore]
        public TcpHiearchicalItem Parent { get; set; }

        /// <summary>
        /// Names from the root down to this item, joined by backslashes as the tree view finds
        /// items by.
        /// </summary>
        public string Path
        {
            get { return Parent == null ? Name : Parent.Path + "\\" + Name; }
        }

        /// <summary>
        /// A name must be given and be the only one of its kind in the whole tree.
        /// </summary>
        public bool ValidateName()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                return false;
            }
            var tree = ConnectTcpProvider.Instance;
            return tree == null || AllItems(tree.Items).Count(item => item.Name == Name) <= 1;
        }

        /// <summary>
        /// A device needs a host name or an IP address.
        /// </summary>
        public bool ValidateAddress()
        {
            return Type == TcpHiearchicalItemType.Group
                || (!string.IsNullOrWhiteSpace(Address) && Uri.CheckHostName(Address) != UriHostNameType.Unknown);
        }

        public bool ValidateUsername()
        {
            return Type == TcpHiearchicalItemType.Group || !string.IsNullOrWhiteSpace(Username);
        }

        public bool Validate()
        {
            return ValidateName() && ValidateAddress() && ValidateUsername();
        }

        private static IEnumerable<TcpHiearchicalItem> AllItems(IEnumerable<TcpHiearchicalItem> items)
        {
            return items.SelectMany(item => new[] { item }.Concat(AllItems(item.Items)));
        }
    }

    /// <summary>
    /// The connection tree loaded last, which name validation checks against.
    /// </summary>
    public static class ConnectTcpProvider
    {
        public static ConnectTcp Instance { get; set; }
    }
}
