/*
 * Holds the connection form's data: user name, password, server address, ports and two option
 * flags. ConnectRepository serializes it to disk. Only Password raises PropertyChanged; the other
 * properties change without notification. IDataErrorInfo validation reports an error for an empty
 * UserName or Address and nothing for any other field.
 */
using SharedStrings;

using System;
using System.ComponentModel;

namespace Communicator.Model {
    [Serializable]
    public class ConnectModel : INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo {

        public String UserName { get; set; }
        private String password;
        public String Password { 
            get { return password; } 
            set { 
                password = value;
                OnPropertyChanged("Password");
            } 
        }
        public String Address { get; set; }
        public int Port { get; set; }

        public int SipPort { get; set; }
        
        public bool IsSavePassword { get; set; }
        public bool IsAdvancedSettingsChecked { get; set; }

        private void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Port starts at 7008, SipPort at 0, and advanced settings start checked. Values read from
        /// the file replace these defaults.
        /// </summary>
        public ConnectModel() {
            Port = 7008;
            SipPort = 0;            
            IsAdvancedSettingsChecked = true;
        }

        /// <summary>
        /// The event's backing field is excluded from serialization, so its subscribers are never
        /// written out with the model.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// No object-level error is ever reported, so validation happens per property only.
        /// </summary>
        public String Error {
            get {
                return null;
            }
        }

        /// <summary>
        /// WPF data binding calls this for each validated property, and a null result means the
        /// value is valid. Only UserName and Address are checked, and each must be non-empty.
        /// </summary>
        public String this[string columnName] {
            get {
                if (columnName == "UserName") {
                    if (!String.IsNullOrEmpty(UserName))
                        return null;
                    else
                        return global::SharedStrings.Resources.ConnectViewInvalidName;
                }
                else if (columnName == "Address") {
                    if (!String.IsNullOrEmpty(Address))
                        return null;
                    else
                        return global::SharedStrings.Resources.ConnectViewInvalidName;
                }
                return null;
            }
        }
    }        
}
