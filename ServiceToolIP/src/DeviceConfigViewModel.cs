/*
 * Holds the values the dialog edits for one unit's network setup, and runs the caller's action
 * through OkCmd. Each setter raises its change on every assignment, even when the value stays the
 * same.
 */
using System;
using AppLib;

namespace ServiceToolIP
{
    /// <summary>
    /// The network setup dialog of a scanned unit: its new values and the unit's password.
    /// </summary>
    public class DeviceConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Only the password starts as an empty string; the address fields start as null until they
        /// are set.
        /// </summary>
        private string _ipAddr, _netMask, _gw, _password = "";
        private bool _dhcp;

        /// <summary>
        /// The ok action is whatever the caller passes in, run with the command's parameter.
        /// </summary>
        public DeviceConfigViewModel(Action<object> ok)
        {
            OkCmd = new RelayCommand(ok, "DeviceConfigOk");
        }

        public RelayCommand OkCmd { get; private set; }

        public string IpAddr
        {
            get { return _ipAddr; }
            set { _ipAddr = value; OnPropertyChanged("IpAddr"); }
        }

        public string NetMask
        {
            get { return _netMask; }
            set { _netMask = value; OnPropertyChanged("NetMask"); }
        }

        public string Gw
        {
            get { return _gw; }
            set { _gw = value; OnPropertyChanged("Gw"); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged("Password"); }
        }

        public bool Dhcp
        {
            get { return _dhcp; }
            set { _dhcp = value; OnPropertyChanged("Dhcp"); }
        }
    }
}
