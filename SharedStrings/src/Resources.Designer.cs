namespace SharedStrings {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SharedStrings.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        
        public static string ActionScript {
            get {
                return ResourceManager.GetString("ActionScript", resourceCulture);
            }
        }
        
        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }
        
        public static string Activated {
            get {
                return ResourceManager.GetString("Activated", resourceCulture);
            }
        }
        
        public static string ActivateMonitor {
            get {
                return ResourceManager.GetString("ActivateMonitor", resourceCulture);
            }
        }
        
        public static string ActivateRescueFunction {
            get {
                return ResourceManager.GetString("ActivateRescueFunction", resourceCulture);
            }
        }
        
        public static string Activation {
            get {
                return ResourceManager.GetString("Activation", resourceCulture);
            }
        }
        
        public static string ActivationAction {
            get {
                return ResourceManager.GetString("ActivationAction", resourceCulture);
            }
        }
        
        public static string ActivationColor {
            get {
                return ResourceManager.GetString("ActivationColor", resourceCulture);
            }
        }
        
        public static string ActivationMode {
            get {
                return ResourceManager.GetString("ActivationMode", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AddAction {
            get {
                return ResourceManager.GetString("AddAction", resourceCulture);
            }
        }
        
        public static string AddBehavior {
            get {
                return ResourceManager.GetString("AddBehavior", resourceCulture);
            }
        }
        
        public static string AdditionalModules {
            get {
                return ResourceManager.GetString("AdditionalModules", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddTrigger {
            get {
                return ResourceManager.GetString("AddTrigger", resourceCulture);
            }
        }
        
        public static string AddUser {
            get {
                return ResourceManager.GetString("AddUser", resourceCulture);
            }
        }
        
        public static string Advanced_settings {
            get {
                return ResourceManager.GetString("Advanced_settings", resourceCulture);
            }
        }
        
        public static string Agent {
            get {
                return ResourceManager.GetString("Agent", resourceCulture);
            }
        }
        
        public static string AlarmCall {
            get {
                return ResourceManager.GetString("AlarmCall", resourceCulture);
            }
        }
        
        public static string AlarmCallResponseType {
            get {
                return ResourceManager.GetString("AlarmCallResponseType", resourceCulture);
            }
        }
        
        public static string AlarmCalls {
            get {
                return ResourceManager.GetString("AlarmCalls", resourceCulture);
            }
        }
        
        public static string Alarms_CallsView_CallLength {
            get {
                return ResourceManager.GetString("Alarms_CallsView_CallLength", resourceCulture);
            }
        }
        
        public static string Android_AppName {
            get {
                return ResourceManager.GetString("Android_AppName", resourceCulture);
            }
        }
        
        public static string Android_Configuration_Configuration {
            get {
                return ResourceManager.GetString("Android_Configuration_Configuration", resourceCulture);
            }
        }
        
        public static string Android_Configuration_DownDiscardConfig {
            get {
                return ResourceManager.GetString("Android_Configuration_DownDiscardConfig", resourceCulture);
            }
        }
        
        public static string Android_Configuration_DownloadInfo {
            get {
                return ResourceManager.GetString("Android_Configuration_DownloadInfo", resourceCulture);
            }
        }
        
        public static string Android_Configuration_LoadConfig {
            get {
                return ResourceManager.GetString("Android_Configuration_LoadConfig", resourceCulture);
            }
        }
        
        public static string Android_Configuration_LoadConfigFailed {
            get {
                return ResourceManager.GetString("Android_Configuration_LoadConfigFailed", resourceCulture);
            }
        }
        
        public static string Android_Configuration_LoadConfigFinished {
            get {
                return ResourceManager.GetString("Android_Configuration_LoadConfigFinished", resourceCulture);
            }
        }
        
        public static string Android_Configuration_LoadConfigStarted {
            get {
                return ResourceManager.GetString("Android_Configuration_LoadConfigStarted", resourceCulture);
            }
        }
        
        public static string Android_Configuration_NoHelp {
            get {
                return ResourceManager.GetString("Android_Configuration_NoHelp", resourceCulture);
            }
        }
        
        public static string Android_Configuration_SaveConfig {
            get {
                return ResourceManager.GetString("Android_Configuration_SaveConfig", resourceCulture);
            }
        }
        
        public static string Android_Configuration_SaveConfigFailed {
            get {
                return ResourceManager.GetString("Android_Configuration_SaveConfigFailed", resourceCulture);
            }
        }
        
        public static string Android_Configuration_SaveConfigStarted {
            get {
                return ResourceManager.GetString("Android_Configuration_SaveConfigStarted", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_CantConnectToDevice {
            get {
                return ResourceManager.GetString("Android_MainActivity_CantConnectToDevice", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_DeviceDetached {
            get {
                return ResourceManager.GetString("Android_MainActivity_DeviceDetached", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_DiffProtocolVersion {
            get {
                return ResourceManager.GetString("Android_MainActivity_DiffProtocolVersion", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_Login {
            get {
                return ResourceManager.GetString("Android_MainActivity_Login", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_MainMenu {
            get {
                return ResourceManager.GetString("Android_MainActivity_MainMenu", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_Password {
            get {
                return ResourceManager.GetString("Android_MainActivity_Password", resourceCulture);
            }
        }
        
        public static string Android_MainActivity_WrongPassword {
            get {
                return ResourceManager.GetString("Android_MainActivity_WrongPassword", resourceCulture);
            }
        }
        
        public static string Android_MainMenu_Configuration {
            get {
                return ResourceManager.GetString("Android_MainMenu_Configuration", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_ConnAddressTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_ConnAddressTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_ConnBtnTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_ConnBtnTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_ConnNameTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_ConnNameTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_ConnPortTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_ConnPortTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_CreateConnTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_CreateConnTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_CreateGroupTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_CreateGroupTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_DeleteConnTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_DeleteConnTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_DelSel {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_DelSel", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_Lift8ConnAddressTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_Lift8ConnAddressTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_Lift8ConnPortTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_Lift8ConnPortTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_LiftIPConnAddressTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_LiftIPConnAddressTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_LiftIPConnPortTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_LiftIPConnPortTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_NewConn {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_NewConn", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_NewGrp {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_NewGrp", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_PasswordTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_PasswordTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_TCPConnTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_TCPConnTip", resourceCulture);
            }
        }
        
        public static string AppLib_ConnectView_UsernameTip {
            get {
                return ResourceManager.GetString("AppLib_ConnectView_UsernameTip", resourceCulture);
            }
        }
        
        public static string AppNameCommunicator {
            get {
                return ResourceManager.GetString("AppNameCommunicator", resourceCulture);
            }
        }
        
        public static string AppNameControlPanel {
            get {
                return ResourceManager.GetString("AppNameControlPanel", resourceCulture);
            }
        }
        
        public static string AppNameServiceTool {
            get {
                return ResourceManager.GetString("AppNameServiceTool", resourceCulture);
            }
        }
        
        public static string AppNameServiceToolIP {
            get {
                return ResourceManager.GetString("AppNameServiceToolIP", resourceCulture);
            }
        }
        
        public static string AudioUnitPosition {
            get {
                return ResourceManager.GetString("AudioUnitPosition", resourceCulture);
            }
        }
        
        public static string AuthorizationError {
            get {
                return ResourceManager.GetString("AuthorizationError", resourceCulture);
            }
        }
        
        public static string AuthorizationHostError {
            get {
                return ResourceManager.GetString("AuthorizationHostError", resourceCulture);
            }
        }
        
        public static string AuthorizationLicError {
            get {
                return ResourceManager.GetString("AuthorizationLicError", resourceCulture);
            }
        }
        
        public static string AuthorizationLicSuggestion {
            get {
                return ResourceManager.GetString("AuthorizationLicSuggestion", resourceCulture);
            }
        }
        
        public static string AuthorizationSuggestion {
            get {
                return ResourceManager.GetString("AuthorizationSuggestion", resourceCulture);
            }
        }
        
        public static string AuthorizationSuggestionServiceTool {
            get {
                return ResourceManager.GetString("AuthorizationSuggestionServiceTool", resourceCulture);
            }
        }
        
        public static string AuthorizationType {
            get {
                return ResourceManager.GetString("AuthorizationType", resourceCulture);
            }
        }
        
        public static string AuthType {
            get {
                return ResourceManager.GetString("AuthType", resourceCulture);
            }
        }
        
        public static string AvailableDispatchers {
            get {
                return ResourceManager.GetString("AvailableDispatchers", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Beep {
            get {
                return ResourceManager.GetString("Beep", resourceCulture);
            }
        }
        
        public static string Behaviors {
            get {
                return ResourceManager.GetString("Behaviors", resourceCulture);
            }
        }
        
        public static string Blocked {
            get {
                return ResourceManager.GetString("Blocked", resourceCulture);
            }
        }
        
        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        public static string BUSY_OR_NOT_HANDLED {
            get {
                return ResourceManager.GetString("BUSY_OR_NOT_HANDLED", resourceCulture);
            }
        }
        
        public static string BusyProgressDone {
            get {
                return ResourceManager.GetString("BusyProgressDone", resourceCulture);
            }
        }
        
        public static string Call {
            get {
                return ResourceManager.GetString("Call", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call agent server.
        /// </summary>
        public static string CallAgentServer {
            get {
                return ResourceManager.GetString("CallAgentServer", resourceCulture);
            }
        }
        
        public static string CallCompletedElsewhereNote {
            get {
                return ResourceManager.GetString("CallCompletedElsewhereNote", resourceCulture);
            }
        }
        
        public static string CalledNum {
            get {
                return ResourceManager.GetString("CalledNum", resourceCulture);
            }
        }
        
        public static string CallLength {
            get {
                return ResourceManager.GetString("CallLength", resourceCulture);
            }
        }
        
        public static string Calls {
            get {
                return ResourceManager.GetString("Calls", resourceCulture);
            }
        }
        
        public static string CallStateCalling {
            get {
                return ResourceManager.GetString("CallStateCalling", resourceCulture);
            }
        }
        
        public static string CallStateCompletedElsewhere {
            get {
                return ResourceManager.GetString("CallStateCompletedElsewhere", resourceCulture);
            }
        }
        
        public static string CallStateMissed {
            get {
                return ResourceManager.GetString("CallStateMissed", resourceCulture);
            }
        }
        
        public static string CallStateNone {
            get {
                return ResourceManager.GetString("CallStateNone", resourceCulture);
            }
        }
        
        public static string CallStateNotAccepted {
            get {
                return ResourceManager.GetString("CallStateNotAccepted", resourceCulture);
            }
        }
        
        public static string CallStateRinging {
            get {
                return ResourceManager.GetString("CallStateRinging", resourceCulture);
            }
        }
        
        public static string CallStateTransferred {
            get {
                return ResourceManager.GetString("CallStateTransferred", resourceCulture);
            }
        }
        
        public static string CallsViewShowInternalCalls {
            get {
                return ResourceManager.GetString("CallsViewShowInternalCalls", resourceCulture);
            }
        }
        
        public static string Camera {
            get {
                return ResourceManager.GetString("Camera", resourceCulture);
            }
        }
        
        public static string CameraConfiguration {
            get {
                return ResourceManager.GetString("CameraConfiguration", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerDate {
            get {
                return ResourceManager.GetString("CameraImagePlayerDate", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerList {
            get {
                return ResourceManager.GetString("CameraImagePlayerList", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerOpenDir {
            get {
                return ResourceManager.GetString("CameraImagePlayerOpenDir", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerOpenEmpty {
            get {
                return ResourceManager.GetString("CameraImagePlayerOpenEmpty", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerOpenEmptySugg {
            get {
                return ResourceManager.GetString("CameraImagePlayerOpenEmptySugg", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerOpenError {
            get {
                return ResourceManager.GetString("CameraImagePlayerOpenError", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerOpenErrorSugg {
            get {
                return ResourceManager.GetString("CameraImagePlayerOpenErrorSugg", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerPlayError {
            get {
                return ResourceManager.GetString("CameraImagePlayerPlayError", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerPlayErrorSugg {
            get {
                return ResourceManager.GetString("CameraImagePlayerPlayErrorSugg", resourceCulture);
            }
        }
        
        public static string CameraImagePlayerVelocity {
            get {
                return ResourceManager.GetString("CameraImagePlayerVelocity", resourceCulture);
            }
        }
        
        public static string Cameras {
            get {
                return ResourceManager.GetString("Cameras", resourceCulture);
            }
        }
        
        public static string CamUrl {
            get {
                return ResourceManager.GetString("CamUrl", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CannotComputeCrc {
            get {
                return ResourceManager.GetString("CannotComputeCrc", resourceCulture);
            }
        }
        
        public static string CannotDownloadScheme {
            get {
                return ResourceManager.GetString("CannotDownloadScheme", resourceCulture);
            }
        }
        
        public static string CannotUploadSettings {
            get {
                return ResourceManager.GetString("CannotUploadSettings", resourceCulture);
            }
        }
        
        public static string CantOpenTunnel {
            get {
                return ResourceManager.GetString("CantOpenTunnel", resourceCulture);
            }
        }
        
        public static string Car {
            get {
                return ResourceManager.GetString("Car", resourceCulture);
            }
        }
        
        public static string Cfg {
            get {
                return ResourceManager.GetString("Cfg", resourceCulture);
            }
        }
        
        public static string Cfg_OptionAdded {
            get {
                return ResourceManager.GetString("Cfg_OptionAdded", resourceCulture);
            }
        }
        
        public static string Cfg_OptionRemoved {
            get {
                return ResourceManager.GetString("Cfg_OptionRemoved", resourceCulture);
            }
        }
        
        public static string Cfg_OptionTruncated {
            get {
                return ResourceManager.GetString("Cfg_OptionTruncated", resourceCulture);
            }
        }
        
        public static string Cfg_OptionTruncatedShort {
            get {
                return ResourceManager.GetString("Cfg_OptionTruncatedShort", resourceCulture);
            }
        }
        
        public static string CfgEditorHeader {
            get {
                return ResourceManager.GetString("CfgEditorHeader", resourceCulture);
            }
        }
        
        public static string CfgFactoryCfg {
            get {
                return ResourceManager.GetString("CfgFactoryCfg", resourceCulture);
            }
        }
        
        public static string CfgForCu {
            get {
                return ResourceManager.GetString("CfgForCu", resourceCulture);
            }
        }
        
        public static string CfgLoadedSuccessfullyRemovedFromScript {
            get {
                return ResourceManager.GetString("CfgLoadedSuccessfullyRemovedFromScript", resourceCulture);
            }
        }
        
        public static string CfgSavedSuccessfully {
            get {
                return ResourceManager.GetString("CfgSavedSuccessfully", resourceCulture);
            }
        }
        
        public static string CfgSavedSuccessfullyRemovedFromScript {
            get {
                return ResourceManager.GetString("CfgSavedSuccessfullyRemovedFromScript", resourceCulture);
            }
        }
        
        public static string CheckingCallPeriodicity {
            get {
                return ResourceManager.GetString("CheckingCallPeriodicity", resourceCulture);
            }
        }
        
        public static string CheckingCallResponseType {
            get {
                return ResourceManager.GetString("CheckingCallResponseType", resourceCulture);
            }
        }
        
        public static string CheckingCalls {
            get {
                return ResourceManager.GetString("CheckingCalls", resourceCulture);
            }
        }
        
        public static string CheckingCallTimeoutInterval {
            get {
                return ResourceManager.GetString("CheckingCallTimeoutInterval", resourceCulture);
            }
        }
        
        public static string CheckScript {
            get {
                return ResourceManager.GetString("CheckScript", resourceCulture);
            }
        }
        
        public static string CheckSureTheFileIsNotOpenInAnotherProgram {
            get {
                return ResourceManager.GetString("CheckSureTheFileIsNotOpenInAnotherProgram", resourceCulture);
            }
        }
        
        public static string ClearSelection {
            get {
                return ResourceManager.GetString("ClearSelection", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CloseApp {
            get {
                return ResourceManager.GetString("CloseApp", resourceCulture);
            }
        }
        
        public static string CloseAppQuestion {
            get {
                return ResourceManager.GetString("CloseAppQuestion", resourceCulture);
            }
        }
        
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        public static string COMMUNICATION_NOT_FINISHED {
            get {
                return ResourceManager.GetString("COMMUNICATION_NOT_FINISHED", resourceCulture);
            }
        }
        
        public static string Communicator_AlwaysOnTop {
            get {
                return ResourceManager.GetString("Communicator_AlwaysOnTop", resourceCulture);
            }
        }
        
        public static string Communicator_Notifications {
            get {
                return ResourceManager.GetString("Communicator_Notifications", resourceCulture);
            }
        }
        
        public static string Communicator_ShowNotificationBalloon {
            get {
                return ResourceManager.GetString("Communicator_ShowNotificationBalloon", resourceCulture);
            }
        }
        
        public static string Communicator_VideoWindow {
            get {
                return ResourceManager.GetString("Communicator_VideoWindow", resourceCulture);
            }
        }
        
        public static string Communicator_VideoWindowCoordX {
            get {
                return ResourceManager.GetString("Communicator_VideoWindowCoordX", resourceCulture);
            }
        }
        
        public static string Communicator_VideoWindowCoordY {
            get {
                return ResourceManager.GetString("Communicator_VideoWindowCoordY", resourceCulture);
            }
        }
        
        public static string Communicator_VideoWindowHeight {
            get {
                return ResourceManager.GetString("Communicator_VideoWindowHeight", resourceCulture);
            }
        }
        
        public static string Communicator_VideoWindowWidth {
            get {
                return ResourceManager.GetString("Communicator_VideoWindowWidth", resourceCulture);
            }
        }
        
        public static string Communicator_Window {
            get {
                return ResourceManager.GetString("Communicator_Window", resourceCulture);
            }
        }
        
        public static string CommunicatorBalloon_ShowBalloon {
            get {
                return ResourceManager.GetString("CommunicatorBalloon_ShowBalloon", resourceCulture);
            }
        }
        
        public static string Compact {
            get {
                return ResourceManager.GetString("Compact", resourceCulture);
            }
        }
        
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        public static string Compression {
            get {
                return ResourceManager.GetString("Compression", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_018 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_018", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_028 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_028", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_029 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_029", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_071 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_071", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_072 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_072", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_073 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_073", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_074 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_074", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_075 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_075", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_076 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_076", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_078 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_078", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_088 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_088", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1001 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1001", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1002 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1002", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1003 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1003", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1004 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1004", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1100 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1100", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1101 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1101", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1102 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1102", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1103 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1103", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1104 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1104", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1105 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1105", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1106 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1106", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1107 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1107", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1108 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1108", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1109 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1109", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_111 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_111", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1110 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1110", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1111 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1111", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1112 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1112", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1113 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1113", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1114 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1114", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1115 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1115", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_112 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_112", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_113 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_113", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_114 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_114", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_115 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_115", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1150 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1150", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1151 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1151", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_116 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_116", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1160 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1160", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1165 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1165", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_121 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_121", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_122 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_122", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_123 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_123", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1230 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1230", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1231 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1231", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1232 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1232", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_1234 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_1234", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_124 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_124", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_125 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_125", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_126 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_126", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_171 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_171", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_172 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_172", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_173 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_173", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_174 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_174", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_175 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_175", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_176 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_176", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_181 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_181", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_182 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_182", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_183 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_183", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_184 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_184", resourceCulture);
            }
        }
    }
}
