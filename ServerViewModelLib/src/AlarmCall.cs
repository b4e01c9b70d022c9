/*
 * Wraps an alarm call record for display and binding. AlarmCall reads every value through an
 * ALARM_CALL_LAST_PROXY, which copies the fields of either an ALARM_CALL_LAST or an ALARM_CALL.
 * The proxy keeps that copy current by handling the entity's PropertyChanged and copying the
 * changed property by reflection. For an ALARM_CALL_LAST, AlarmCall also listens to the entity
 * itself and re-raises each change under its own property name so bound views refresh. Both
 * classes remove their handlers on disposal, so OnDispose and Dispose need to be called when the
 * record is no longer shown.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib
{
    public class AlarmCall : ViewModelBase
    {
        private ALARM_CALL_LAST_PROXY _alarmCallEntity;
        /// <summary>
        /// Set only by the ALARM_CALL_LAST constructor and left null on the ALARM_CALL path, which
        /// is why OnDispose tests it before unsubscribing.
        /// </summary>
        private ALARM_CALL_LAST _alarmCallEntityLast;
        private RelayCommand _navigateToIntercomsCmd;

        public AlarmCall(ALARM_CALL_LAST alarmCallEntity)
        {
            // The proxy is built before this class subscribes, so its handler is added to the
            // entity first and runs first. When this class re-raises a change, getters that read
            // the proxy already return the new value.
            _alarmCallEntity = new ALARM_CALL_LAST_PROXY(alarmCallEntity);

            _alarmCallEntityLast = alarmCallEntity;
            _alarmCallEntityLast.PropertyChanged += _alarmCallEntity_PropertyChanged;

            // The command acts on its parameter, which is cast to AlarmCall, not on this instance,
            // so the caller has to pass the call to navigate from.
            _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((AlarmCall)p));
        }

        /// <summary>
        /// Only the proxy listens to this entity. The view model subscribes to nothing here, so
        /// later edits to the ALARM_CALL raise no notifications from this class, although the
        /// proxy's values still follow them.
        /// </summary>
        public AlarmCall(ALARM_CALL alarmCallBackupEntity)
        {
            var ac = new ALARM_CALL_LAST_PROXY(alarmCallBackupEntity);
            _alarmCallEntity = ac;

            _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((AlarmCall)p));
        }

        private void NavigateToIntercoms(AlarmCall ac)
        {
            // A call with no linked lift leaves the menu unchanged.
            if (ac.Lift != null)
            {
                MenuNavigator.NavigateMenu(ac.Lift, MenuType.Lifts);
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            if (_alarmCallEntityLast != null)
            {
                _alarmCallEntityLast.PropertyChanged -= _alarmCallEntity_PropertyChanged;
            }

            // Disposing the proxy removes its handler from whichever entity it wraps.
            _alarmCallEntity.Dispose();
        }

        void _alarmCallEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Translates an entity property name into the view-model property that exposes it. For
        /// example, a shaft_number change raises ShaftNumberConverted, and a user change raises
        /// User. The checks are independent, so a name that matches none of them raises nothing.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<LIFT>(() => _alarmCallEntity.lift)))
            {
                OnPropertyChanged("Lift");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<USER>(() => _alarmCallEntity.user)))
            {
                OnPropertyChanged("User");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _alarmCallEntity.note)))
            {
                OnPropertyChanged("Note");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<GenALARM_CALL_STATE>(() => _alarmCallEntity.call_state)))
            {
                OnPropertyChanged("CallState");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<USER>(() => _alarmCallEntity.calling_user)))
            {
                OnPropertyChanged("CallingUser");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _alarmCallEntity.shaft_number)))
            {
                OnPropertyChanged("ShaftNumberConverted");

            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<GenAUDIO_UNIT_POSITION>(() => _alarmCallEntity.audio_unit_position)))
            {
                OnPropertyChanged("AudioUnitPositionConverted");
            }
        }

        public ALARM_CALL_LAST_PROXY AlarmCallEntity
        {
            get
            {
                return _alarmCallEntity;
            }

        }

        public System.DateTime TimeStamp
        {
            get
            {
                return _alarmCallEntity.time_stamp;
            }
        }

        public string TelNum
        {
            get
            {
                return _alarmCallEntity.tel_num;
            }
        }

        public LIFT_TEL_NUM TelNumEntity
        {
            get
            {
                return _alarmCallEntity.lift_tel_num;
            }
        }

        public string SN
        {
            get
            {
                return _alarmCallEntity.sn_number;
            }
        }

        public string ShaftNumberConverted
        {
            get
            {
                // A negative shaft number shows the unknown text. A value of 3 gives "3", and -1
                // gives Resources.DB_UNKNOWN.
                if (_alarmCallEntity.shaft_number >= 0) return _alarmCallEntity.shaft_number.ToString();
                else return Resources.DB_UNKNOWN;
            }
        }

        public LIFT Lift
        {
            get
            {
                return _alarmCallEntity.lift;
            }
        }

        public string Note
        {
            get
            {
                return _alarmCallEntity.note;
            }
            set
            {
                // Writes only the proxy copy, not the wrapped entity, and raises no change
                // notification itself.
                _alarmCallEntity.note = value;
            }
        }

        public string AudioUnitPositionConverted
        {
            get
            {
                if (_alarmCallEntity.shaft_number >= 0) return LocalizationResourceManager.Manager.GetString(_alarmCallEntity.audio_unit_position.ToString());
                else return Resources.DB_UNKNOWN;
            }
        }

        public USER User
        {
            get
            {
                return _alarmCallEntity.user;
            }

        }

        public GenALARM_CALL_STATE CallState
        {
            get
            {
                return _alarmCallEntity.call_state;
            }
        }

        public USER CallingUser
        {
            get
            {
                return _alarmCallEntity.calling_user;
            }
        }

        public string Opponent
        {
            get
            {
                // The calling user takes precedence over the lift. Because the format puts
                // argument 0 last, a user is shown as "firstname surname (username)". Without a
                // calling user the lift name is used, and with neither the unknown text is shown.
                if (_alarmCallEntity.calling_user != null) return string.Format("{1} {2} ({0})", _alarmCallEntity.calling_user.username, _alarmCallEntity.calling_user.firstname, _alarmCallEntity.calling_user.surname);
                else if (_alarmCallEntity.lift != null) return _alarmCallEntity.lift.name;
                else return Resources.DB_UNKNOWN;
            }
        }

        public string Agent
        {
            get
            {
                // Uses the same "firstname surname (username)" layout as Opponent, or the unknown
                // text when no user is set.
                if (_alarmCallEntity.user != null) return string.Format("{1} {2} ({0})", _alarmCallEntity.user.username, _alarmCallEntity.user.firstname, _alarmCallEntity.user.surname);
                else return Resources.DB_UNKNOWN;
            }
        }

        public RelayCommand NavigateToIntercomsCmd
        {
            get
            {
                return _navigateToIntercomsCmd;
            }
        }
    }

    /// <summary>
    /// Holds a detached copy of an alarm call's fields so both entity types can be read through one
    /// shape. Exactly one of the two public entity fields is set, depending on which constructor
    /// ran.
    /// </summary>
    public class ALARM_CALL_LAST_PROXY : IDisposable
    {
        public ALARM_CALL_LAST alarmCallBackupEntity;
        public ALARM_CALL alarmCallEntity;

        private LIFT _lift;
        private LIFT_TEL_NUM _lift_tel_num;
        private USER _user;
        private USER _calling_user;
        private SHAFT _shaft;

        /// <summary>
        /// Copies one property by name from the sender onto this proxy. The name must match a
        /// public property on both objects with compatible types. GetProperty returns null for a
        /// name it cannot find, and SetValue fails on a type mismatch.
        /// </summary>
        public void UpdateValue(string property, object value)
        {
            PropertyInfo propInfo = this.GetType().GetProperty(property);
            PropertyInfo propInfoValue = value.GetType().GetProperty(property);
            propInfo.SetValue(this, propInfoValue.GetValue(value, null), null);
        }

        /// <summary>
        /// Copies every field from the ALARM_CALL first and subscribes afterwards, so later changes
        /// overwrite the snapshot one property at a time.
        /// </summary>
        public ALARM_CALL_LAST_PROXY(ALARM_CALL alarmCall)
        {

            audio_unit_position = alarmCall.audio_unit_position;
            call_state = alarmCall.call_state;
            calling_user = alarmCall.calling_user;
            lift = alarmCall.lift;
            lift_tel_num = alarmCall.lift_tel_num;
            note = alarmCall.note;
            shaft = alarmCall.shaft;
            shaft_number = alarmCall.shaft_number;
            sn_number = alarmCall.sn_number;
            tel_num = alarmCall.tel_num;
            time_stamp = alarmCall.time_stamp;
            user = alarmCall.user;

            alarmCallEntity = alarmCall;
            alarmCallEntity.PropertyChanged += alarmCallBackupEntity_PropertyChanged;
        }

        public ALARM_CALL_LAST_PROXY(ALARM_CALL_LAST alarmCallBackupEntity)
        {
            audio_unit_position = alarmCallBackupEntity.audio_unit_position;
            call_state = alarmCallBackupEntity.call_state;
            calling_user = alarmCallBackupEntity.calling_user;
            lift = alarmCallBackupEntity.lift;
            lift_tel_num = alarmCallBackupEntity.lift_tel_num;
            note = alarmCallBackupEntity.note;
            shaft = alarmCallBackupEntity.shaft;
            shaft_number = alarmCallBackupEntity.shaft_number;
            sn_number = alarmCallBackupEntity.sn_number;
            tel_num = alarmCallBackupEntity.tel_num;
            time_stamp = alarmCallBackupEntity.time_stamp;
            user = alarmCallBackupEntity.user;

            this.alarmCallBackupEntity = alarmCallBackupEntity;
            alarmCallBackupEntity.PropertyChanged += alarmCallBackupEntity_PropertyChanged;
        }

        void alarmCallBackupEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is the entity that changed, so the new value is read from it by property
            // name.
            UpdateValue(e.PropertyName, sender);
        }

        public System.DateTime time_stamp
        {
            get;
            set;
        }

        public string tel_num
        {
            get;
            set;
        }
        public string sn_number
        {
            get;
            set;
        }

        public LIFT lift
        {
            get;
            set;
        }
        public LIFT_TEL_NUM lift_tel_num
        {
            get;
            set;
        }
        public USER user
        {
            get;
            set;
        }
        public int shaft_number
        {
            get;
            set;
        }
        public GenAUDIO_UNIT_POSITION audio_unit_position
        {
            get;
            set;
        }
        public string note
        {
            get;
            set;
        }
        public GenALARM_CALL_STATE call_state
        {
            get;
            set;
        }
        public USER calling_user
        {
            get;
            set;
        }
        public SHAFT shaft
        {
            get;
            set;
        }

        public void Dispose()
        {
            // Only one of these is non-null for a given proxy. Both are checked so Dispose works
            // whichever constructor was used.
            if (alarmCallBackupEntity != null) alarmCallBackupEntity.PropertyChanged -= alarmCallBackupEntity_PropertyChanged;
            if (alarmCallEntity != null) alarmCallEntity.PropertyChanged -= alarmCallBackupEntity_PropertyChanged;
        }
    }
}
