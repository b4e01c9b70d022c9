/*
 * Edits one camera's settings, with the IP address held in configuration item 12 of the wrapped
 * CameraModule. The constructor snapshots every item's value so that Back can restore them, and it
 * subscribes to the module's ValueChanged so any item change re-raises IsIpOk2. The SetZeroIp
 * command stores its bool argument in wasSetToZero and writes 0.0.0.0. Validation through
 * IDataErrorInfo and IsIpOk2 uses the same dotted-quad pattern, but once wasSetToZero is set it
 * also rejects 0.0.0.0.
 */
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using AppLib;
using CentralModelLib;
using System;
using System.Collections.Generic;

namespace CentralViewModelLib
{
    public class CameraDetailViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Address that IsStaticIpChecked treats as "no static IP".
        /// </summary>
        private const string ZERO_IP = "0.0.0.0";
        private const int CAMERA_IP_ADDR_IDX = 12;
        /// <summary>
        /// Item index to value, captured once in the constructor, so Back restores
        /// construction-time values rather than the latest saved ones.
        /// </summary>
        private Dictionary<int, object> oldValue;
        /// <summary>
        /// Set only by SetZeroIp. While true, IP checks go through IsIpOkInternal, which also
        /// rejects 0.0.0.0.
        /// </summary>
        private bool wasSetToZero;
        private CameraModule cameraModule;

        public ICommand SetZeroIp { get; set; }

        private bool IsIpOkInternal
        {
            get
            {
                if (cameraModule.Config.Count <= CAMERA_IP_ADDR_IDX)
                {
                    return true;
                }
                return !wasSetToZero || (!(cameraModule.Config[CAMERA_IP_ADDR_IDX].Value as string).Equals(ZERO_IP) && (Regex.Match(cameraModule.Config[CAMERA_IP_ADDR_IDX].Value as string, @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b").Success));
            }
        }
        public bool IsIpOk2
        {
            get 
            {
                var isIP = false;
                // Without the zero flag, only the octet pattern decides. Otherwise IsIpOkInternal
                // decides, including when item 12 is absent.
                if (!wasSetToZero && cameraModule.Config.Count > CAMERA_IP_ADDR_IDX)
                {
                    isIP = Regex.Match(cameraModule.Config[CAMERA_IP_ADDR_IDX].Value as string, @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b").Success;
                }
                else
                {
                    isIP = IsIpOkInternal;
                }
                
                OnPropertyChanged("IsIpOk");

                return isIP;
            }
        }
        public string IpAddr
        {
            get 
            {
                if (cameraModule.Config.Count > CAMERA_IP_ADDR_IDX)
                {
                    return cameraModule.Config[CAMERA_IP_ADDR_IDX].Value as string;
                }
                return null;
            }
            set
            {
                // When item 12 is absent the assignment is silently ignored and no change is
                // raised.
                if (cameraModule.Config.Count > CAMERA_IP_ADDR_IDX)
                {
                    cameraModule.Config[CAMERA_IP_ADDR_IDX].Value = value;
                    OnPropertyChanged("IpAddr");
                }
            }
        }
        public CameraDetailViewModel(CameraModule cameraModule)
        {
            this.cameraModule = cameraModule;
            this.cameraModule.ValueChanged += cameraModule_ValueChanged;
            wasSetToZero = false;

            // The command parameter is cast to bool, so it must be supplied as a bool. IsIpOk2 is
            // raised so bound validity indicators re-evaluate after the forced address.
            SetZeroIp = new RelayCommand((a) =>
                {
                    wasSetToZero = (bool)a;
                    IpAddr = ZERO_IP;
                    OnPropertyChanged("IsIpOk2");
                }, "SetZeroIp");

            oldValue = new Dictionary<int, object>();

            for (int i = 0; i < cameraModule.Config.Count; i++)
            {
                if (cameraModule.Config.Count > i)
                {
                    oldValue.Add(i, cameraModule.Config[i].Value);
                }
            }
        }

        private void cameraModule_ValueChanged(string arg1, object arg2)
        {
            OnPropertyChanged("IsIpOk2");
        }

        /// <summary>
        /// Writes each snapshotted value back into the same item index.
        /// </summary>
        public void Back()
        {
            foreach (var x in oldValue)
            {
                cameraModule.Config[x.Key].Value = x.Value;
            }
        }
        public CameraModule CameraModule
        {
            get { return cameraModule; }
            set
            {
                if (cameraModule != value)
                {
                    cameraModule = value;
                    OnPropertyChanged("CameraModule");
                }
            }
        }
        public bool IsStaticIpChecked
        {
            get { return !(cameraModule.Config[CAMERA_IP_ADDR_IDX].Value.Equals(ZERO_IP)); }
            set
            {
                if (value != IsStaticIpChecked)
                {
                    IpAddr = value ? string.Empty : ZERO_IP;
                    OnPropertyChanged("IsStaticIpChecked");
                }
            }
        }
        public IEnumerable<long> Types
        {
            // Every CameraType value cast to long, for binding a selection list.
            get { return Enum.GetValues(typeof(CameraType)).Cast<long>().ToArray(); }
        }
        public IEnumerable<long> Resolutions
        {
            get { return Enum.GetValues(typeof(CameraResolution)).Cast<long>().ToArray(); }
        }
        #region IDataErrorInfo Members

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only "IpAddr" is validated. The result is the WrongFormat message or null, using the
        /// same branches as IsIpOk2.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if(columnName == "IpAddr")
                {
                    string msg = null;
                    if (!wasSetToZero && cameraModule.Config.Count > CAMERA_IP_ADDR_IDX)
                    {
                        msg = Regex.Match(cameraModule.Config[CAMERA_IP_ADDR_IDX].Value as string,
                            @"\b(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b")
                            .Success ? null : SharedStrings.Resources.WrongFormat;
                    }
                    else
                    {
                        msg = IsIpOkInternal ? null : SharedStrings.Resources.WrongFormat;
                    }
                    return msg;
                }
                return null;
            }
        }

        #endregion
    }
}
