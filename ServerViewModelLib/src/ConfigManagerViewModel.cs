/*
 * Exposes the license type of the shared License instance for binding and keeps it in step in both
 * directions. The constructor subscribes to LicenseChanged, and each change raises a "LicenseType"
 * notification. The setter writes through to the license only when the value differs.
 */
using System;
using System.Xml.Serialization;
using AppLib;
using GalaSoft.MvvmLight.Messaging;
using pclibCS;
using serverModelLib.Model;
using PARAM = serverModelLib.Model.PARAM;
using serverModelLib;

namespace ServerViewModelLib
{
    #region config manager models

    // license
    #region lisense

    public class ConfigManagerViewModel : ViewModelBase
    {
        #region private members

        private License _license;

        #endregion

        #region construction

        /// <summary>
        /// Initializes a new instance of the ConfigManagerViewModel class.
        /// </summary>
        public ConfigManagerViewModel()
        {
            InitializeMembers();
        }

        private void InitializeMembers()
        {
            _license = License.Instance;
            // Changes made to the license outside this view model reach the bound LicenseType
            // through this handler.
            _license.LicenseChanged += LicenseChangedAction;
        }

        private void LicenseChangedAction()
        {
            OnPropertyChanged("LicenseType");
        }

        #endregion

        #region public properties

        public LicenseType LicenseType
        {
            get { return _license.Type; }
            set
            {
                // Assigning the current type does nothing. A real change is notified here, and
                // again if the License raises LicenseChanged for it.
                if (_license.Type != value)
                {
                    _license.Type = value;
                    OnPropertyChanged("LicenseType");
                }
            }
        }

        #endregion

        #region OnDispose

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        #endregion
    }

    #endregion

    #endregion
}
