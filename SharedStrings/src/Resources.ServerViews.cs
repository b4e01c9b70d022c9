/*
 * Serves the display text for the server-side views and view models as static read-only string
 * properties. Each property looks up one fixed key through the class's shared ResourceManager,
 * passing the class-wide resourceCulture. Nothing is cached or held here apart from those two
 * shared members, so every read repeats the lookup and reflects whatever resourceCulture holds at
 * that moment. Each key literal is spelled exactly like the property that returns it, so callers
 * bind by property name while the resource data is keyed by that string.
 */
namespace SharedStrings {
    public partial class Resources {
        
        /// <summary>
        /// The key literal repeats the property name character for character. Renaming the property
        /// without also changing the literal and the matching entry in the resource data breaks
        /// that link. The compiler cannot catch this, because the key is only a string.
        /// </summary>
        public static string Server_CallServerView_ErrorCallSolved {
            // Only a getter is declared, so callers cannot change this text through the class.
            // Different text means editing the resource entry for the key, or supplying it for
            // another culture.
            get {
                // The lookup runs on each read rather than once at startup. resourceCulture is
                // passed explicitly on every call, so text read after that field changes comes
                // from the new culture without any reload here.
                return ResourceManager.GetString("Server_CallServerView_ErrorCallSolved", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrorCallType and ErrorCallSolved are separate keys with separate entries. Editing the
        /// text for one leaves the other unchanged, even though they share the ErrorCall segment.
        /// </summary>
        public static string Server_CallServerView_ErrorCallType {
            get {
                return ResourceManager.GetString("Server_CallServerView_ErrorCallType", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_FieldsAreEmpty {
            get {
                return ResourceManager.GetString("Server_CallServerView_FieldsAreEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// FillFields comes after FieldsAreEmpty because the members are ordered by key, ignoring
        /// case: "fie" sorts before "fil". New members placed by the same rule keep each view's
        /// keys together.
        /// </summary>
        public static string Server_CallServerView_FillFields {
            get {
                return ResourceManager.GetString("Server_CallServerView_FillFields", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_LinesList {
            get {
                return ResourceManager.GetString("Server_CallServerView_LinesList", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_LocalPort {
            get {
                return ResourceManager.GetString("Server_CallServerView_LocalPort", resourceCulture);
            }
        }
        
        /// <summary>
        /// The segment is spelled "Rtp" here but "RTPMode" further down, and "SIPTransport" and
        /// "TimeForDTMF" also use capitals. The literal is passed exactly as written, so making the
        /// casing uniform also changes the key that GetString receives, and the resource data has
        /// to match it.
        /// </summary>
        public static string Server_CallServerView_LocalRtpPort {
            get {
                return ResourceManager.GetString("Server_CallServerView_LocalRtpPort", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_LogToFile {
            get {
                return ResourceManager.GetString("Server_CallServerView_LogToFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// LogToFileReboot is a whole key of its own, not LogToFile plus a suffix. Each getter asks
        /// for one complete name, so a missing LogToFileReboot entry gets no help from LogToFile.
        /// </summary>
        public static string Server_CallServerView_LogToFileReboot {
            get {
                return ResourceManager.GetString("Server_CallServerView_LogToFileReboot", resourceCulture);
            }
        }
        
        /// <summary>
        /// MaximumCalls and MaximumLines are two separate entries. The shared "Maximum" start only
        /// decides their position, where "c" sorts before "l".
        /// </summary>
        public static string Server_CallServerView_MaximumCalls {
            get {
                return ResourceManager.GetString("Server_CallServerView_MaximumCalls", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_MaximumLines {
            get {
                return ResourceManager.GetString("Server_CallServerView_MaximumLines", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_OutgoingCalls {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCalls", resourceCulture);
            }
        }
        
        /// <summary>
        /// These OutgoingCalls keys (MessageDest, RepeatCount, RepeatHangupIntervalInSec,
        /// RepeatIntervalInSec, RepeatMessage) follow the ordering rule. RepeatHangupIntervalInSec
        /// comes before RepeatIntervalInSec because "h" sorts before "i".
        /// </summary>
        public static string Server_CallServerView_OutgoingCallsMessageDest {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsMessageDest", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_OutgoingCallsRepeatCount {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsRepeatCount", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_OutgoingCallsRepeatHangupIntervalInSec {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsRepeatHangupIntervalInSec", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_OutgoingCallsRepeatIntervalInSec {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsRepeatIntervalInSec", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_OutgoingCallsRepeatMessage {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsRepeatMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Help key is looked up on its own like any other. Reading OutgoingCallsRepeatMessage
        /// does not also fetch this text, so a caller needs both properties to get both strings.
        /// </summary>
        public static string Server_CallServerView_OutgoingCallsRepeatMessageHelp {
            get {
                return ResourceManager.GetString("Server_CallServerView_OutgoingCallsRepeatMessageHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// The order Registered, RegistrationTimeout, RegResult holds only when case is ignored.
        /// Compared case-insensitively, "regi" sorts before "regr". In a strict ordinal compare the
        /// capital R of RegResult would sort first. This shows the member order is
        /// case-insensitive.
        /// </summary>
        public static string Server_CallServerView_Registered {
            get {
                return ResourceManager.GetString("Server_CallServerView_Registered", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_RegistrationTimeout {
            get {
                return ResourceManager.GetString("Server_CallServerView_RegistrationTimeout", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_RegResult {
            get {
                return ResourceManager.GetString("Server_CallServerView_RegResult", resourceCulture);
            }
        }
        
        /// <summary>
        /// RowError and its Domain, Password and Username variants are four separate keys. RowError
        /// sorts first because a shorter key that is a prefix of a longer one comes before it.
        /// </summary>
        public static string Server_CallServerView_RowError {
            get {
                return ResourceManager.GetString("Server_CallServerView_RowError", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_RowErrorDomain {
            get {
                return ResourceManager.GetString("Server_CallServerView_RowErrorDomain", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_RowErrorPassword {
            get {
                return ResourceManager.GetString("Server_CallServerView_RowErrorPassword", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_RowErrorUsername {
            get {
                return ResourceManager.GetString("Server_CallServerView_RowErrorUsername", resourceCulture);
            }
        }
        
        /// <summary>
        /// RTPMode comes after RowErrorUsername because, ignoring case, "ro" sorts before "rt". The
        /// capital letters in the literal do not affect its place in the order, only the exact key
        /// sent to the lookup.
        /// </summary>
        public static string Server_CallServerView_RTPMode {
            get {
                return ResourceManager.GetString("Server_CallServerView_RTPMode", resourceCulture);
            }
        }
        
        public static string Server_CallServerView_SIPTransport {
            get {
                return ResourceManager.GetString("Server_CallServerView_SIPTransport", resourceCulture);
            }
        }
        
        /// <summary>
        /// TimeForDTMF ends the run of CallServerView keys. From here on the keys use other view
        /// segments, still in the same case-insensitive order.
        /// </summary>
        public static string Server_CallServerView_TimeForDTMF {
            get {
                return ResourceManager.GetString("Server_CallServerView_TimeForDTMF", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConfirmMessage, ConfirmSolution and ConfirmTitle form one Message/Solution/Title set of
        /// suffixes under ClipEditViewModel. GroupsForUserView later reuses the same suffixes under
        /// its own segment, and those are different keys and entries.
        /// </summary>
        public static string Server_ClipEditViewModel_ConfirmMessage {
            get {
                return ResourceManager.GetString("Server_ClipEditViewModel_ConfirmMessage", resourceCulture);
            }
        }
        
        public static string Server_ClipEditViewModel_ConfirmSolution {
            get {
                return ResourceManager.GetString("Server_ClipEditViewModel_ConfirmSolution", resourceCulture);
            }
        }
        
        public static string Server_ClipEditViewModel_ConfirmTitle {
            get {
                return ResourceManager.GetString("Server_ClipEditViewModel_ConfirmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// ClipLength has no view segment, just "Server_" and a name. It still sorts among the
        /// others: "clipe" of ClipEditViewModel comes before "clipl".
        /// </summary>
        public static string Server_ClipLength {
            get {
                return ResourceManager.GetString("Server_ClipLength", resourceCulture);
            }
        }
        
        /// <summary>
        /// FilterWindow starts with the AlarmCall family: AlarmCall, then AlarmCallAll,
        /// AlarmCallSucc and AlarmCallUnSucc. The shortest key comes first, since it is a prefix of
        /// the rest.
        /// </summary>
        public static string Server_FilterWindow_AlarmCall {
            get {
                return ResourceManager.GetString("Server_FilterWindow_AlarmCall", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_AlarmCallAll {
            get {
                return ResourceManager.GetString("Server_FilterWindow_AlarmCallAll", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_AlarmCallSucc {
            get {
                return ResourceManager.GetString("Server_FilterWindow_AlarmCallSucc", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_AlarmCallUnSucc {
            get {
                return ResourceManager.GetString("Server_FilterWindow_AlarmCallUnSucc", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_Cancel {
            get {
                return ResourceManager.GetString("Server_FilterWindow_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// CheckCallAll, CheckCallSucc and CheckCallUnSucc have the same suffixes as the AlarmCall
        /// keys above but are separate entries. CheckingCall follows them because "checkc" sorts
        /// before "checki".
        /// </summary>
        public static string Server_FilterWindow_CheckCallAll {
            get {
                return ResourceManager.GetString("Server_FilterWindow_CheckCallAll", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_CheckCallSucc {
            get {
                return ResourceManager.GetString("Server_FilterWindow_CheckCallSucc", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_CheckCallUnSucc {
            get {
                return ResourceManager.GetString("Server_FilterWindow_CheckCallUnSucc", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_CheckingCall {
            get {
                return ResourceManager.GetString("Server_FilterWindow_CheckingCall", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_Confirm {
            get {
                return ResourceManager.GetString("Server_FilterWindow_Confirm", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_Days {
            get {
                return ResourceManager.GetString("Server_FilterWindow_Days", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled "Filtr" and must stay spelled that way in both the literal and the
        /// resource data. Changing only the property name, or only the literal, breaks the lookup.
        /// </summary>
        public static string Server_FilterWindow_Filtr {
            get {
                return ResourceManager.GetString("Server_FilterWindow_Filtr", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_ForLast {
            get {
                return ResourceManager.GetString("Server_FilterWindow_ForLast", resourceCulture);
            }
        }
        
        /// <summary>
        /// FilterWindow_LiftGroups and GroupsView_LiftGroups end with the same word but are
        /// different keys. Each view reads its own entry, and translating one does not fill in the
        /// other.
        /// </summary>
        public static string Server_FilterWindow_LiftGroups {
            get {
                return ResourceManager.GetString("Server_FilterWindow_LiftGroups", resourceCulture);
            }
        }
        
        public static string Server_FilterWindow_Reset {
            get {
                return ResourceManager.GetString("Server_FilterWindow_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        /// GlobalMapView has just this one key in this listing. It sorts after all FilterWindow
        /// keys because "gl" sorts after "fi".
        /// </summary>
        public static string Server_GlobalMapView_Filter {
            get {
                return ResourceManager.GetString("Server_GlobalMapView_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupDetailView comes before GroupsForUserView because "groupd" sorts before "groups".
        /// The plural segment makes up the rest of the Groups keys that follow.
        /// </summary>
        public static string Server_GroupDetailView_GroupList {
            get {
                return ResourceManager.GetString("Server_GroupDetailView_GroupList", resourceCulture);
            }
        }
        
        /// <summary>
        /// These three Confirm keys match the ClipEditViewModel set in suffix only. A change to one
        /// view's confirmation text needs an edit under this view's own keys.
        /// </summary>
        public static string Server_GroupsForUserView_ConfirmMessage {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_ConfirmMessage", resourceCulture);
            }
        }
        
        public static string Server_GroupsForUserView_ConfirmSolution {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_ConfirmSolution", resourceCulture);
            }
        }
        
        public static string Server_GroupsForUserView_ConfirmTitle {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_ConfirmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// SelectGroups, SelectGroupsLifts and SelectGroupsUsers are ordered with the bare key
        /// first. The two longer keys extend it and sort by "l" before "u".
        /// </summary>
        public static string Server_GroupsForUserView_SelectGroups {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_SelectGroups", resourceCulture);
            }
        }
        
        public static string Server_GroupsForUserView_SelectGroupsLifts {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_SelectGroupsLifts", resourceCulture);
            }
        }
        
        public static string Server_GroupsForUserView_SelectGroupsUsers {
            get {
                return ResourceManager.GetString("Server_GroupsForUserView_SelectGroupsUsers", resourceCulture);
            }
        }
        
        public static string Server_GroupsView_GroupsFor {
            get {
                return ResourceManager.GetString("Server_GroupsView_GroupsFor", resourceCulture);
            }
        }
        
        public static string Server_GroupsView_LiftGroups {
            get {
                return ResourceManager.GetString("Server_GroupsView_LiftGroups", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupView sorts after GroupsView, which is the reverse of what the letters alone might
        /// suggest. Ignoring case, "groups" is compared with "groupv", and "s" sorts before "v".
        /// </summary>
        public static string Server_GroupView_MultiSelect {
            get {
                return ResourceManager.GetString("Server_GroupView_MultiSelect", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImportReportView has four separate keys: Error, ImportMessage, Record and Row. Record
        /// sorts before Row because "re" comes before "ro".
        /// </summary>
        public static string Server_ImportReportView_Error {
            get {
                return ResourceManager.GetString("Server_ImportReportView_Error", resourceCulture);
            }
        }
        
        public static string Server_ImportReportView_ImportMessage {
            get {
                return ResourceManager.GetString("Server_ImportReportView_ImportMessage", resourceCulture);
            }
        }
        
        public static string Server_ImportReportView_Record {
            get {
                return ResourceManager.GetString("Server_ImportReportView_Record", resourceCulture);
            }
        }
        
        public static string Server_ImportReportView_Row {
            get {
                return ResourceManager.GetString("Server_ImportReportView_Row", resourceCulture);
            }
        }
        
        /// <summary>
        /// "Server_Lift_" comes before every "Server_LiftDetailView" key because, ignoring case,
        /// the underscore sorts before any letter. For the same reason LiftDetailView_ keys come
        /// before LiftDetailViewModel_.
        /// </summary>
        public static string Server_Lift_ChangeGroupHeader {
            get {
                return ResourceManager.GetString("Server_Lift_ChangeGroupHeader", resourceCulture);
            }
        }
        
        public static string Server_Lift_ChangeGroupMessage {
            get {
                return ResourceManager.GetString("Server_Lift_ChangeGroupMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_AddressTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_AddressTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftDetailView_AddUsers and LiftGroupView_AddUsers are distinct keys. The same goes for
        /// RemoveUsers and NotAssignedUsers in both views, so each view's text is maintained on its
        /// own.
        /// </summary>
        public static string Server_LiftDetailView_AddUsers {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_AddUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_AssignedUsers {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_AssignedUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_AvailablePlans {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_AvailablePlans", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_Calls {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_Calls", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_CheckAddress {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_CheckAddress", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_CheckingCallPerTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_CheckingCallPerTip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_CheckingCallRespTypeTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_CheckingCallRespTypeTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// HeaderDownloadImgFailed sits far from MessageDownloadImgFailed because the members sort
        /// on the start of the name, where "h" and "m" differ. A related pair can therefore be
        /// split across the listing.
        /// </summary>
        public static string Server_LiftDetailView_HeaderDownloadImgFailed {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_HeaderDownloadImgFailed", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_LiftGroup {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_LiftGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftsList2Tip comes before LiftsListTip because the digit "2" sorts before the letter
        /// "t". The digit is part of the key and must appear in the literal.
        /// </summary>
        public static string Server_LiftDetailView_LiftsList2Tip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_LiftsList2Tip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_LiftsListTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_LiftsListTip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_LiftType {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_LiftType", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_LiveMap {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_LiveMap", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_MessageDownloadImgFailed {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_MessageDownloadImgFailed", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_NameTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_NameTip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_NotAssignedUsers {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_NotAssignedUsers", resourceCulture);
            }
        }
        
        /// <summary>
        /// The outgoing-call keys in this view are OutgoingCallsActive and the
        /// OutgoingCallsCheckCall Attempts, FirstRun and NextRun keys. LiftGroupView uses the
        /// shorter OutCallsActive and bare Attempts, FirstRun and NextRun as separate entries.
        /// </summary>
        public static string Server_LiftDetailView_OutgoingCallsActive {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_OutgoingCallsActive", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_OutgoingCallsCheckCallAttempts {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_OutgoingCallsCheckCallAttempts", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_OutgoingCallsCheckCallFirstRun {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_OutgoingCallsCheckCallFirstRun", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_OutgoingCallsCheckCallNextRun {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_OutgoingCallsCheckCallNextRun", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_PosOnMapTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_PosOnMapTip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_RemoveUsers {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_RemoveUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_TypeTip {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_TypeTip", resourceCulture);
            }
        }
        
        public static string Server_LiftDetailView_ZoomLevel {
            get {
                return ResourceManager.GetString("Server_LiftDetailView_ZoomLevel", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftDetailViewModel_IdError comes after every LiftDetailView_ key. Ignoring case, the
        /// underscore after "View" sorts before the "m" of "Model".
        /// </summary>
        public static string Server_LiftDetailViewModel_IdError {
            get {
                return ResourceManager.GetString("Server_LiftDetailViewModel_IdError", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftGroupView pairs Add and Remove keys for both lifts and users: AddLifts and
        /// RemoveLifts, AddUsers and RemoveUsers. Each of the four is its own entry.
        /// </summary>
        public static string Server_LiftGroupView_AddLifts {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_AddLifts", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_AddUsers {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_AddUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_AdvancedParameters {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_AdvancedParameters", resourceCulture);
            }
        }
        
        /// <summary>
        /// Attempts, FirstRun and NextRun under LiftGroupView are separate keys from the longer
        /// OutgoingCallsCheckCall names under LiftDetailView. Text edited for one view does not
        /// appear in the other.
        /// </summary>
        public static string Server_LiftGroupView_Attempts {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_Attempts", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_FirstRun {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_FirstRun", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_LiftsInGroup {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_LiftsInGroup", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_NextRun {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_NextRun", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_NotAssignedLifts {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_NotAssignedLifts", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_NotAssignedUsers {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_NotAssignedUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_OutCallsActive {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_OutCallsActive", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_RemoveLifts {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_RemoveLifts", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_RemoveUsers {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_RemoveUsers", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_SelectedLifts {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_SelectedLifts", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_SetIntercoms {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_SetIntercoms", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupView_UsersInGroup {
            get {
                return ResourceManager.GetString("Server_LiftGroupView_UsersInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// ActiveCheckCallsError uses Header, Message and Solution, not the Title found in other
        /// sets. A caller taking one string from each suffix must use Header for this set.
        /// </summary>
        public static string Server_LiftGroupViewModel_ActiveCheckCallsErrorHeader {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_ActiveCheckCallsErrorHeader", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupViewModel_ActiveCheckCallsErrorMessage {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_ActiveCheckCallsErrorMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupViewModel_ActiveCheckCallsErrorSolution {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_ActiveCheckCallsErrorSolution", resourceCulture);
            }
        }
        
        /// <summary>
        /// SetLiftsConfirmMessage, SetLiftsConfirmSolution and SetLiftsConfirmTitle follow the
        /// Message/Solution/Title suffixes. They sort after the ActiveCheckCalls keys because "a"
        /// comes before "s".
        /// </summary>
        public static string Server_LiftGroupViewModel_SetLiftsConfirmMessage {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_SetLiftsConfirmMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupViewModel_SetLiftsConfirmSolution {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_SetLiftsConfirmSolution", resourceCulture);
            }
        }
        
        public static string Server_LiftGroupViewModel_SetLiftsConfirmTitle {
            get {
                return ResourceManager.GetString("Server_LiftGroupViewModel_SetLiftsConfirmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftsView and LiftsViewModel come after all LiftGroupView keys because "liftg" sorts
        /// before "lifts".
        /// </summary>
        public static string Server_LiftsView_GroupBy {
            get {
                return ResourceManager.GetString("Server_LiftsView_GroupBy", resourceCulture);
            }
        }
        
        /// <summary>
        /// CreateLiftInfo, ImportErrorFileFormat and LicenseError each form their own
        /// Message/Solution/Title set. LicenseErrorImport, shown next, uses Header, Message and
        /// Title instead.
        /// </summary>
        public static string Server_LiftsViewModel_CreateLiftInfoMessage {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_CreateLiftInfoMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_CreateLiftInfoSolution {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_CreateLiftInfoSolution", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_CreateLiftInfoTitle {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_CreateLiftInfoTitle", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_ImportErrorFileFormatMessage {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_ImportErrorFileFormatMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_ImportErrorFileFormatSolution {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_ImportErrorFileFormatSolution", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_ImportErrorFileFormatTitle {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_ImportErrorFileFormatTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// LicenseErrorImportHeader, Message and Title sort before the plain LicenseError set.
        /// Ignoring case, "licenseerrori" comes before "licenseerrorm", so each set's keys stay in
        /// a run of their own.
        /// </summary>
        public static string Server_LiftsViewModel_LicenseErrorImportHeader {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorImportHeader", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_LicenseErrorImportMessage {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorImportMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_LicenseErrorImportTitle {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorImportTitle", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_LicenseErrorMessage {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorMessage", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_LicenseErrorSolution {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorSolution", resourceCulture);
            }
        }
        
        public static string Server_LiftsViewModel_LicenseErrorTitle {
            get {
                return ResourceManager.GetString("Server_LiftsViewModel_LicenseErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// LoadArchiveCalls has Message, Question and Title. Question appears only in this set, so
        /// code asking for a Solution-style key here would need a key that is not in this listing.
        /// </summary>
        public static string Server_LogsViewModel_LoadArchiveCallsMessage {
            get {
                return ResourceManager.GetString("Server_LogsViewModel_LoadArchiveCallsMessage", resourceCulture);
            }
        }
        
        public static string Server_LogsViewModel_LoadArchiveCallsQuestion {
            get {
                return ResourceManager.GetString("Server_LogsViewModel_LoadArchiveCallsQuestion", resourceCulture);
            }
        }
        
        public static string Server_LogsViewModel_LoadArchiveCallsTitle {
            get {
                return ResourceManager.GetString("Server_LogsViewModel_LoadArchiveCallsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainWindowViewModel_License and RoleDetailView_License are different keys. Changing this
        /// text leaves the role view's License label as it is.
        /// </summary>
        public static string Server_MainWindowViewModel_License {
            get {
                return ResourceManager.GetString("Server_MainWindowViewModel_License", resourceCulture);
            }
        }
        
        /// <summary>
        /// MaxSimultaneousOutgoingCalls, like ClipLength, has no view segment. It sorts after
        /// MainWindowViewModel because "mai" comes before "max".
        /// </summary>
        public static string Server_MaxSimultaneousOutgoingCalls {
            get {
                return ResourceManager.GetString("Server_MaxSimultaneousOutgoingCalls", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_AddPlan {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_AddPlan", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_ChangePlan {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_ChangePlan", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_DeletePlan {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_DeletePlan", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileNameLengthHeader, FileNameLengthMessage and FileNameLengthSolution use Header with
        /// Message and Solution. This set appears under PlansManagerView, not under
        /// PlansManagerViewModel.
        /// </summary>
        public static string Server_PlansManagerView_FileNameLengthHeader {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_FileNameLengthHeader", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_FileNameLengthMessage {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_FileNameLengthMessage", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_FileNameLengthSolution {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_FileNameLengthSolution", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key ends in the capitals "HERE". It is passed in that exact casing and kept as
        /// written, and it sorts among the neighbouring keys as though lower case.
        /// </summary>
        public static string Server_PlansManagerView_HERE {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_HERE", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_HideLifts {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_HideLifts", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoStorageForPlans and StorageForPlansChanged are separate entries. The shared
        /// "StorageForPlans" part does not place them together, because the order goes by the start
        /// of the key.
        /// </summary>
        public static string Server_PlansManagerView_NoStorageForPlans {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_NoStorageForPlans", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_PlanDownloaded {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_PlanDownloaded", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_PlansManager {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_PlansManager", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_SaveOnDisk {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_SaveOnDisk", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_ShowLifts {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_ShowLifts", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerView_StorageForPlansChanged {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_StorageForPlansChanged", resourceCulture);
            }
        }
        
        /// <summary>
        /// TransactionOk is the last PlansManagerView_ key. The PlansManagerViewModel_ keys follow
        /// because, ignoring case, the underscore sorts before "m".
        /// </summary>
        public static string Server_PlansManagerView_TransactionOk {
            get {
                return ResourceManager.GetString("Server_PlansManagerView_TransactionOk", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrorMessage, ErrorSolution and ErrorTitle use the Message/Solution/Title suffixes under
        /// the PlansManagerViewModel segment.
        /// </summary>
        public static string Server_PlansManagerViewModel_ErrorMessage {
            get {
                return ResourceManager.GetString("Server_PlansManagerViewModel_ErrorMessage", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerViewModel_ErrorSolution {
            get {
                return ResourceManager.GetString("Server_PlansManagerViewModel_ErrorSolution", resourceCulture);
            }
        }
        
        public static string Server_PlansManagerViewModel_ErrorTitle {
            get {
                return ResourceManager.GetString("Server_PlansManagerViewModel_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// RoleDetailView keys run from here to the end of the class. CallServer and EmailServer
        /// come first by the same case-insensitive order.
        /// </summary>
        public static string Server_RoleDetailView_CallServer {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_CallServer", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_EmailServer {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_EmailServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// ExportCalls, ExportLifts and ExportUsers are three separate entries ordered "c", "l",
        /// "u". Adding another Export key means placing it within this run.
        /// </summary>
        public static string Server_RoleDetailView_ExportCalls {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_ExportCalls", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_ExportLifts {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_ExportLifts", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_ExportUsers {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_ExportUsers", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_Flags {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_Flags", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_GroupManagement {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_GroupManagement", resourceCulture);
            }
        }
        
        /// <summary>
        /// IsDispatcher and IsTechnician are two unrelated lookups despite the shared "Is" start.
        /// Each returns only the text stored under its own key.
        /// </summary>
        public static string Server_RoleDetailView_IsDispatcher {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_IsDispatcher", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_IsTechnician {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_IsTechnician", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_License {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_License", resourceCulture);
            }
        }
        
        /// <summary>
        /// LiftManagement is followed by its longer keys CreateLift, DeleteLift, ServiceTool and
        /// ShowState. ServiceTool comes before ShowState because "se" sorts before "sh".
        /// </summary>
        public static string Server_RoleDetailView_LiftManagement {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LiftManagement", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LiftManagementCreateLift {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LiftManagementCreateLift", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LiftManagementDeleteLift {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LiftManagementDeleteLift", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LiftManagementServiceTool {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LiftManagementServiceTool", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LiftManagementShowState {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LiftManagementShowState", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Logs keys (AlarmCalls, CheckingCalls, ErrorCalls, OutgoingCalls) are distinct from
        /// the FilterWindow AlarmCall and CheckCall keys. Each view keeps its own entries.
        /// </summary>
        public static string Server_RoleDetailView_LogsAlarmCalls {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LogsAlarmCalls", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LogsCheckingCalls {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LogsCheckingCalls", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LogsErrorCalls {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LogsErrorCalls", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_LogsOutgoingCalls {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_LogsOutgoingCalls", resourceCulture);
            }
        }
        
        /// <summary>
        /// PlannedActionsWithinAllLiftGroups comes before PlannedActionsWithinSingleLiftGroup
        /// because "a" sorts before "s". The two differ only in that word and the final plural.
        /// </summary>
        public static string Server_RoleDetailView_PlannedActionsWithinAllLiftGroups {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_PlannedActionsWithinAllLiftGroups", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_PlannedActionsWithinSingleLiftGroup {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_PlannedActionsWithinSingleLiftGroup", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_Plans {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_Plans", resourceCulture);
            }
        }
        
        /// <summary>
        /// RoleList and RoleManagement are separate entries. "rolel" sorts before "rolem", which
        /// sets their order.
        /// </summary>
        public static string Server_RoleDetailView_RoleList {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_RoleList", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_RoleManagement {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_RoleManagement", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_Statistics {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_Statistics", resourceCulture);
            }
        }
        
        public static string Server_RoleDetailView_Storages {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_Storages", resourceCulture);
            }
        }
        
        /// <summary>
        /// Surveillance is the last key, since "su" sorts after "st" of Storages and Statistics. A
        /// new member that sorts later goes after this one, keeping the property name and literal
        /// identical.
        /// </summary>
        public static string Server_RoleDetailView_Surveillance {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_Surveillance", resourceCulture);
            }
        }
    }
}
