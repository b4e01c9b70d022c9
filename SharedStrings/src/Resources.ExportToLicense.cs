namespace SharedStrings {
    public partial class Resources {
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string ExportAlarmCalls {
            get {
                return ResourceManager.GetString("ExportAlarmCalls", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsAddress {
            get {
                return ResourceManager.GetString("ExportAlarmCallsAddress", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsAgent {
            get {
                return ResourceManager.GetString("ExportAlarmCallsAgent", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsAudioUnitPosition {
            get {
                return ResourceManager.GetString("ExportAlarmCallsAudioUnitPosition", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsCallState {
            get {
                return ResourceManager.GetString("ExportAlarmCallsCallState", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsContactNum {
            get {
                return ResourceManager.GetString("ExportAlarmCallsContactNum", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallShaftNumber {
            get {
                return ResourceManager.GetString("ExportAlarmCallShaftNumber", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsLiftID {
            get {
                return ResourceManager.GetString("ExportAlarmCallsLiftID", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsNote {
            get {
                return ResourceManager.GetString("ExportAlarmCallsNote", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsOponent {
            get {
                return ResourceManager.GetString("ExportAlarmCallsOponent", resourceCulture);
            }
        }
        
        public static string ExportAlarmCallsTimeStamp {
            get {
                return ResourceManager.GetString("ExportAlarmCallsTimeStamp", resourceCulture);
            }
        }
        
        public static string ExportBasicType {
            get {
                return ResourceManager.GetString("ExportBasicType", resourceCulture);
            }
        }
        
        public static string ExportCheckingCalls {
            get {
                return ResourceManager.GetString("ExportCheckingCalls", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsAddress {
            get {
                return ResourceManager.GetString("ExportCheckingCallsAddress", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsCallState {
            get {
                return ResourceManager.GetString("ExportCheckingCallsCallState", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsContactNum {
            get {
                return ResourceManager.GetString("ExportCheckingCallsContactNum", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsIntercom {
            get {
                return ResourceManager.GetString("ExportCheckingCallsIntercom", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsLiftID {
            get {
                return ResourceManager.GetString("ExportCheckingCallsLiftID", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsResultString {
            get {
                return ResourceManager.GetString("ExportCheckingCallsResultString", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsTimeStamp {
            get {
                return ResourceManager.GetString("ExportCheckingCallsTimeStamp", resourceCulture);
            }
        }
        
        public static string ExportCheckingCallsType {
            get {
                return ResourceManager.GetString("ExportCheckingCallsType", resourceCulture);
            }
        }
        
        public static string ExportErrorCalls {
            get {
                return ResourceManager.GetString("ExportErrorCalls", resourceCulture);
            }
        }
        
        public static string ExportErrorCallsCallType {
            get {
                return ResourceManager.GetString("ExportErrorCallsCallType", resourceCulture);
            }
        }
        
        public static string ExportErrorCallsSolutionTime {
            get {
                return ResourceManager.GetString("ExportErrorCallsSolutionTime", resourceCulture);
            }
        }
        
        public static string ExportErrorCallsSolver {
            get {
                return ResourceManager.GetString("ExportErrorCallsSolver", resourceCulture);
            }
        }
        
        public static string ExportErrorHeader {
            get {
                return ResourceManager.GetString("ExportErrorHeader", resourceCulture);
            }
        }
        
        public static string ExportErrorMessage {
            get {
                return ResourceManager.GetString("ExportErrorMessage", resourceCulture);
            }
        }
        
        public static string ExportFinished {
            get {
                return ResourceManager.GetString("ExportFinished", resourceCulture);
            }
        }
        
        public static string ExportLifts {
            get {
                return ResourceManager.GetString("ExportLifts", resourceCulture);
            }
        }
        
        public static string ExportLiftsAddress {
            get {
                return ResourceManager.GetString("ExportLiftsAddress", resourceCulture);
            }
        }
        
        public static string ExportLiftsAlarmCallRespType {
            get {
                return ResourceManager.GetString("ExportLiftsAlarmCallRespType", resourceCulture);
            }
        }
        
        public static string ExportLiftsAuthState {
            get {
                return ResourceManager.GetString("ExportLiftsAuthState", resourceCulture);
            }
        }
        
        public static string ExportLiftsCheckCallPer {
            get {
                return ResourceManager.GetString("ExportLiftsCheckCallPer", resourceCulture);
            }
        }
        
        public static string ExportLiftsCheckCallRespType {
            get {
                return ResourceManager.GetString("ExportLiftsCheckCallRespType", resourceCulture);
            }
        }
        
        public static string ExportLiftsContactNum {
            get {
                return ResourceManager.GetString("ExportLiftsContactNum", resourceCulture);
            }
        }
        
        public static string ExportLiftsDesc {
            get {
                return ResourceManager.GetString("ExportLiftsDesc", resourceCulture);
            }
        }
        
        public static string ExportLiftsIpAddress {
            get {
                return ResourceManager.GetString("ExportLiftsIpAddress", resourceCulture);
            }
        }
        
        public static string ExportLiftsLiftID {
            get {
                return ResourceManager.GetString("ExportLiftsLiftID", resourceCulture);
            }
        }
        
        public static string ExportLiftsName {
            get {
                return ResourceManager.GetString("ExportLiftsName", resourceCulture);
            }
        }
        
        public static string ExportLiftsOptions {
            get {
                return ResourceManager.GetString("ExportLiftsOptions", resourceCulture);
            }
        }
        
        public static string ExportLiftsType {
            get {
                return ResourceManager.GetString("ExportLiftsType", resourceCulture);
            }
        }
        
        public static string ExportLiftsType2 {
            get {
                return ResourceManager.GetString("ExportLiftsType2", resourceCulture);
            }
        }
        
        public static string ExportLiftsUsers {
            get {
                return ResourceManager.GetString("ExportLiftsUsers", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCalls {
            get {
                return ResourceManager.GetString("ExportOutgoingCalls", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsAddress {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsAddress", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsAgent {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsAgent", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsCallState {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsCallState", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsContactNum {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsContactNum", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsNote {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsNote", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsOponent {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsOponent", resourceCulture);
            }
        }
        
        public static string ExportOutgoingCallsTimeStamp {
            get {
                return ResourceManager.GetString("ExportOutgoingCallsTimeStamp", resourceCulture);
            }
        }
        
        public static string ExportSIPType {
            get {
                return ResourceManager.GetString("ExportSIPType", resourceCulture);
            }
        }
        
        public static string ExportUnderlineE {
            get {
                return ResourceManager.GetString("ExportUnderlineE", resourceCulture);
            }
        }
        
        public static string ExportUsers {
            get {
                return ResourceManager.GetString("ExportUsers", resourceCulture);
            }
        }
        
        public static string ExportUsersCompany {
            get {
                return ResourceManager.GetString("ExportUsersCompany", resourceCulture);
            }
        }
        
        public static string ExportUsersDescription {
            get {
                return ResourceManager.GetString("ExportUsersDescription", resourceCulture);
            }
        }
        
        public static string ExportUsersEmail {
            get {
                return ResourceManager.GetString("ExportUsersEmail", resourceCulture);
            }
        }
        
        public static string ExportUsersFirstName {
            get {
                return ResourceManager.GetString("ExportUsersFirstName", resourceCulture);
            }
        }
        
        public static string ExportUsersLifts {
            get {
                return ResourceManager.GetString("ExportUsersLifts", resourceCulture);
            }
        }
        
        public static string ExportUsersName {
            get {
                return ResourceManager.GetString("ExportUsersName", resourceCulture);
            }
        }
        
        public static string ExportUsersOptions {
            get {
                return ResourceManager.GetString("ExportUsersOptions", resourceCulture);
            }
        }
        
        public static string ExportUsersRole {
            get {
                return ResourceManager.GetString("ExportUsersRole", resourceCulture);
            }
        }
        
        public static string ExportUsersSIPDomain {
            get {
                return ResourceManager.GetString("ExportUsersSIPDomain", resourceCulture);
            }
        }
        
        public static string ExportUsersSIPName {
            get {
                return ResourceManager.GetString("ExportUsersSIPName", resourceCulture);
            }
        }
        
        public static string ExportUsersSIPPassword {
            get {
                return ResourceManager.GetString("ExportUsersSIPPassword", resourceCulture);
            }
        }
        
        public static string ExportUsersSIPRegistrar {
            get {
                return ResourceManager.GetString("ExportUsersSIPRegistrar", resourceCulture);
            }
        }
        
        public static string ExportUsersSIPServer {
            get {
                return ResourceManager.GetString("ExportUsersSIPServer", resourceCulture);
            }
        }
        
        public static string ExportUsersSurName {
            get {
                return ResourceManager.GetString("ExportUsersSurName", resourceCulture);
            }
        }
        
        public static string ExportUsersTelNum {
            get {
                return ResourceManager.GetString("ExportUsersTelNum", resourceCulture);
            }
        }
        
        public static string ExportUsersType2 {
            get {
                return ResourceManager.GetString("ExportUsersType2", resourceCulture);
            }
        }
        
        public static string Extension {
            get {
                return ResourceManager.GetString("Extension", resourceCulture);
            }
        }
        
        public static string FailedToDownloadImage {
            get {
                return ResourceManager.GetString("FailedToDownloadImage", resourceCulture);
            }
        }
        
        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        public static string Favorites {
            get {
                return ResourceManager.GetString("Favorites", resourceCulture);
            }
        }
        
        public static string FileErr {
            get {
                return ResourceManager.GetString("FileErr", resourceCulture);
            }
        }
        
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string FileSelectViewFileName {
            get {
                return ResourceManager.GetString("FileSelectViewFileName", resourceCulture);
            }
        }
        
        public static string FileSelectViewRecently {
            get {
                return ResourceManager.GetString("FileSelectViewRecently", resourceCulture);
            }
        }
        
        public static string FindViewContinue {
            get {
                return ResourceManager.GetString("FindViewContinue", resourceCulture);
            }
        }
        
        public static string FindViewDirection {
            get {
                return ResourceManager.GetString("FindViewDirection", resourceCulture);
            }
        }
        
        public static string FindViewDown {
            get {
                return ResourceManager.GetString("FindViewDown", resourceCulture);
            }
        }
        
        public static string FindViewFind {
            get {
                return ResourceManager.GetString("FindViewFind", resourceCulture);
            }
        }
        
        public static string FindViewFindNext {
            get {
                return ResourceManager.GetString("FindViewFindNext", resourceCulture);
            }
        }
        
        public static string FindViewFindWhat {
            get {
                return ResourceManager.GetString("FindViewFindWhat", resourceCulture);
            }
        }
        
        public static string FindViewIsCaseSensitive {
            get {
                return ResourceManager.GetString("FindViewIsCaseSensitive", resourceCulture);
            }
        }
        
        public static string FindViewNotFound {
            get {
                return ResourceManager.GetString("FindViewNotFound", resourceCulture);
            }
        }
        
        public static string FindViewNotFoundSolution {
            get {
                return ResourceManager.GetString("FindViewNotFoundSolution", resourceCulture);
            }
        }
        
        public static string FindViewUp {
            get {
                return ResourceManager.GetString("FindViewUp", resourceCulture);
            }
        }
        
        public static string Fireman {
            get {
                return ResourceManager.GetString("Fireman", resourceCulture);
            }
        }
        
        public static string FiremanCar {
            get {
                return ResourceManager.GetString("FiremanCar", resourceCulture);
            }
        }
        
        public static string Firstname {
            get {
                return ResourceManager.GetString("Firstname", resourceCulture);
            }
        }
        
        public static string FitToPageBody {
            get {
                return ResourceManager.GetString("FitToPageBody", resourceCulture);
            }
        }
        
        public static string FitToPageHead {
            get {
                return ResourceManager.GetString("FitToPageHead", resourceCulture);
            }
        }
        
        public static string FolderCreationHeader {
            get {
                return ResourceManager.GetString("FolderCreationHeader", resourceCulture);
            }
        }
        
        public static string FolderCreationMessageMulti {
            get {
                return ResourceManager.GetString("FolderCreationMessageMulti", resourceCulture);
            }
        }
        
        public static string FolderCreationMessageSingle {
            get {
                return ResourceManager.GetString("FolderCreationMessageSingle", resourceCulture);
            }
        }
        
        public static string Format {
            get {
                return ResourceManager.GetString("Format", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string FromFile {
            get {
                return ResourceManager.GetString("FromFile", resourceCulture);
            }
        }
        
        public static string FuncFilterAll {
            get {
                return ResourceManager.GetString("FuncFilterAll", resourceCulture);
            }
        }
        
        public static string FuncFilterFunctional {
            get {
                return ResourceManager.GetString("FuncFilterFunctional", resourceCulture);
            }
        }
        
        public static string FuncFilterFunctionless {
            get {
                return ResourceManager.GetString("FuncFilterFunctionless", resourceCulture);
            }
        }
        
        public static string FWCorrupted {
            get {
                return ResourceManager.GetString("FWCorrupted", resourceCulture);
            }
        }
        
        public static string FWCorruptedSugg {
            get {
                return ResourceManager.GetString("FWCorruptedSugg", resourceCulture);
            }
        }
        
        public static string FwError {
            get {
                return ResourceManager.GetString("FwError", resourceCulture);
            }
        }
        
        public static string FwErrorSucc {
            get {
                return ResourceManager.GetString("FwErrorSucc", resourceCulture);
            }
        }
        
        public static string FWNotFound {
            get {
                return ResourceManager.GetString("FWNotFound", resourceCulture);
            }
        }
        
        public static string FWNotFoundSugg {
            get {
                return ResourceManager.GetString("FWNotFoundSugg", resourceCulture);
            }
        }
        
        public static string FWSuccess {
            get {
                return ResourceManager.GetString("FWSuccess", resourceCulture);
            }
        }
        
        public static string FWSuccessLiftIPSucc {
            get {
                return ResourceManager.GetString("FWSuccessLiftIPSucc", resourceCulture);
            }
        }
        
        public static string FWSuccessSucc {
            get {
                return ResourceManager.GetString("FWSuccessSucc", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GetNewImage {
            get {
                return ResourceManager.GetString("GetNewImage", resourceCulture);
            }
        }
        
        public static string GPSLocation {
            get {
                return ResourceManager.GetString("GPSLocation", resourceCulture);
            }
        }
        
        public static string GridFilterWatermark {
            get {
                return ResourceManager.GetString("GridFilterWatermark", resourceCulture);
            }
        }
        
        public static string GridViewAlwaysVisibleNewRow {
            get {
                return ResourceManager.GetString("GridViewAlwaysVisibleNewRow", resourceCulture);
            }
        }
        
        public static string GridViewClearFilter {
            get {
                return ResourceManager.GetString("GridViewClearFilter", resourceCulture);
            }
        }
        
        public static string GridViewFilter {
            get {
                return ResourceManager.GetString("GridViewFilter", resourceCulture);
            }
        }
        
        public static string GridViewFilterContains {
            get {
                return ResourceManager.GetString("GridViewFilterContains", resourceCulture);
            }
        }
        
        public static string GridViewFilterDoesNotContain {
            get {
                return ResourceManager.GetString("GridViewFilterDoesNotContain", resourceCulture);
            }
        }
        
        public static string GridViewFilterEndsWith {
            get {
                return ResourceManager.GetString("GridViewFilterEndsWith", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsContainedIn {
            get {
                return ResourceManager.GetString("GridViewFilterIsContainedIn", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsEmpty {
            get {
                return ResourceManager.GetString("GridViewFilterIsEmpty", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsGreaterThan {
            get {
                return ResourceManager.GetString("GridViewFilterIsGreaterThan", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsGreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsGreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsLessThan {
            get {
                return ResourceManager.GetString("GridViewFilterIsLessThan", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsLessThanOrEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsLessThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNotContainedIn {
            get {
                return ResourceManager.GetString("GridViewFilterIsNotContainedIn", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNotEmpty {
            get {
                return ResourceManager.GetString("GridViewFilterIsNotEmpty", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNotEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsNotEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNotNull {
            get {
                return ResourceManager.GetString("GridViewFilterIsNotNull", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNull {
            get {
                return ResourceManager.GetString("GridViewFilterIsNull", resourceCulture);
            }
        }
        
        public static string GridViewFilterSelectAll {
            get {
                return ResourceManager.GetString("GridViewFilterSelectAll", resourceCulture);
            }
        }
        
        public static string GridViewFilterStartsWith {
            get {
                return ResourceManager.GetString("GridViewFilterStartsWith", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string GroupDetail {
            get {
                return ResourceManager.GetString("GroupDetail", resourceCulture);
            }
        }
        
        public static string Groups {
            get {
                return ResourceManager.GetString("Groups", resourceCulture);
            }
        }
        
        public static string GroupsReporting {
            get {
                return ResourceManager.GetString("GroupsReporting", resourceCulture);
            }
        }
        
        public static string GroupsReportingAvailableUsers {
            get {
                return ResourceManager.GetString("GroupsReportingAvailableUsers", resourceCulture);
            }
        }
        
        public static string GroupsReportingDisableReports {
            get {
                return ResourceManager.GetString("GroupsReportingDisableReports", resourceCulture);
            }
        }
        
        public static string GroupsReportingEnableReports {
            get {
                return ResourceManager.GetString("GroupsReportingEnableReports", resourceCulture);
            }
        }
        
        public static string GroupsReportingGroupDescription {
            get {
                return ResourceManager.GetString("GroupsReportingGroupDescription", resourceCulture);
            }
        }
        
        public static string GroupsReportingReloadList {
            get {
                return ResourceManager.GetString("GroupsReportingReloadList", resourceCulture);
            }
        }
        
        public static string GroupsReportingSentTo {
            get {
                return ResourceManager.GetString("GroupsReportingSentTo", resourceCulture);
            }
        }
        
        public static string Gw {
            get {
                return ResourceManager.GetString("Gw", resourceCulture);
            }
        }
        
        public static string HangUp {
            get {
                return ResourceManager.GetString("HangUp", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string HideUnknown {
            get {
                return ResourceManager.GetString("HideUnknown", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string HwInfo {
            get {
                return ResourceManager.GetString("HwInfo", resourceCulture);
            }
        }
        
        public static string HwInfoForCu {
            get {
                return ResourceManager.GetString("HwInfoForCu", resourceCulture);
            }
        }
        
        public static string HwSetup {
            get {
                return ResourceManager.GetString("HwSetup", resourceCulture);
            }
        }
        
        public static string HwSetupDownload {
            get {
                return ResourceManager.GetString("HwSetupDownload", resourceCulture);
            }
        }
        
        public static string HwSetupDownloadError {
            get {
                return ResourceManager.GetString("HwSetupDownloadError", resourceCulture);
            }
        }
        
        public static string HwSetupForCu {
            get {
                return ResourceManager.GetString("HwSetupForCu", resourceCulture);
            }
        }
        
        public static string HwSetupParseError {
            get {
                return ResourceManager.GetString("HwSetupParseError", resourceCulture);
            }
        }
        
        public static string HwSetupViewModelStartCheckingError {
            get {
                return ResourceManager.GetString("HwSetupViewModelStartCheckingError", resourceCulture);
            }
        }
        
        public static string HwSetupViewModelStartCheckingErrorSugg {
            get {
                return ResourceManager.GetString("HwSetupViewModelStartCheckingErrorSugg", resourceCulture);
            }
        }
        
        public static string ImageFromCamera {
            get {
                return ResourceManager.GetString("ImageFromCamera", resourceCulture);
            }
        }
        
        public static string ImgDownloadInProgress {
            get {
                return ResourceManager.GetString("ImgDownloadInProgress", resourceCulture);
            }
        }
        
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string ImportCantOpenFileHeader {
            get {
                return ResourceManager.GetString("ImportCantOpenFileHeader", resourceCulture);
            }
        }
        
        public static string ImportCantOpenFileMessage {
            get {
                return ResourceManager.GetString("ImportCantOpenFileMessage", resourceCulture);
            }
        }
        
        public static string ImportCantOpenFileSolution {
            get {
                return ResourceManager.GetString("ImportCantOpenFileSolution", resourceCulture);
            }
        }
        
        public static string ImportCantSave {
            get {
                return ResourceManager.GetString("ImportCantSave", resourceCulture);
            }
        }
        
        public static string ImportCheckCallRespTypeIsNotSupported {
            get {
                return ResourceManager.GetString("ImportCheckCallRespTypeIsNotSupported", resourceCulture);
            }
        }
        
        public static string ImportDuplicatedRecord {
            get {
                return ResourceManager.GetString("ImportDuplicatedRecord", resourceCulture);
            }
        }
        
        public static string ImportInfoMessage {
            get {
                return ResourceManager.GetString("ImportInfoMessage", resourceCulture);
            }
        }
        
        public static string ImportInfoMessageNoRecs {
            get {
                return ResourceManager.GetString("ImportInfoMessageNoRecs", resourceCulture);
            }
        }
        
        public static string Imports {
            get {
                return ResourceManager.GetString("Imports", resourceCulture);
            }
        }
        
        public static string ImportsGeneral {
            get {
                return ResourceManager.GetString("ImportsGeneral", resourceCulture);
            }
        }
        
        public static string ImportsLifts {
            get {
                return ResourceManager.GetString("ImportsLifts", resourceCulture);
            }
        }
        
        public static string ImportsUsers {
            get {
                return ResourceManager.GetString("ImportsUsers", resourceCulture);
            }
        }
        
        public static string ImportUnderlineM {
            get {
                return ResourceManager.GetString("ImportUnderlineM", resourceCulture);
            }
        }
        
        public static string InCall {
            get {
                return ResourceManager.GetString("InCall", resourceCulture);
            }
        }
        
        public static string IncomingCall {
            get {
                return ResourceManager.GetString("IncomingCall", resourceCulture);
            }
        }
        
        public static string IncomingError {
            get {
                return ResourceManager.GetString("IncomingError", resourceCulture);
            }
        }
        
        public static string IncomingOk {
            get {
                return ResourceManager.GetString("IncomingOk", resourceCulture);
            }
        }
        
        public static string IncompatibleOpponentCommunicatorVersionSuggestion {
            get {
                return ResourceManager.GetString("IncompatibleOpponentCommunicatorVersionSuggestion", resourceCulture);
            }
        }
        
        public static string IncompatibleOpponentVersion {
            get {
                return ResourceManager.GetString("IncompatibleOpponentVersion", resourceCulture);
            }
        }
        
        public static string IncompatibleOpponentVersionServiceToolSuggestion {
            get {
                return ResourceManager.GetString("IncompatibleOpponentVersionServiceToolSuggestion", resourceCulture);
            }
        }
        
        public static string IncompatibleOpponentVersionSuggestion {
            get {
                return ResourceManager.GetString("IncompatibleOpponentVersionSuggestion", resourceCulture);
            }
        }
        
        public static string InputP {
            get {
                return ResourceManager.GetString("InputP", resourceCulture);
            }
        }
        
        public static string IntegerType {
            get {
                return ResourceManager.GetString("IntegerType", resourceCulture);
            }
        }
        
        public static string Intercom {
            get {
                return ResourceManager.GetString("Intercom", resourceCulture);
            }
        }
        
        public static string IntercomDetails {
            get {
                return ResourceManager.GetString("IntercomDetails", resourceCulture);
            }
        }
        
        public static string Intercoms {
            get {
                return ResourceManager.GetString("Intercoms", resourceCulture);
            }
        }
        
        public static string INVALID_MSG_RECEIVED {
            get {
                return ResourceManager.GetString("INVALID_MSG_RECEIVED", resourceCulture);
            }
        }
        
        public static string InvalidFile {
            get {
                return ResourceManager.GetString("InvalidFile", resourceCulture);
            }
        }
        
        public static string InvalidImageFormat {
            get {
                return ResourceManager.GetString("InvalidImageFormat", resourceCulture);
            }
        }
        
        public static string InvalidScript {
            get {
                return ResourceManager.GetString("InvalidScript", resourceCulture);
            }
        }
        
        public static string InvalidTimeFormat {
            get {
                return ResourceManager.GetString("InvalidTimeFormat", resourceCulture);
            }
        }
        
        public static string IOMododulesSettingsWasNotLoaded {
            get {
                return ResourceManager.GetString("IOMododulesSettingsWasNotLoaded", resourceCulture);
            }
        }
        
        public static string IOMododulesSettingsWasNotLoadedSugg {
            get {
                return ResourceManager.GetString("IOMododulesSettingsWasNotLoadedSugg", resourceCulture);
            }
        }
        
        public static string IoModuleConfiguration {
            get {
                return ResourceManager.GetString("IoModuleConfiguration", resourceCulture);
            }
        }
        
        public static string IOModuleNumber {
            get {
                return ResourceManager.GetString("IOModuleNumber", resourceCulture);
            }
        }
        
        public static string IOModules {
            get {
                return ResourceManager.GetString("IOModules", resourceCulture);
            }
        }
        
        public static string IOModulesInputs {
            get {
                return ResourceManager.GetString("IOModulesInputs", resourceCulture);
            }
        }
        
        public static string IOModulesOutputs {
            get {
                return ResourceManager.GetString("IOModulesOutputs", resourceCulture);
            }
        }
        
        public static string IOModulesState {
            get {
                return ResourceManager.GetString("IOModulesState", resourceCulture);
            }
        }
        
        public static string IONotificationMessageIn {
            get {
                return ResourceManager.GetString("IONotificationMessageIn", resourceCulture);
            }
        }
        
        public static string IONotificationMessageOut {
            get {
                return ResourceManager.GetString("IONotificationMessageOut", resourceCulture);
            }
        }
        
        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        public static string IPCam {
            get {
                return ResourceManager.GetString("IPCam", resourceCulture);
            }
        }
        
        public static string Ipv4Type {
            get {
                return ResourceManager.GetString("Ipv4Type", resourceCulture);
            }
        }
        
        public static string Ipv6Type {
            get {
                return ResourceManager.GetString("Ipv6Type", resourceCulture);
            }
        }
        
        public static string IsBusyProgressWindowString {
            get {
                return ResourceManager.GetString("IsBusyProgressWindowString", resourceCulture);
            }
        }
        
        public static string Keyboard {
            get {
                return ResourceManager.GetString("Keyboard", resourceCulture);
            }
        }
        
        public static string L8_LN_SYS_ERROR_FLAG_UNIT_MISSING {
            get {
                return ResourceManager.GetString("L8_LN_SYS_ERROR_FLAG_UNIT_MISSING", resourceCulture);
            }
        }
        
        public static string LanguageChangeMessage {
            get {
                return ResourceManager.GetString("LanguageChangeMessage", resourceCulture);
            }
        }
        
        public static string LanguageChangeSolution {
            get {
                return ResourceManager.GetString("LanguageChangeSolution", resourceCulture);
            }
        }
        
        public static string LanguageChangeSolution2 {
            get {
                return ResourceManager.GetString("LanguageChangeSolution2", resourceCulture);
            }
        }
        
        public static string LanguageChangeTitle {
            get {
                return ResourceManager.GetString("LanguageChangeTitle", resourceCulture);
            }
        }
        
        public static string Levels {
            get {
                return ResourceManager.GetString("Levels", resourceCulture);
            }
        }
        
        public static string License {
            get {
                return ResourceManager.GetString("License", resourceCulture);
            }
        }
        
        public static string LicenseAllowedImsiNumbers {
            get {
                return ResourceManager.GetString("LicenseAllowedImsiNumbers", resourceCulture);
            }
        }
        
        public static string LicenseCompany {
            get {
                return ResourceManager.GetString("LicenseCompany", resourceCulture);
            }
        }
        
        public static string LicenseEmail {
            get {
                return ResourceManager.GetString("LicenseEmail", resourceCulture);
            }
        }
        
        public static string LicenseFileNotOkWithHw {
            get {
                return ResourceManager.GetString("LicenseFileNotOkWithHw", resourceCulture);
            }
        }
        
        public static string LicenseFileNotOkWithHwSolution {
            get {
                return ResourceManager.GetString("LicenseFileNotOkWithHwSolution", resourceCulture);
            }
        }
        
        public static string LicenseFileNotValid {
            get {
                return ResourceManager.GetString("LicenseFileNotValid", resourceCulture);
            }
        }
        
        public static string LicenseFileNotValidSolution {
            get {
                return ResourceManager.GetString("LicenseFileNotValidSolution", resourceCulture);
            }
        }
        
        public static string LicenseId {
            get {
                return ResourceManager.GetString("LicenseId", resourceCulture);
            }
        }
        
        public static string LicenseName {
            get {
                return ResourceManager.GetString("LicenseName", resourceCulture);
            }
        }
        
        public static string LicenseNotLimited {
            get {
                return ResourceManager.GetString("LicenseNotLimited", resourceCulture);
            }
        }
        
        public static string LicenseOpenFileFilter {
            get {
                return ResourceManager.GetString("LicenseOpenFileFilter", resourceCulture);
            }
        }
    }
}
