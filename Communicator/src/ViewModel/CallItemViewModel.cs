/*
 * Wraps one call record for display, either an alarm call or an outgoing call, behind one set of
 * bindable properties whose getters read the matching field of whichever record was passed in. The
 * constructor picks the kind once, by runtime type, and subscribes to PropertyChanged on the
 * record and on the user and lift entities linked to it at that moment. The handlers re-raise
 * those notices under this view model's property names so bindings refresh. CombinedState folds
 * the raw call state and the call direction into one view state. OnDispose detaches the model
 * handler and the user and lift handlers it lists before the base cleanup.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using AppLib;
using serverModelLib;
using serverModelLib.Model;
using SharedStyles;
using SharedStrings;

namespace Communicator.ViewModel
{
    public class CallItemViewModel : AppLib.ViewModelBase
    {
        /// <summary>
        /// Exactly one of alarm and call is non-null, chosen by the constructor from the model's
        /// runtime type; isAlarm records which.
        /// </summary>
        private readonly ALARM_CALL alarm;
        internal ALARM_CALL AlarmCall { get { return alarm; } }
        private readonly OUTGOING_CALL call;
        internal OUTGOING_CALL OutCall { get { return call; } }

        /// <summary>
        /// Same object as whichever of alarm or call is set; it is kept so OnDispose can detach
        /// onModelPropChanged.
        /// </summary>
        private readonly IEntityBase model;
        private readonly bool isAlarm;

        public bool IsAlarm { get { return isAlarm; } }

        /// <summary>
        /// Both record kinds carry a state of the same enum type, so the getter only has to choose
        /// the source.
        /// </summary>
        public pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE call_state
        {
            get
            {
                if (isAlarm)
                    return alarm.call_state;
                else
                    return call.call_state;
            }
        }
        /// <summary>
        /// The same raw state maps differently by direction: DB_MISSED gives IncomingCallRinging
        /// for an alarm but OutgoingCallRinging for an outgoing call. DB_ANSWERED and DB_DISPATCHED
        /// both count as answered for alarms. For outgoing calls, any state besides missed or
        /// answered, DB_TRANSFERRED included, falls to Other.
        /// </summary>
        public CallItemViewStateEnum CombinedState
        {
            get
            {
                if (isAlarm)
                {
                    if (alarm.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_MISSED)
                        return CallItemViewStateEnum.IncomingCallRinging;
                    else if (alarm.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_TRANSFERRED)
                        return CallItemViewStateEnum.IncomingCallTransferred;
                    else if (alarm.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_ANSWERED || alarm.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_DISPATCHED)
                        return CallItemViewStateEnum.IncomingCallAnswered;
                    else if (alarm.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_COMPLETED_ELSEWHERE)
                        return CallItemViewStateEnum.IncomingCallCompletedElsewhere;
                    else
                        return CallItemViewStateEnum.Other;

                }
                else
                {
                    if (call.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_MISSED)
                        return CallItemViewStateEnum.OutgoingCallRinging;
                    else if (call.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_ANSWERED)
                        return CallItemViewStateEnum.OutgoingCallAnswered;
                    else
                        return CallItemViewStateEnum.Other;
                }
            }
        }
        /// <summary>
        /// Shaft 3 yields "3", while a negative shaft such as -1 yields the localized unknown text.
        /// Outgoing calls yield null, so the column stays empty.
        /// </summary>
        public string shaft_number
        {
            get
            {
                if (isAlarm)
                {
                    if (alarm.shaft_number >= 0)
                        return alarm.shaft_number.ToString();
                    else return SharedStrings.Resources.DB_UNKNOWN;
                }
                else
                    return null;
            }
        }
        public string audio_unit_position
        {
            get
            {
                if (isAlarm)
                {
                    // Whether the position is shown depends on shaft_number, not on the position
                    // itself. The position enum's name is used as the resource key for the
                    // localized label.
                    if (alarm.shaft_number >= 0)
                        return LocalizationResourceManager.Manager.GetString(alarm.audio_unit_position.ToString());
                    else return SharedStrings.Resources.DB_UNKNOWN;
                }
                else
                    return null;
            }
        }
        public DateTime time_stamp
        {
            get
            {
                if (isAlarm)
                    return alarm.time_stamp;
                else
                    return call.time_stamp;
            }
        }
        /// <summary>
        /// For outgoing calls the dialled number stands in as the telephone number.
        /// </summary>
        public string tel_num
        {
            get
            {
                return isAlarm ? alarm.tel_num : call.called_num;
            }
        }
        public string address
        {
            get
            {
                if (isAlarm)
                {
                    if (alarm.lift != null)
                        return alarm.lift.address;
                }
                else
                {
                    if (call.called_lift != null)
                        return call.called_lift.address;
                }
                // Null when no lift is linked, for either kind of call.
                return null;
            }
        }
        public string note
        {
            get
            {
                if (isAlarm)
                {
                    // The stored note is first tried as a resource key, so standard notes appear
                    // localized. If no resource has that name, the raw text is shown as typed, and
                    // a null note stays null.
                    string note = alarm.note == null ? null : SharedStrings.Resources.ResourceManager.GetString(alarm.note);
                    if (note == null)
                        return alarm.note;
                    else
                        return note;
                }
                else
                    return call.note;
            }
        }
        public string from
        {
            get
            {
                if (isAlarm)
                {
                    // The caller is chosen in a fixed precedence: lift name, then calling user's
                    // name, then the raw telephone number.
                    if (alarm.lift != null)
                        return alarm.lift.name;
                    else if (alarm.calling_user != null)
                        return alarm.calling_user.username;
                    else
                        return alarm.tel_num;
                }
                else
                    return call.user.username;
            }
        }
        public string to
        {
            get
            {

                if (isAlarm)
                {
                    // An alarm with no user assigned shows an empty string rather than null.
                    if (alarm.user == null)
                        return string.Empty;
                    else return alarm.user.username;
                }
                else
                {
                    // Precedence for the callee of an outgoing call: user name, then lift name,
                    // then the dialled number.
                    if (call.called_user != null)
                        return call.called_user.username;
                    else if (call.called_lift != null)
                        return call.called_lift.name;
                    else
                        return call.called_num;
                }

            }
        }

        public int duration
        {
            get
            {
                if (isAlarm)
                    return alarm.duration;
                else
                    return call.duration;
            }
        }

        /// <summary>
        /// Throws ArgumentException for any entity that is neither an ALARM_CALL nor an
        /// OUTGOING_CALL.
        /// </summary>
        public CallItemViewModel(IEntityBase model)
        {
            this.model = model;

            if (model is ALARM_CALL)
            {
                isAlarm = true;
                alarm = model as ALARM_CALL;

                // Changes are forwarded under the same name, which lines up with the view
                // properties that mirror entity field names, such as time_stamp, duration and
                // note.
                this.alarm.PropertyChanged += alarm_PropertyChanged;

                // Only entities linked at construction are subscribed; an entity linked later gets
                // no handler here.
                if (alarm.user != null)
                    alarm.user.PropertyChanged += onUserPropChanged;
                if (alarm.lift != null)
                    alarm.lift.PropertyChanged += onLiftPropChanged;
                if (alarm.calling_user != null)
                    alarm.calling_user.PropertyChanged += onUserPropChanged;
            }
            else if (model is OUTGOING_CALL)
            {
                call = model as OUTGOING_CALL;
                call.PropertyChanged += call_PropertyChanged;
                if (call.user != null)
                    call.user.PropertyChanged += onUserPropChanged;
                if (call.called_lift != null)
                    call.called_lift.PropertyChanged += onLiftPropChanged;
                if (call.called_user != null)
                    call.called_user.PropertyChanged += onUserPropChanged;
            }
            else
            {
                throw new ArgumentException("bad model");
            }

            // model is the same object as alarm or call, so it carries two handlers: the plain
            // forwarder above and this one, which maps fields onto derived properties.
            model.PropertyChanged += onModelPropChanged;
        }

        private void call_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        private void alarm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        private void onLiftPropChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a name change matters, and it is re-raised as from.
            if (e.PropertyName == "name") OnPropertyChanged("from");
        }

        private void onUserPropChanged(object sender, PropertyChangedEventArgs e)
        {
            // A user can appear as caller or as callee, so a username change refreshes both from
            // and to.
            if (e.PropertyName == "username")
            {
                OnPropertyChanged("from");
                OnPropertyChanged("to");
            }
        }

        private void onModelPropChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isAlarm)
            {
                // A relinked lift or user changes the text derived from it. CombinedState is
                // raised on every change, because a state change arrives under the entity's own
                // field name.
                if (e.PropertyName == "lift") OnPropertyChanged("from");
                if (e.PropertyName == "user") OnPropertyChanged("to");
            }
            else
            {
                if (e.PropertyName == "called_num") OnPropertyChanged("tel_num");
                if (e.PropertyName == "user") OnPropertyChanged("from");
            }
            OnPropertyChanged("CombinedState");
        }
        protected override void OnDispose()
        {
            // Removes the mapping handler and the linked-entity handlers listed below before
            // letting the base class finish disposal.
            model.PropertyChanged -= onModelPropChanged;
            if (isAlarm)
            {
                if (alarm.user != null)
                    alarm.user.PropertyChanged -= onUserPropChanged;
                if (alarm.lift != null)
                    alarm.lift.PropertyChanged -= onLiftPropChanged;
                if (alarm.calling_user != null)
                    alarm.calling_user.PropertyChanged -= onUserPropChanged;
            }
            else
            {
                if (call.user != null)
                    call.user.PropertyChanged -= onUserPropChanged;
            }
            base.OnDispose();
        }
    }
}
