/*
 * Wraps one LINE_STATE entity for binding, turning its property notifications into ActiveCalls and
 * RegistrationResult change events. Changes to registered, reg_state_code or reg_state_string all
 * raise RegistrationResult because that text combines the three. The entity can be swapped through
 * LineStateEntity, which moves the subscription to the new one, and Dispose drops it.
 */
using System;
using System.Text;
using serverModelLib.Model;
using serverModelLib;
using System.ComponentModel;
using static pclibCS.Generated.GeneratedTables;
using System.Linq.Expressions;

namespace ServerViewModelLib
{
    public class LineState : INotifyPropertyChanged, IDisposable
    {
        private LINE_STATE _lineStateEntity;

        /// <summary>
        /// The entity is dereferenced immediately, so a null argument throws here, whereas the
        /// setter accepts null.
        /// </summary>
        public LineState(LINE_STATE lineStateEntity)
        {
            _lineStateEntity = lineStateEntity;
            _lineStateEntity.PropertyChanged += new PropertyChangedEventHandler(_lineStateEntity_PropertyChanged);
        }

        #region Events

        void _lineStateEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Each test is independent; a name matching none of the four checks raises nothing.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<int>(() => _lineStateEntity.active_calls)))
            {
                OnPropertyChanged("ActiveCalls");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<GenLINE_REGISTRATION_STATE>(() => _lineStateEntity.registered)))
            {
                OnPropertyChanged("RegistrationResult");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<int>(() => _lineStateEntity.reg_state_code)))
            {
                OnPropertyChanged("RegistrationResult");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<string>(() => _lineStateEntity.reg_state_string)))
            {
                OnPropertyChanged("RegistrationResult");
            }
        }

        #endregion

        #region Properties

        public LINE_STATE LineStateEntity
        {
            get { return _lineStateEntity; }
            set
            {
                // Assigning the same entity again does nothing, which avoids a second subscription
                // and a redundant notification.
                if (_lineStateEntity != value)
                {
                    if (_lineStateEntity != null)
                    {
                        _lineStateEntity.PropertyChanged -= new PropertyChangedEventHandler(_lineStateEntity_PropertyChanged);
                    }
                    _lineStateEntity = value;
                    if (_lineStateEntity != null)
                    {
                        _lineStateEntity.PropertyChanged += new PropertyChangedEventHandler(_lineStateEntity_PropertyChanged);
                    }
                    // Only LineStateEntity is announced; bindings on ActiveCalls or
                    // RegistrationResult are not told that the underlying entity was replaced.
                    OnPropertyChanged("LineStateEntity");
                }
            }
        }

        public int ActiveCalls
        {
            get
            {
                return _lineStateEntity.active_calls;
            }
        }

        public string RegistrationResult
        {
            get
            {
                // Lines whose linked configuration has active == 0 report null, so no registration
                // text is shown for them.
                if (_lineStateEntity.line_cfg_id.active == 0)
                {
                    return null;
                }
                // The registered value's name is used as a resource key and the code and state
                // text are appended, e.g. the localized text, then ", Code: 5, " and the string; a
                // null lookup result concatenates as empty.
                return  SharedStrings.LocalizationResourceManager.Manager.GetString(_lineStateEntity.registered.ToString()) +
                    ", Code: " + _lineStateEntity.reg_state_code + ", " + 
                    _lineStateEntity.reg_state_string;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_lineStateEntity != null)
            {
                _lineStateEntity.PropertyChanged -= new PropertyChangedEventHandler(_lineStateEntity_PropertyChanged);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
