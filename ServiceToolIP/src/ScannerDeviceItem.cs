using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using CentralViewModelLib;
using HIPLib.Scanner;

namespace ServiceToolIP
{
    /// <summary>
    /// A unit found by the network scan as the connect view lists it. Its network values are the
    /// scanned device's own, so what the configuration dialog writes here is what SendConfig sends.
    /// </summary>
    public class ScannerDeviceItem : INotifyPropertyChanged
    {
        private readonly ConnectViewModel _connectViewModel;
        private Device _deviceValue;
        private bool _canConfig;

        public ScannerDeviceItem(ConnectViewModel connectViewModel, Device device)
        {
            _connectViewModel = connectViewModel;
            _deviceValue = device;
        }

        /// <summary>
        /// The unit's latest answer; a new one refreshes every value shown.
        /// </summary>
        public Device _device
        {
            get { return _deviceValue; }
            set { _deviceValue = value; OnPropertyChanged(null); }
        }

        public bool CanConfig
        {
            get { return _canConfig; }
            set { _canConfig = value; OnPropertyChanged("CanConfig"); }
        }

        public string SerialNumber
        {
            get { return _deviceValue.SerialNumber; }
        }

        public string IpAddress
        {
            get { return _deviceValue.IpAddress; }
            set { _deviceValue.IpAddress = value; OnPropertyChanged("IpAddress"); }
        }

        public string NetMask
        {
            get { return _deviceValue.NetMask; }
            set { _deviceValue.NetMask = value; OnPropertyChanged("NetMask"); }
        }

        public string Gw
        {
            get { return _deviceValue.Gateway; }
            set { _deviceValue.Gateway = value; OnPropertyChanged("Gw"); }
        }

        public bool Dhcp
        {
            get { return _deviceValue.Dhcp; }
            set { _deviceValue.Dhcp = value; OnPropertyChanged("Dhcp"); }
        }

        /// <summary>
        /// A saved device of the connection tree already has this address.
        /// </summary>
        public bool HasConnection
        {
            get { return Devices(_connectViewModel.TcpTreeItems).Any(d => d.Address == IpAddress); }
        }

        private static IEnumerable<TcpTreeDeviceItemViewModel> Devices(IEnumerable<TcpTreeItemViewModel> items)
        {
            return items.OfType<TcpTreeDeviceItemViewModel>().Concat(items.SelectMany(i => Devices(i.Items)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Orders scanned units by IPv4 address, number by number (10.0.0.9 before 10.0.0.10);
    /// addresses that do not parse come last, by their text.
    /// </summary>
    public class IpAddressSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            string a = ((ScannerDeviceItem)x).IpAddress, b = ((ScannerDeviceItem)y).IpAddress;
            IPAddress ipA, ipB;
            bool okA = IPAddress.TryParse(a, out ipA), okB = IPAddress.TryParse(b, out ipB);
            if (okA && okB)
            {
                byte[] bytesA = ipA.GetAddressBytes(), bytesB = ipB.GetAddressBytes();
                for (int i = 0; i < Math.Min(bytesA.Length, bytesB.Length); i++)
                {
                    if (bytesA[i] != bytesB[i])
                    {
                        return bytesA[i].CompareTo(bytesB[i]);
                    }
                }
                return bytesA.Length.CompareTo(bytesB.Length);
            }
            return okA != okB ? (okA ? -1 : 1) : string.CompareOrdinal(a, b);
        }
    }
}
