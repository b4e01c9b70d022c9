/*
 * Keeps the latest values the unit's monitor reports and tells listeners, through
 * INotifyPropertyChanged, which ones changed. Every setter goes through Set, which stores the
 * value and raises PropertyChanged with the property's name only when the value differs, so
 * writing the same snapshot again raises nothing. The values cover the core, the file system, an
 * external unit, the GSM modem, the battery, the IP settings, the error flags, eight IO modules
 * and eight cameras. The nested enum gives each bit of the LiftIP error flags a name.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CentralModelLib.Model.RealTime
{
    /// <summary>
    /// The unit's live state as /proc/monitor reports it. Each property raises PropertyChanged
    /// when its value changes; the view models find the IO module (IOModule&lt;n&gt;State, In, Out)
    /// and camera (Camera&lt;n&gt;State) properties by name, n counting from 0.
    /// </summary>
    public class RealTimeData : INotifyPropertyChanged
    {
        /// <summary>
        /// Bits of SYS_ERROR_FLAGS on a LiftIP unit. Only the order of the view's error table
        /// places them: bit n is its entry n.
        /// </summary>
        public enum SYS_ERROR_FLAGS_LIP
        {
            /// <summary>
            /// Each member is one bit, 1 &lt;&lt; n, so flags combine by OR and are tested by AND;
            /// the Ethernet link flag is 1 &lt;&lt; 2 = 4 and is entry 2 of the view's table. A new
            /// bit needs a table entry at the same position.
            /// </summary>
            SYS_ERROR_FLAG_SYS_FILES_MISSING = 1 << 0,
            SYS_ERROR_FLAG_CONFIGURATION = 1 << 1,
            SYS_ERROR_FLAG_ETH_LINK_DOWN = 1 << 2,
            SYS_ERROR_FLAG_IP_UNAVAILABLE = 1 << 3,
            SYS_ERROR_FLAG_SELF_TEST_FAILED = 1 << 4,
            SYS_ERROR_FLAG_ALARM_BUTTON_STUCK = 1 << 5,
            SYS_ERROR_FLAG_SIP_REGISTERED = 1 << 6,
            SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN = 1 << 7,
            /// <summary>
            /// The highest bit, 1 &lt;&lt; 8 = 256, so the nine flags fit in the low nine bits; all
            /// nine set gives 511.
            /// </summary>
            SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION = 1 << 8,
        }

        /// <summary>
        /// Raised once for each property whose value actually changes, with that property's name in
        /// the event arguments; a set that leaves the value unchanged raises nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All setters share this: it compares, stores and then notifies, so a handler reading the
        /// property already sees the new value.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            // EqualityComparer<T>.Default compares ints and bools by value and strings by content,
            // so a new string with the same text is no change, and null to null is no change
            // either.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fields start at their defaults (0, false, null); because Set raises nothing for an
        /// unchanged value, a first reading of 0 here, or of false for a State flag, raises no
        /// event, so listeners must read the starting value themselves.
        /// </summary>
        private int _coreState;
        /// <summary>
        /// Each name string passed to Set must match its property name exactly, since listeners and
        /// the view models match on it; a misspelt string raises an event that no binding answers.
        /// </summary>
        public int CoreState { get { return _coreState; } set { Set(ref _coreState, value, "CoreState"); } }

        /// <summary>
        /// The three file system values are stored as reported; nothing here checks that used and
        /// free add up to total.
        /// </summary>
        private int _fsFreeSpace;
        public int FsFreeSpace { get { return _fsFreeSpace; } set { Set(ref _fsFreeSpace, value, "FsFreeSpace"); } }

        private int _fsUsedSpace;
        public int FsUsedSpace { get { return _fsUsedSpace; } set { Set(ref _fsUsedSpace, value, "FsUsedSpace"); } }

        private int _fsTotalSpace;
        public int FsTotalSpace { get { return _fsTotalSpace; } set { Set(ref _fsTotalSpace, value, "FsTotalSpace"); } }

        /// <summary>
        /// The four Extl values are plain ints as given; no decoding of type, capabilities or state
        /// is done here.
        /// </summary>
        private int _extlType;
        public int ExtlType { get { return _extlType; } set { Set(ref _extlType, value, "ExtlType"); } }

        private int _extlCapabilities;
        public int ExtlCapabilities { get { return _extlCapabilities; } set { Set(ref _extlCapabilities, value, "ExtlCapabilities"); } }

        private int _extlState;
        public int ExtlState { get { return _extlState; } set { Set(ref _extlState, value, "ExtlState"); } }

        private int _extlStateEx;
        public int ExtlStateEx { get { return _extlStateEx; } set { Set(ref _extlStateEx, value, "ExtlStateEx"); } }

        /// <summary>
        /// GSM text values stay null until first set; setting one to an empty string then raises an
        /// event, since null and empty differ.
        /// </summary>
        private string _gsmOperator;
        public string GsmOperator { get { return _gsmOperator; } set { Set(ref _gsmOperator, value, "GsmOperator"); } }

        private string _gsmOperatorId;
        public string GsmOperatorId { get { return _gsmOperatorId; } set { Set(ref _gsmOperatorId, value, "GsmOperatorId"); } }

        private string _gsmImsi;
        public string GsmImsi { get { return _gsmImsi; } set { Set(ref _gsmImsi, value, "GsmImsi"); } }

        private string _gsmImei;
        public string GsmImei { get { return _gsmImei; } set { Set(ref _gsmImei, value, "GsmImei"); } }

        private string _gsmIccid;
        public string GsmIccid { get { return _gsmIccid; } set { Set(ref _gsmIccid, value, "GsmIccid"); } }

        private int _gsmSignal;
        public int GsmSignal { get { return _gsmSignal; } set { Set(ref _gsmSignal, value, "GsmSignal"); } }

        private bool _gsmSimLock;
        public bool GsmSimLock { get { return _gsmSimLock; } set { Set(ref _gsmSimLock, value, "GsmSimLock"); } }

        private string _gsmIpAddress;
        public string GsmIpAddress { get { return _gsmIpAddress; } set { Set(ref _gsmIpAddress, value, "GsmIpAddress"); } }

        private string _gsmModuleManuf;
        public string GsmModuleManuf { get { return _gsmModuleManuf; } set { Set(ref _gsmModuleManuf, value, "GsmModuleManuf"); } }

        private string _gsmModuleType;
        public string GsmModuleType { get { return _gsmModuleType; } set { Set(ref _gsmModuleType, value, "GsmModuleType"); } }

        private string _gsmModuleFwVer;
        public string GsmModuleFwVer { get { return _gsmModuleFwVer; } set { Set(ref _gsmModuleFwVer, value, "GsmModuleFwVer"); } }

        private int _gsmTechnology;
        public int GsmTechnology { get { return _gsmTechnology; } set { Set(ref _gsmTechnology, value, "GsmTechnology"); } }

        /// <summary>
        /// Battery values are ints with no range check; any value, negative included, is stored and
        /// announced if it differs.
        /// </summary>
        private int _pwrBattVoltage;
        public int PwrBattVoltage { get { return _pwrBattVoltage; } set { Set(ref _pwrBattVoltage, value, "PwrBattVoltage"); } }

        private int _pwrBattCapacity;
        public int PwrBattCapacity { get { return _pwrBattCapacity; } set { Set(ref _pwrBattCapacity, value, "PwrBattCapacity"); } }

        private int _pwrBattAge;
        public int PwrBattAge { get { return _pwrBattAge; } set { Set(ref _pwrBattAge, value, "PwrBattAge"); } }

        private int _pwrBattCurrent;
        public int PwrBattCurrent { get { return _pwrBattCurrent; } set { Set(ref _pwrBattCurrent, value, "PwrBattCurrent"); } }

        private int _pwrBattTimeEst;
        public int PwrBattTimeEst { get { return _pwrBattTimeEst; } set { Set(ref _pwrBattTimeEst, value, "PwrBattTimeEst"); } }

        private int _pwrBattState;
        public int PwrBattState { get { return _pwrBattState; } set { Set(ref _pwrBattState, value, "PwrBattState"); } }

        /// <summary>
        /// IP settings are kept as text, so the same address written differently, such as with
        /// extra spaces, counts as a change.
        /// </summary>
        private string _ipAddress;
        public string IpAddress { get { return _ipAddress; } set { Set(ref _ipAddress, value, "IpAddress"); } }

        private string _ipNetmask;
        public string IpNetmask { get { return _ipNetmask; } set { Set(ref _ipNetmask, value, "IpNetmask"); } }

        private string _ipGw;
        public string IpGw { get { return _ipGw; } set { Set(ref _ipGw, value, "IpGw"); } }

        private string _ipDns;
        public string IpDns { get { return _ipDns; } set { Set(ref _ipDns, value, "IpDns"); } }

        /// <summary>
        /// The error flags are held as a string; this class does not turn the text into
        /// SYS_ERROR_FLAGS_LIP bits.
        /// </summary>
        private string _sysErrorFlags;
        public string SysErrorFlags { get { return _sysErrorFlags; } set { Set(ref _sysErrorFlags, value, "SysErrorFlags"); } }

        /// <summary>
        /// IO module n, 0 to 7, has State, In and Out; the view models build names such as
        /// "IOModule3In" from n, so all eight sets must keep this exact pattern. Here n counts from
        /// 0, while IOModuleModel.Idx counts from 1.
        /// </summary>
        private bool _iOModule0State;
        public bool IOModule0State { get { return _iOModule0State; } set { Set(ref _iOModule0State, value, "IOModule0State"); } }

        private int _iOModule0In;
        public int IOModule0In { get { return _iOModule0In; } set { Set(ref _iOModule0In, value, "IOModule0In"); } }

        private int _iOModule0Out;
        public int IOModule0Out { get { return _iOModule0Out; } set { Set(ref _iOModule0Out, value, "IOModule0Out"); } }

        private bool _iOModule1State;
        public bool IOModule1State { get { return _iOModule1State; } set { Set(ref _iOModule1State, value, "IOModule1State"); } }

        private int _iOModule1In;
        public int IOModule1In { get { return _iOModule1In; } set { Set(ref _iOModule1In, value, "IOModule1In"); } }

        private int _iOModule1Out;
        public int IOModule1Out { get { return _iOModule1Out; } set { Set(ref _iOModule1Out, value, "IOModule1Out"); } }

        private bool _iOModule2State;
        public bool IOModule2State { get { return _iOModule2State; } set { Set(ref _iOModule2State, value, "IOModule2State"); } }

        private int _iOModule2In;
        public int IOModule2In { get { return _iOModule2In; } set { Set(ref _iOModule2In, value, "IOModule2In"); } }

        private int _iOModule2Out;
        public int IOModule2Out { get { return _iOModule2Out; } set { Set(ref _iOModule2Out, value, "IOModule2Out"); } }

        private bool _iOModule3State;
        public bool IOModule3State { get { return _iOModule3State; } set { Set(ref _iOModule3State, value, "IOModule3State"); } }

        private int _iOModule3In;
        public int IOModule3In { get { return _iOModule3In; } set { Set(ref _iOModule3In, value, "IOModule3In"); } }

        private int _iOModule3Out;
        public int IOModule3Out { get { return _iOModule3Out; } set { Set(ref _iOModule3Out, value, "IOModule3Out"); } }

        /// <summary>
        /// Modules 4 to 7 follow the same pattern; leaving one out would make a name lookup for
        /// that index find no property.
        /// </summary>
        private bool _iOModule4State;
        public bool IOModule4State { get { return _iOModule4State; } set { Set(ref _iOModule4State, value, "IOModule4State"); } }

        private int _iOModule4In;
        public int IOModule4In { get { return _iOModule4In; } set { Set(ref _iOModule4In, value, "IOModule4In"); } }

        private int _iOModule4Out;
        public int IOModule4Out { get { return _iOModule4Out; } set { Set(ref _iOModule4Out, value, "IOModule4Out"); } }

        private bool _iOModule5State;
        public bool IOModule5State { get { return _iOModule5State; } set { Set(ref _iOModule5State, value, "IOModule5State"); } }

        private int _iOModule5In;
        public int IOModule5In { get { return _iOModule5In; } set { Set(ref _iOModule5In, value, "IOModule5In"); } }

        private int _iOModule5Out;
        public int IOModule5Out { get { return _iOModule5Out; } set { Set(ref _iOModule5Out, value, "IOModule5Out"); } }

        private bool _iOModule6State;
        public bool IOModule6State { get { return _iOModule6State; } set { Set(ref _iOModule6State, value, "IOModule6State"); } }

        private int _iOModule6In;
        public int IOModule6In { get { return _iOModule6In; } set { Set(ref _iOModule6In, value, "IOModule6In"); } }

        private int _iOModule6Out;
        public int IOModule6Out { get { return _iOModule6Out; } set { Set(ref _iOModule6Out, value, "IOModule6Out"); } }

        private bool _iOModule7State;
        public bool IOModule7State { get { return _iOModule7State; } set { Set(ref _iOModule7State, value, "IOModule7State"); } }

        private int _iOModule7In;
        public int IOModule7In { get { return _iOModule7In; } set { Set(ref _iOModule7In, value, "IOModule7In"); } }

        private int _iOModule7Out;
        public int IOModule7Out { get { return _iOModule7Out; } set { Set(ref _iOModule7Out, value, "IOModule7Out"); } }

        /// <summary>
        /// Camera n, 0 to 7, has only a state flag, found by the name "Camera" + n + "State".
        /// </summary>
        private bool _camera0State;
        public bool Camera0State { get { return _camera0State; } set { Set(ref _camera0State, value, "Camera0State"); } }

        private bool _camera1State;
        public bool Camera1State { get { return _camera1State; } set { Set(ref _camera1State, value, "Camera1State"); } }

        private bool _camera2State;
        public bool Camera2State { get { return _camera2State; } set { Set(ref _camera2State, value, "Camera2State"); } }

        private bool _camera3State;
        public bool Camera3State { get { return _camera3State; } set { Set(ref _camera3State, value, "Camera3State"); } }

        private bool _camera4State;
        public bool Camera4State { get { return _camera4State; } set { Set(ref _camera4State, value, "Camera4State"); } }

        private bool _camera5State;
        public bool Camera5State { get { return _camera5State; } set { Set(ref _camera5State, value, "Camera5State"); } }

        private bool _camera6State;
        public bool Camera6State { get { return _camera6State; } set { Set(ref _camera6State, value, "Camera6State"); } }

        private bool _camera7State;
        /// <summary>
        /// The last camera, n = 7, makes eight, as with the IO modules; a ninth would need its own
        /// field and property in the same form.
        /// </summary>
        public bool Camera7State { get { return _camera7State; } set { Set(ref _camera7State, value, "Camera7State"); } }
    }
}
