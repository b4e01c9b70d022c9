/*
 * Wraps an OUTGOING_CALL entity for display, exposing its fields as properties (only Note is
 * writable) and building display strings for the called party and the entity's user. The
 * constructor subscribes to the entity's PropertyChanged and OnDispose unsubscribes; in between,
 * UpdateProperty turns changes of five entity properties into notifications under this class's
 * property names. NavigateToIntercomsCmd opens the called lift or user in the menu.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib {
    public class OutgoingCall : ViewModelBase {

        #region Data
        private readonly OUTGOING_CALL _outgoingCallEntity;
        #endregion Data

        public OutgoingCall(OUTGOING_CALL outgoingCallEntity) {
            _outgoingCallEntity = outgoingCallEntity;
            _outgoingCallEntity.PropertyChanged += _outgoingCallEntity_PropertyChanged;
            // The command parameter is cast to OutgoingCall, so a binding that passes another type
            // makes the cast throw.
            _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((OutgoingCall)p));
        }


        #region Commands

        #region NavigateToIntercomsCmd

        private readonly RelayCommand _navigateToIntercomsCmd;

        /// <summary>
        /// A called lift takes precedence over a called user; with neither set, nothing happens.
        /// </summary>
        private void NavigateToIntercoms(OutgoingCall oc) {
            if (oc.CalledLift != null) {
                MenuNavigator.NavigateMenu(oc.CalledLift, MenuType.Lifts);
            } else if (oc.CalledUser != null) {
                MenuNavigator.NavigateMenu(oc.CalledUser, MenuType.Users);
            }
        }
        #endregion NavigateToIntercomsCmd

        #endregion Commands

        #region Functions
        /// <summary>
        /// Detaching the handler keeps the entity from holding a reference to this wrapper and from
        /// raising notifications on it after disposal.
        /// </summary>
        protected override void OnDispose() {
            base.OnDispose();

            if (_outgoingCallEntity != null) {
                _outgoingCallEntity.PropertyChanged -= _outgoingCallEntity_PropertyChanged;
            }
        }
        void _outgoingCallEntity_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            UpdateProperty(e.PropertyName);
        }


        /// <summary>
        /// Each comparison gets the entity property name from a lambda rather than a string
        /// literal. Changes to the id, called number or time stamp raise no notification here.
        /// </summary>
        private void UpdateProperty(string propertyName) {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<GenALARM_CALL_STATE>
                                        (() => _outgoingCallEntity.call_state))) {
                OnPropertyChanged("CallState");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<string>(
                                        () => _outgoingCallEntity.note))) {
                OnPropertyChanged("Note");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<USER>
                                        (() => _outgoingCallEntity.called_user))) {
                OnPropertyChanged("CalledUser");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<LIFT>(
                                        () => _outgoingCallEntity.called_lift))) {
                OnPropertyChanged("CalledLift");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<USER>(
                                        () => _outgoingCallEntity.user))) {
                OnPropertyChanged("User");
            }
      }


        #endregion Functions

        #region Properties

       public OUTGOING_CALL OutgoingCallEntity { get { return _outgoingCallEntity; } }

        public uint Id {
            get { return _outgoingCallEntity.Id; }
        }

        public USER User {
            get {  return _outgoingCallEntity.user; }
        }

        public string CalledNum {
            get { return _outgoingCallEntity.called_num; }
        } 

        /// <summary>
        /// The setter writes through to the entity without raising PropertyChanged itself; a
        /// refresh depends on the entity reporting the note change back through UpdateProperty.
        /// </summary>
        public string Note {
            get { return _outgoingCallEntity.note; }
            set { _outgoingCallEntity.note = value; }
        } 

        public DateTime TimeStamp {
            get { return _outgoingCallEntity.time_stamp; }
        } 

        public LIFT CalledLift {
            get { return _outgoingCallEntity.called_lift; }
        } 

        public USER CalledUser {
            get { return _outgoingCallEntity.called_user; }
        } 

        public GenALARM_CALL_STATE CallState {
            get { return _outgoingCallEntity.call_state; }
        }

        /// <summary>
        /// A called user takes precedence over a called lift. The format puts first name and
        /// surname before the username in parentheses, so username "jd", first name "J" and surname
        /// "D" give "J D (jd)". Without either, DB_UNKNOWN is returned.
        /// </summary>
        public string Opponent {
            get { if (_outgoingCallEntity.called_user != null) {
                    return string.Format("{1} {2} ({0})",
                            _outgoingCallEntity.called_user.username,
                            _outgoingCallEntity.called_user.firstname, 
                            _outgoingCallEntity.called_user.surname);
                } else {
                    if (_outgoingCallEntity.called_lift != null) {
                        return _outgoingCallEntity.called_lift.name;
                    } else {
                        return Resources.DB_UNKNOWN;
                    }
                } } }    

        /// <summary>
        /// Same format as Opponent, applied to the entity's user, with DB_UNKNOWN when it is null.
        /// </summary>
        public string Agent {
            get { if (_outgoingCallEntity.user != null) {
                    return string.Format("{1} {2} ({0})",
                            _outgoingCallEntity.user.username, 
                            _outgoingCallEntity.user.firstname,
                            _outgoingCallEntity.user.surname);
                } else {
                        return Resources.DB_UNKNOWN;
                }
            }
        }

        public RelayCommand NavigateToIntercomsCmd {
            get { return _navigateToIntercomsCmd; }
        }

        #endregion Properties
    }
}
