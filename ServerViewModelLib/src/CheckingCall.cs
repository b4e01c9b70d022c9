/*
 * Wraps one checking-call record for the view, reading every displayed value from a
 * CHECKING_CALL_LAST_PROXY that holds copies of the record's fields. A call built from a
 * CHECKING_CALL_LAST also subscribes to that entity's PropertyChanged, copies the changed values
 * into the proxy and re-raises the matching view property; OnDispose removes the subscription. A
 * call built from a CHECKING_CALL gets a one-time copy and never updates. Derived getters turn the
 * raw type and result into a view state and look up a localized result text.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using SharedStyles;

using serverModelLib.Model;


namespace ServerViewModelLib
{
    public class CheckingCall : ViewModelBase
    {
        #region Private variables

        /// <summary>
        /// Read by every getter; it is the only state the getters see, whichever constructor ran.
        /// </summary>
        private CHECKING_CALL_LAST_PROXY _checkingCallEntity;
        /// <summary>
        /// Set only by the CHECKING_CALL_LAST constructor; it stays null for calls built from a
        /// CHECKING_CALL, which is why OnDispose checks it.
        /// </summary>
        private CHECKING_CALL_LAST checkingCallEntityLast;
        #endregion

        #region Commands
        private RelayCommand _navigateToIntercomsCmd;
        #endregion

        #region Constructors

        public CheckingCall(CHECKING_CALL_LAST checkingCallEntity)
        {
            // The proxy holds its own copies of the entity's values, taken at construction and
            // refreshed when the entity raises a change. The getters below read these copies.
            _checkingCallEntity = new CHECKING_CALL_LAST_PROXY(checkingCallEntity);
            checkingCallEntityLast = checkingCallEntity;
            checkingCallEntityLast.PropertyChanged += _checkingCallEntity_PropertyChanged;
            // The command parameter must be a CheckingCall (normally the bound item itself); any
            // other object makes the cast throw.
            _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((CheckingCall)p));
        }



        /// <summary>
        /// Copies nine fields by hand into a parameterless proxy; Id is not set and keeps its
        /// default, and no event handler is attached, so these values never change afterwards.
        /// </summary>
        public CheckingCall(CHECKING_CALL checkingCallBackupEntity)
        {
            var tmp = new CHECKING_CALL_LAST_PROXY();
            tmp.lift = checkingCallBackupEntity.lift;
            tmp.lift_id = checkingCallBackupEntity.lift_id;
            tmp.lift_tel_num = checkingCallBackupEntity.lift_tel_num;
            tmp.note = checkingCallBackupEntity.note;
            tmp.result = checkingCallBackupEntity.result;
            tmp.result_string = checkingCallBackupEntity.result_string;
            tmp.tel_num = checkingCallBackupEntity.tel_num;
            tmp.type = checkingCallBackupEntity.type;
            tmp.time_stamp = checkingCallBackupEntity.time_stamp;

            _checkingCallEntity = tmp;

            _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((CheckingCall)p));
        }
        /// <summary>
        /// Opens the lifts menu at the lift of the passed call, not necessarily this instance's
        /// lift.
        /// </summary>
        private void NavigateToIntercoms(CheckingCall chc)
        {
            MenuNavigator.NavigateMenu(chc.Lift, MenuType.Lifts);
        }

        #endregion
        #region View model

        protected override void OnDispose()
        {
            base.OnDispose();
            // Detaching lets the entity stop referencing this view model once it is disposed.
            if (checkingCallEntityLast != null)
            {
                checkingCallEntityLast.PropertyChanged -= _checkingCallEntity_PropertyChanged;
            }
        }


        /// <summary>
        /// Only lift, result_string and note are refreshed here; the other proxy values keep what
        /// the constructor copied, whichever property changed.
        /// </summary>
        void _checkingCallEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _checkingCallEntity.lift = checkingCallEntityLast.lift;
            _checkingCallEntity.result_string = checkingCallEntityLast.result_string;
            _checkingCallEntity.note = checkingCallEntityLast.note;
            UpdateProperty(e.PropertyName);
        }
        /// <summary>
        /// Maps the changed entity property name to the view property bound to it; a name matching
        /// none of the three raises nothing.
        /// </summary>
        void UpdateProperty(string propertyName)
        {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<LIFT>(() => _checkingCallEntity.lift)))
                this.OnPropertyChanged("Lift");

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<string>(() => _checkingCallEntity.result_string)))
                this.OnPropertyChanged("ResultString");

            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf<string>(() => _checkingCallEntity.note)))
                this.OnPropertyChanged("Note");

        }

        public CHECKING_CALL_LAST_PROXY CheckingCallEntity { get { return _checkingCallEntity; } }

        public GenCHECKING_CALL_TYPE TypeOrigin { get { return _checkingCallEntity.type; } }

        /// <summary>
        /// Incoming calls map to Received or NotReceived, every other type to DialedCallSucceded or
        /// DialedCallFailed; only result exactly 1 counts as success, e.g. result 0 or 2 on an
        /// incoming call gives NotReceivedCall.
        /// </summary>
        public CheckingCallViewStateEnum Type
        {
            get
            {
                if (_checkingCallEntity.type == GenCHECKING_CALL_TYPE.DB_INCOMING)
                {
                    if (_checkingCallEntity.result == 1)
                        return CheckingCallViewStateEnum.ReceivedCall;
                    else
                        return CheckingCallViewStateEnum.NotReceivedCall;
                }
                else
                {
                    if (_checkingCallEntity.result == 1)
                        return CheckingCallViewStateEnum.DialedCallSucceded;
                    else
                        return CheckingCallViewStateEnum.DialedCallFailed;
                }
            }

        }
        public DateTime TimeStamp { get { return _checkingCallEntity.time_stamp; } }
        public string TelNum { get { return _checkingCallEntity.tel_num; } }
        public LIFT_TEL_NUM TelNumEntity { get { return _checkingCallEntity.lift_tel_num; } }
        public string LiftId { get { return _checkingCallEntity.lift_id; } }
        public string ResultString { get { return _checkingCallEntity.result_string; } }

        /// <summary>
        /// A plain result string is used directly as a resource key; a string starting with the
        /// CPC_EXPECTED_DIFFERENT_CHARACTER name is parsed for two parameters instead.
        /// </summary>
        public string ResultStringConverted
        {
            get
            {
                string result = SharedStrings.Resources.ResourceManager.GetString(_checkingCallEntity.result_string);

                // result special strings with parameters
                if (_checkingCallEntity.result_string.StartsWith(GenCHECKING_COMMON_RESULT_STRING.CPC_EXPECTED_DIFFERENT_CHARACTER.ToString()))
                {
                    result = SharedStrings.Resources.ResourceManager.GetString(GenCHECKING_COMMON_RESULT_STRING.CPC_EXPECTED_DIFFERENT_CHARACTER.ToString());
                    // Example: "CPC_EXPECTED_DIFFERENT_CHARACTER(a,b)" splits on '(' into the name
                    // and "a,b)", the last character is cut to "a,b", and "a" and "b" fill
                    // placeholders 0 and 1 of the resource text.
                    var resultArray = _checkingCallEntity.result_string.ToString().Split('(');
                    try
                    {
                        var resultParameters = resultArray[1].Substring(0, resultArray[1].Length - 1); // cutting end char ")"
                        var resultParametersArray = resultParameters.Split(',');
                        result = string.Format(result, resultParametersArray[0], resultParametersArray[1]);
                    }
                    catch (Exception)
                    {
                        // Reached when there is no '(' part, fewer than two comma-separated
                        // values, or the format fails; the bare enum name is shown instead of a
                        // localized text.
                        result = GenCHECKING_COMMON_RESULT_STRING.CPC_EXPECTED_DIFFERENT_CHARACTER.ToString();
                    }
                }
                if (result == null)
                    return string.Empty; //pro případ, že v databázi chybí nebo je špatně přiřazen string pro kontrolu
                return result;
            }
        }

        /// <summary>
        /// Any nonzero result reads as true here.
        /// </summary>
        public bool Result { get { return _checkingCallEntity.result != 0 ? true : false; } }

        public LIFT Lift { get { return _checkingCallEntity.lift; } }
        #endregion

        #region Commands

        public RelayCommand NavigateToIntercomsCmd { get { return _navigateToIntercomsCmd; } }

        #endregion


    }

    /// <summary>
    /// Plain copy of a checking-call record so that both entity types can feed the same view model;
    /// setting its properties raises no change events.
    /// </summary>
    public class CHECKING_CALL_LAST_PROXY
    {
        /// <summary>
        /// The source entity; left null when the parameterless constructor is used.
        /// </summary>
        public CHECKING_CALL_LAST checkingCallEntity;

        public CHECKING_CALL_LAST_PROXY(CHECKING_CALL_LAST checkingCallEntity)
        {
            this.checkingCallEntity = checkingCallEntity;

            this.lift = checkingCallEntity.lift;
            this.lift_id = checkingCallEntity.lift_id;
            this.lift_tel_num = checkingCallEntity.lift_tel_num;
            this.note = checkingCallEntity.note;
            this.result = checkingCallEntity.result;
            this.result_string = checkingCallEntity.result_string;
            this.tel_num = checkingCallEntity.tel_num;
            this.type = checkingCallEntity.type;
            this.time_stamp = checkingCallEntity.time_stamp;
            this.Id = checkingCallEntity.Id;
            


        }
        /// <summary>
        /// Used by the CHECKING_CALL constructor, which fills the properties itself.
        /// </summary>
        public CHECKING_CALL_LAST_PROXY()
        {

        }

        public DateTime time_stamp { get; set; }
        public string tel_num { get; set; }
        public string lift_id { get; set; }

        private LIFT _lift;
        public LIFT lift { get; set; }

        private LIFT_TEL_NUM _lift_tel_num;
        public LIFT_TEL_NUM lift_tel_num { get; set; }

        public int result { get; set; }
        public string result_string { get; set; }
        public string note { get; set; }

        public GenCHECKING_CALL_TYPE type { get; set; }
        public uint Id { get; set; }
    }

}
