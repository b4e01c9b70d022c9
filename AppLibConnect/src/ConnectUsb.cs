using System;
using System.Security.Cryptography;
using System.Text;

namespace AppLib.Connect
{
    /// <summary>
    /// The saved USB login. The password is kept encrypted for the current Windows user.
    /// </summary>
    [Serializable]
    public class ConnectSecureUsb
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsSavePassword { get; set; }
    }

    /// <summary>
    /// The USB login as the connect view uses it: Password takes plain text and keeps it
    /// encrypted, GetPassword gives it back in plain text.
    /// </summary>
    public class ConnectUsb
    {
        private static readonly byte[] _entropy = new byte[15];
        private ConnectSecureUsb _usb;

        public ConnectUsb(ConnectSecureUsb usb)
        {
            _usb = usb;
        }

        internal void SetUsb(ConnectSecureUsb usb)
        {
            _usb = usb;
        }

        public string Username
        {
            get { return _usb.Username; }
            set { _usb.Username = value; }
        }

        public bool IsSavePassword
        {
            get { return _usb.IsSavePassword; }
            set { _usb.IsSavePassword = value; }
        }

        /// <summary>
        /// Reads the encrypted form; an empty password is kept as empty text.
        /// </summary>
        public string Password
        {
            get { return _usb.Password; }
            set
            {
                _usb.Password = string.IsNullOrEmpty(value) ? "" : Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(value), _entropy, DataProtectionScope.CurrentUser));
            }
        }

        /// <summary>
        /// Empty when nothing is stored or the text cannot be decrypted (e.g. saved by another user).
        /// </summary>
        public string GetPassword()
        {
            try
            {
                return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(_usb.Password), _entropy, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
