namespace SharedStrings {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Global Map.
        /// </summary>
        public static string Server_RoleDetailView_SurveillanceGlobalMap {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_SurveillanceGlobalMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Modules.
        /// </summary>
        public static string Server_RoleDetailView_SurveillanceIOModules {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_SurveillanceIOModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send unplanned actions within all lift groups.
        /// </summary>
        public static string Server_RoleDetailView_UnplannedActionsWithinAllLiftGroups {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_UnplannedActionsWithinAllLiftGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send unplanned actions within single lift group.
        /// </summary>
        public static string Server_RoleDetailView_UnplannedActionsWithinSingleLiftGroup {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_UnplannedActionsWithinSingleLiftGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User management.
        /// </summary>
        public static string Server_RoleDetailView_UserManagement {
            get {
                return ResourceManager.GetString("Server_RoleDetailView_UserManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete Role, because it is used by Users..
        /// </summary>
        public static string Server_RolesViewModel_DeleteError {
            get {
                return ResourceManager.GetString("Server_RolesViewModel_DeleteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This role is assigned to users and can´t be deleted. .
        /// </summary>
        public static string Server_RolesViewModel_UsedRoles {
            get {
                return ResourceManager.GetString("Server_RolesViewModel_UsedRoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp Client Outgoing Email.
        /// </summary>
        public static string Server_SmtpClientOutgoingEmail {
            get {
                return ResourceManager.GetString("Server_SmtpClientOutgoingEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password for authentication on SMTP server..
        /// </summary>
        public static string Server_SmtpClientPassword {
            get {
                return ResourceManager.GetString("Server_SmtpClientPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server or IP address of SMTP server..
        /// </summary>
        public static string Server_SmtpClientServer {
            get {
                return ResourceManager.GetString("Server_SmtpClientServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name for authentication on SMTP server..
        /// </summary>
        public static string Server_SmtpClientUsername {
            get {
                return ResourceManager.GetString("Server_SmtpClientUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Manager.
        /// </summary>
        public static string Server_StorageManagerView_Storagemanager {
            get {
                return ResourceManager.GetString("Server_StorageManagerView_Storagemanager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        public static string Server_SurveillanceView_Filter {
            get {
                return ResourceManager.GetString("Server_SurveillanceView_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Global Map Surveillance.
        /// </summary>
        public static string Server_SurveillanceView_GlobalMapSurveillance {
            get {
                return ResourceManager.GetString("Server_SurveillanceView_GlobalMapSurveillance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intercom Surveillance.
        /// </summary>
        public static string Server_SurveillanceView_IntercomSurveillance {
            get {
                return ResourceManager.GetString("Server_SurveillanceView_IntercomSurveillance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Modules Surveillance.
        /// </summary>
        public static string Server_SurveillanceView_IOModulesSurveillance {
            get {
                return ResourceManager.GetString("Server_SurveillanceView_IOModulesSurveillance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh lifts.
        /// </summary>
        public static string Server_SurveillanceView_RefreshLifts {
            get {
                return ResourceManager.GetString("Server_SurveillanceView_RefreshLifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add lift.
        /// </summary>
        public static string Server_UserDetailView_AddLift {
            get {
                return ResourceManager.GetString("Server_UserDetailView_AddLift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add lifts.
        /// </summary>
        public static string Server_UserDetailView_AddLifts {
            get {
                return ResourceManager.GetString("Server_UserDetailView_AddLifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned Lifts.
        /// </summary>
        public static string Server_UserDetailView_AssignedLifts {
            get {
                return ResourceManager.GetString("Server_UserDetailView_AssignedLifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Server_UserDetailView_Delete {
            get {
                return ResourceManager.GetString("Server_UserDetailView_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email with event notification..
        /// </summary>
        public static string Server_UserDetailView_EmailNotifyTip {
            get {
                return ResourceManager.GetString("Server_UserDetailView_EmailNotifyTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email address. This will be the recipient of email notification.
        ///Each User must have a unique email..
        /// </summary>
        public static string Server_UserDetailView_EmailTip {
            get {
                return ResourceManager.GetString("Server_UserDetailView_EmailTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Assigned Lifts.
        /// </summary>
        public static string Server_UserDetailView_NotAssignedLifts {
            get {
                return ResourceManager.GetString("Server_UserDetailView_NotAssignedLifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove lifts.
        /// </summary>
        public static string Server_UserDetailView_RemoveLifts {
            get {
                return ResourceManager.GetString("Server_UserDetailView_RemoveLifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role defines list of actions assigned to user..
        /// </summary>
        public static string Server_UserDetailView_RoleTip {
            get {
                return ResourceManager.GetString("Server_UserDetailView_RoleTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string Server_UserDetailView_ShowGroups {
            get {
                return ResourceManager.GetString("Server_UserDetailView_ShowGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Account Settings.
        /// </summary>
        public static string Server_UserDetailView_SIPSettings {
            get {
                return ResourceManager.GetString("Server_UserDetailView_SIPSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send SMS with event notification..
        /// </summary>
        public static string Server_UserDetailView_SMSNotifyTip {
            get {
                return ResourceManager.GetString("Server_UserDetailView_SMSNotifyTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Telephone number (or comma separated list of phone numbers) for notification SMS. 
        ///Each User must have unique telephone number..
        /// </summary>
        public static string Server_UserDetailView_TelTip {
            get {
                return ResourceManager.GetString("Server_UserDetailView_TelTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel {0} can&apos;t be moved to group {1}, because it has already user {2} assigned. 
        ///User may be assigned max 1 lift of group..
        /// </summary>
        public static string Server_UserDetailViewModel_MoveLiftWarningMessage {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveLiftWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove user {0} from group {1} or remove lift {2} from group {3} and try it again..
        /// </summary>
        public static string Server_UserDetailViewModel_MoveLiftWarningSolution {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveLiftWarningSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR: Move lift failed.
        /// </summary>
        public static string Server_UserDetailViewModel_MoveLiftWarningTitle {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveLiftWarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User {0} can&apos;t be moved to group {1}, because it has already assigned lift {2} of that group. 
        ///User may be assigned max 1 lift of group..
        /// </summary>
        public static string Server_UserDetailViewModel_MoveUserWarningMessage {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveUserWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove user {0} from group {1} or remove lift {2} from group {3} and try it again..
        /// </summary>
        public static string Server_UserDetailViewModel_MoveUserWarningSolution {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveUserWarningSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR: Move user failed.
        /// </summary>
        public static string Server_UserDetailViewModel_MoveUserWarningTitle {
            get {
                return ResourceManager.GetString("Server_UserDetailViewModel_MoveUserWarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add users.
        /// </summary>
        public static string Server_UserGroupView_AddUsers {
            get {
                return ResourceManager.GetString("Server_UserGroupView_AddUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Assigned Users.
        /// </summary>
        public static string Server_UserGroupView_NotAssignedUsers {
            get {
                return ResourceManager.GetString("Server_UserGroupView_NotAssignedUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove users.
        /// </summary>
        public static string Server_UserGroupView_RemoveUsers {
            get {
                return ResourceManager.GetString("Server_UserGroupView_RemoveUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Users.
        /// </summary>
        public static string Server_UserGroupView_SelectedUsers {
            get {
                return ResourceManager.GetString("Server_UserGroupView_SelectedUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User group can&apos;t be used, because it is already in use..
        /// </summary>
        public static string Server_UserGroupView_UsersInGroup {
            get {
                return ResourceManager.GetString("Server_UserGroupView_UsersInGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of all users..
        /// </summary>
        public static string Server_UsersView_UsersListTip {
            get {
                return ResourceManager.GetString("Server_UsersView_UsersListTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected CSV file has wrong format..
        /// </summary>
        public static string Server_UsersViewModel_ImportErrorFileFormatMessage {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_ImportErrorFileFormatMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check file format and try it again..
        /// </summary>
        public static string Server_UsersViewModel_ImportErrorFileFormatSolution {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_ImportErrorFileFormatSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR: User Import.
        /// </summary>
        public static string Server_UsersViewModel_ImportErrorFileFormatTitle {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_ImportErrorFileFormatTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write to Panels.
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorImportHeader {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorImportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To port license keys to imported panels reset execution limit in iMonitor and write all users to Panels..
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorImportMessage {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorImportMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR: Import Successful - section licence is exceeded.
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorImportTitle {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorImportTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License for section user edit is invalid or even section users management is disabled..
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorMessage {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset execution limit in iMonitor and try it again..
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorSolution {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR: User edit is disabled.
        /// </summary>
        public static string Server_UsersViewModel_LicenseErrorTitle {
            get {
                return ResourceManager.GetString("Server_UsersViewModel_LicenseErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iMonitor.
        /// </summary>
        public static string ServerName {
            get {
                return ResourceManager.GetString("ServerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign lift.
        /// </summary>
        public static string ServerView_ClipEditView_AssignLift {
            get {
                return ResourceManager.GetString("ServerView_ClipEditView_AssignLift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clip.
        /// </summary>
        public static string ServerView_ClipEditView_Clip {
            get {
                return ResourceManager.GetString("ServerView_ClipEditView_Clip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clips.
        /// </summary>
        public static string ServerView_ClipEditView_ClipTitle {
            get {
                return ResourceManager.GetString("ServerView_ClipEditView_ClipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit clip.
        /// </summary>
        public static string ServerView_LiftDetail_EditClip {
            get {
                return ResourceManager.GetString("ServerView_LiftDetail_EditClip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit clip for the selected position..
        /// </summary>
        public static string ServerView_LiftDetail_EditClipHint {
            get {
                return ResourceManager.GetString("ServerView_LiftDetail_EditClipHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Before edit clips, select lift group or create new one..
        /// </summary>
        public static string ServerView_LiftDetail_UnselectLiftGroup {
            get {
                return ResourceManager.GetString("ServerView_LiftDetail_UnselectLiftGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware.
        /// </summary>
        public static string ServerView_StorageFilesViewerWindow_Title {
            get {
                return ResourceManager.GetString("ServerView_StorageFilesViewerWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse.
        /// </summary>
        public static string ServerView_StorageManagerView_Browse {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware.
        /// </summary>
        public static string ServerView_StorageManagerView_Firmware {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path on server.
        /// </summary>
        public static string ServerView_StorageManagerView_PathOnServer {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_PathOnServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plans.
        /// </summary>
        public static string ServerView_StorageManagerView_Plans {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_Plans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show files.
        /// </summary>
        public static string ServerView_StorageManagerView_ShowFiles {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_ShowFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select media type before.
        /// </summary>
        public static string ServerView_StorageManagerView_ShowPlanError {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_ShowPlanError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage size.
        /// </summary>
        public static string ServerView_StorageManagerView_StorageSize {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_StorageSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vm.
        /// </summary>
        public static string ServerView_StorageManagerView_VM {
            get {
                return ResourceManager.GetString("ServerView_StorageManagerView_VM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select storage device.
        /// </summary>
        public static string ServerView_StorageTreeViewBrowser_Title {
            get {
                return ResourceManager.GetString("ServerView_StorageTreeViewBrowser_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse.
        /// </summary>
        public static string ServerView_StorageTreeViewBrowserWindow_Title {
            get {
                return ResourceManager.GetString("ServerView_StorageTreeViewBrowserWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsuccesful camera restart have occured, try restart servis tool.
        /// </summary>
        public static string ServiceToolErrorDownloadingImageCameraDoesNotWorkSugg {
            get {
                return ResourceManager.GetString("ServiceToolErrorDownloadingImageCameraDoesNotWorkSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power cable is not connected to camera or local network connection failed, please try servis tool again.
        /// </summary>
        public static string ServiceToolErrorDownloadingImageDeviceNotFoundSugg {
            get {
                return ResourceManager.GetString("ServiceToolErrorDownloadingImageDeviceNotFoundSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service Mode.
        /// </summary>
        public static string ServiceToolServiceMode {
            get {
                return ResourceManager.GetString("ServiceToolServiceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service tool can&apos;t be used in service mode.
        /// </summary>
        public static string ServiceToolServiceModeSuggestion {
            get {
                return ResourceManager.GetString("ServiceToolServiceModeSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        public static string ServisToolPrint {
            get {
                return ResourceManager.GetString("ServisToolPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set actual date and time on server and devices.
        /// </summary>
        public static string SetActualTime {
            get {
                return ResourceManager.GetString("SetActualTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        public static string SetFilter {
            get {
                return ResourceManager.GetString("SetFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tube / Pit.
        /// </summary>
        public static string Shaft {
            get {
                return ResourceManager.GetString("Shaft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anti-sabotage system.
        /// </summary>
        public static string ShaftAntivandal {
            get {
                return ResourceManager.GetString("ShaftAntivandal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift has been blocked and cannot contact the iMonitor..
        /// </summary>
        public static string ShaftBlocked {
            get {
                return ResourceManager.GetString("ShaftBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Shaft no. .
        /// </summary>
        public static string ShaftNumber {
            get {
                return ResourceManager.GetString("ShaftNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abbreviated names number.
        /// </summary>
        public static string ShortTimeFormat {
            get {
                return ResourceManager.GetString("ShortTimeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Inputs.
        /// </summary>
        public static string ShowInputs {
            get {
                return ResourceManager.GetString("ShowInputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Outputs.
        /// </summary>
        public static string ShowOutputs {
            get {
                return ResourceManager.GetString("ShowOutputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Account Settings.
        /// </summary>
        public static string SipAccountSettings {
            get {
                return ResourceManager.GetString("SipAccountSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register Locally.
        /// </summary>
        public static string SipAccountUseLocal {
            get {
                return ResourceManager.GetString("SipAccountUseLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outgoing call to [{0}] failed. Send event to log..
        /// </summary>
        public static string SIPCallFail {
            get {
                return ResourceManager.GetString("SIPCallFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check network connection, configuration of SIP Account at the Panel. If problem occur send event log to melnoNex support..
        /// </summary>
        public static string SIPCallFailSugg {
            get {
                return ResourceManager.GetString("SIPCallFailSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Connect failed. Client can&apos;t register to server address {0}, port {1}.
        ///Event sent to log..
        /// </summary>
        public static string SIPConnectFail {
            get {
                return ResourceManager.GetString("SIPConnectFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check network connection and configuration of SIP Account at the Panel. If problem occur send event log to melnoNex support..
        /// </summary>
        public static string SIPConnectFailSugg {
            get {
                return ResourceManager.GetString("SIPConnectFailSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid IP address or call to [{0}] failed. Call to direct IP can&apos;t be established..
        /// </summary>
        public static string SIPDirectCallInvalidIP {
            get {
                return ResourceManager.GetString("SIPDirectCallInvalidIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Register to URI: {0} failed
        ///Server Response: &quot;{1}&quot;. Event sent to log..
        /// </summary>
        public static string SIPLineRegFail {
            get {
                return ResourceManager.GetString("SIPLineRegFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check configuration of your SIP Server and settings at the Panel. Retry registration from iMonitor. If problem is persist, send event log to melnoNex support..
        /// </summary>
        public static string SIPLineRegFailSugg {
            get {
                return ResourceManager.GetString("SIPLineRegFailSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port.
        /// </summary>
        public static string SIPPort {
            get {
                return ResourceManager.GetString("SIPPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Register finished with response code 503..
        /// </summary>
        public static string SipRegCode_503 {
            get {
                return ResourceManager.GetString("SipRegCode_503", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify configuration of SIP Server that has been used during registration..
        /// </summary>
        public static string SipRegCode_503_Sugg {
            get {
                return ResourceManager.GetString("SipRegCode_503_Sugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Server.
        /// </summary>
        public static string SIPServer {
            get {
                return ResourceManager.GetString("SIPServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Server Address.
        /// </summary>
        public static string SIPServerNoPort {
            get {
                return ResourceManager.GetString("SIPServerNoPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Address and Port.
        /// </summary>
        public static string SIPServerPort {
            get {
                return ResourceManager.GetString("SIPServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Stack settings.
        /// </summary>
        public static string SipStackSettings {
            get {
                return ResourceManager.GetString("SipStackSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIP Startup failed. SIP client will not register until restart of panel. 
        ///Event sent to log..
        /// </summary>
        public static string SIPStartFail {
            get {
                return ResourceManager.GetString("SIPStartFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart panel device to start sip client again. If problem is persist, send event log to melnoNex support.
        /// </summary>
        public static string SIPStartFailSugg {
            get {
                return ResourceManager.GetString("SIPStartFailSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if your audio input and output device is properly connected and configured, then restart panel device to start sip client again. If problem is persist, send event log to melnoNex support.
        /// </summary>
        public static string SIPStartFailSuggNoAudioDevice {
            get {
                return ResourceManager.GetString("SIPStartFailSuggNoAudioDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size.
        /// </summary>
        public static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slovakia.
        /// </summary>
        public static string sk {
            get {
                return ResourceManager.GetString("sk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loaded messages can&apos;t be played in Small Message Studio, try Firmware Studio.
        /// </summary>
        public static string SmallStudioCantBeLoadedFromDevice {
            get {
                return ResourceManager.GetString("SmallStudioCantBeLoadedFromDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All messages will be deleted in the device, do you want to continue?.
        /// </summary>
        public static string SmallStudioDeleteAllMsgsInDevice {
            get {
                return ResourceManager.GetString("SmallStudioDeleteAllMsgsInDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playlist Player Error.
        /// </summary>
        public static string SmallStudioErrorWhilePlaying {
            get {
                return ResourceManager.GetString("SmallStudioErrorWhilePlaying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem occurred while playing the playlist.
        ///Try to check the messages in the Firmware Studio.
        ///If problem is persist send logs to melnoNex support..
        /// </summary>
        public static string SmallStudioErrorWhilePlayingDesc {
            get {
                return ResourceManager.GetString("SmallStudioErrorWhilePlayingDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iMonitor - Small Message Studio.
        /// </summary>
        public static string SmallStudioHeader {
            get {
                return ResourceManager.GetString("SmallStudioHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem occurred while loading the messages from the device,
        ///check the device - whether new messages were sucessfully downloaded or the device is disconnected.
        ///If problem is persist send logs to melnoNex support..
        /// </summary>
        public static string SmallStudioLoadFromDeviceError {
            get {
                return ResourceManager.GetString("SmallStudioLoadFromDeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while loading messages from the device.
        /// </summary>
        public static string SmallStudioLoadFromDeviceErrorDesc {
            get {
                return ResourceManager.GetString("SmallStudioLoadFromDeviceErrorDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no messages in the device.
        /// </summary>
        public static string SmallStudioLoadFromDeviceNoMessages {
            get {
                return ResourceManager.GetString("SmallStudioLoadFromDeviceNoMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages can´t be deleted in the device due to an unexpected error.
        ///Try again later..
        /// </summary>
        public static string SmallStudioMessagesCantBeDeleted {
            get {
                return ResourceManager.GetString("SmallStudioMessagesCantBeDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages were successfully deleted in the device..
        /// </summary>
        public static string SmallStudioMessagesWasDeleted {
            get {
                return ResourceManager.GetString("SmallStudioMessagesWasDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mic level.
        /// </summary>
        public static string SmallStudioMicLevel {
            get {
                return ResourceManager.GetString("SmallStudioMicLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microphone volume.
        /// </summary>
        public static string SmallStudioMicVolume {
            get {
                return ResourceManager.GetString("SmallStudioMicVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playlist.
        /// </summary>
        public static string SmallStudioPlaylistHeader {
            get {
                return ResourceManager.GetString("SmallStudioPlaylistHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved sucessfully.
        /// </summary>
        public static string SmallStudioSavedSuccesffully {
            get {
                return ResourceManager.GetString("SmallStudioSavedSuccesffully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem occurred while saving the messages to the device, check the device - whether new messages were sucessfully uploaded.
        ///If problem is persist send logs to melnoNex support..
        /// </summary>
        public static string SmallStudioSaveToDeviceError {
            get {
                return ResourceManager.GetString("SmallStudioSaveToDeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while Saving to Device.
        /// </summary>
        public static string SmallStudioSaveToDeviceErrorDesc {
            get {
                return ResourceManager.GetString("SmallStudioSaveToDeviceErrorDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected input level control is not available.
        ///Recording can be managed by other application..
        /// </summary>
        public static string SmallStudioSelectedMicError {
            get {
                return ResourceManager.GetString("SmallStudioSelectedMicError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Mic Device.
        /// </summary>
        public static string SmallStudioSelectMicrophone {
            get {
                return ResourceManager.GetString("SmallStudioSelectMicrophone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select folder.
        /// </summary>
        public static string SmallStudioSelectSource {
            get {
                return ResourceManager.GetString("SmallStudioSelectSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages will be loaded from the Device to the Small Message Studio. Current messages in SMS will be removed.
        ///Do you want to continue?.
        /// </summary>
        public static string SmallStudioToolBarFromDevice {
            get {
                return ResourceManager.GetString("SmallStudioToolBarFromDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages will be loaded from the Directory to the Small Message Studio. Current messages in SMS will be removed.
        ///Do you want to continue?.
        /// </summary>
        public static string SmallStudioToolBarLoadFromDirectory {
            get {
                return ResourceManager.GetString("SmallStudioToolBarLoadFromDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages will be saved from the Small Message Studio to the Directory. All Messages in the Directory will be removed.
        ///The messages will be named according to its sorting in the Small Message Studio.
        ///Do you want to continue?.
        /// </summary>
        public static string SmallStudioToolBarNewSet {
            get {
                return ResourceManager.GetString("SmallStudioToolBarNewSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages will be saved from the Small Message Studio to the Directory. All Messages in the Directory will be removed.
        ///The messages will be named according to its sorting in the Small Message Studio.
        ///Do you want to continue?.
        /// </summary>
        public static string SmallStudioToolBarSaveToDirectory {
            get {
                return ResourceManager.GetString("SmallStudioToolBarSaveToDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages will be saved from the Small Message Studio to the Device. All Messages in the Device will be removed.
        ///The messages will be named according to its sorting in the Small Message Studio.
        ///Do you want to continue?.
        /// </summary>
        public static string SmallStudioToolBarToDevice {
            get {
                return ResourceManager.GetString("SmallStudioToolBarToDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message.
        /// </summary>
        public static string SmallStudioUserMessage {
            get {
                return ResourceManager.GetString("SmallStudioUserMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position numeral.
        /// </summary>
        public static string SmallStudioUserNumeral {
            get {
                return ResourceManager.GetString("SmallStudioUserNumeral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS notifications.
        /// </summary>
        public static string SMSNotifications {
            get {
                return ResourceManager.GetString("SMSNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email/SMTP settings.
        /// </summary>
        public static string SMTP_Settings {
            get {
                return ResourceManager.GetString("SMTP_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP server:.
        /// </summary>
        public static string SmtpServerAddress {
            get {
                return ResourceManager.GetString("SmtpServerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain.
        /// </summary>
        public static string SmtpServerAuthDomain {
            get {
                return ResourceManager.GetString("SmtpServerAuthDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy From.
        /// </summary>
        public static string SmtpServerAuthFromUrl {
            get {
                return ResourceManager.GetString("SmtpServerAuthFromUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Authentication.
        /// </summary>
        public static string SmtpServerAuthMenu {
            get {
                return ResourceManager.GetString("SmtpServerAuthMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password:.
        /// </summary>
        public static string SmtpServerAuthPassword {
            get {
                return ResourceManager.GetString("SmtpServerAuthPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type:.
        /// </summary>
        public static string SmtpServerAuthType {
            get {
                return ResourceManager.GetString("SmtpServerAuthType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without SMTP Authentication.
        /// </summary>
        public static string SmtpServerAuthTypeNone {
            get {
                return ResourceManager.GetString("SmtpServerAuthTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use SSL.
        /// </summary>
        public static string SmtpServerAuthTypeSSL {
            get {
                return ResourceManager.GetString("SmtpServerAuthTypeSSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use TLS.
        /// </summary>
        public static string SmtpServerAuthTypeTLS {
            get {
                return ResourceManager.GetString("SmtpServerAuthTypeTLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string SmtpServerAuthUsername {
            get {
                return ResourceManager.GetString("SmtpServerAuthUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is not possible to send to user notification e-mail, beacause server SMTP isn&apos;t set..
        /// </summary>
        public static string SMTPServerIsNotSet {
            get {
                return ResourceManager.GetString("SMTPServerIsNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port:.
        /// </summary>
        public static string SmtpServerPort {
            get {
                return ResourceManager.GetString("SmtpServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Server Settings.
        /// </summary>
        public static string SmtpServerSettings {
            get {
                return ResourceManager.GetString("SmtpServerSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test connection.
        /// </summary>
        public static string SmtpServerTestMenu {
            get {
                return ResourceManager.GetString("SmtpServerTestMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using new SMTP settings send test e-mail to &quot;{0}&quot;..
        /// </summary>
        public static string SmtpServerTestQuestion {
            get {
                return ResourceManager.GetString("SmtpServerTestQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using new SMTP settings send test e-mail to Your e-mail (this question covers all e-mail users)..
        /// </summary>
        public static string SmtpServerTestQuestionSol {
            get {
                return ResourceManager.GetString("SmtpServerTestQuestionSol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send TEST to.
        /// </summary>
        public static string SmtpServerTestRecipient {
            get {
                return ResourceManager.GetString("SmtpServerTestRecipient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send test e-mail failed. Please verify your SMTP Server Settings..
        /// </summary>
        public static string SmtpServerTestResultErr {
            get {
                return ResourceManager.GetString("SmtpServerTestResultErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send test e-mail succesfully finished..
        /// </summary>
        public static string SmtpServerTestResultOk {
            get {
                return ResourceManager.GetString("SmtpServerTestResultOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        public static string SmtpServerTestSend {
            get {
                return ResourceManager.GetString("SmtpServerTestSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to S/n.
        /// </summary>
        public static string Sn {
            get {
                return ResourceManager.GetString("Sn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot interval.
        /// </summary>
        public static string SnapshotInterval {
            get {
                return ResourceManager.GetString("SnapshotInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solution Time.
        /// </summary>
        public static string SolutionTime {
            get {
                return ResourceManager.GetString("SolutionTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solver.
        /// </summary>
        public static string Solver {
            get {
                return ResourceManager.GetString("Solver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solve rescue action.
        /// </summary>
        public static string SolveRescueAction {
            get {
                return ResourceManager.GetString("SolveRescueAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speaker.
        /// </summary>
        public static string Speaker {
            get {
                return ResourceManager.GetString("Speaker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speaker volume.
        /// </summary>
        public static string SpeakerVolume {
            get {
                return ResourceManager.GetString("SpeakerVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual setup.
        /// </summary>
        public static string StartCheckingActualSetup {
            get {
                return ResourceManager.GetString("StartCheckingActualSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check network statistics and receivers queue state.
        ///To start this feature, server must be restarted..
        /// </summary>
        public static string StartCheckingActualSetupToolTip {
            get {
                return ResourceManager.GetString("StartCheckingActualSetupToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start value of period must be less than end value..
        /// </summary>
        public static string StartEndValueMismatch {
            get {
                return ResourceManager.GetString("StartEndValueMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statistics.
        /// </summary>
        public static string Statistics {
            get {
                return ResourceManager.GetString("Statistics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status call.
        /// </summary>
        public static string StatusCall {
            get {
                return ResourceManager.GetString("StatusCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New conference request is open and panel is waiting to be called.
        ///If no one joins conference call conference will automatically end..
        /// </summary>
        public static string StatusCallHint {
            get {
                return ResourceManager.GetString("StatusCallHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped.
        /// </summary>
        public static string Stopped {
            get {
                return ResourceManager.GetString("Stopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to String.
        /// </summary>
        public static string StringType {
            get {
                return ResourceManager.GetString("StringType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string SUCCESS {
            get {
                return ResourceManager.GetString("SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surname.
        /// </summary>
        public static string Surname {
            get {
                return ResourceManager.GetString("Surname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surveillance.
        /// </summary>
        public static string Surveillance {
            get {
                return ResourceManager.GetString("Surveillance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System restart.
        /// </summary>
        public static string SystemRestart {
            get {
                return ResourceManager.GetString("SystemRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart is going to start. The process could take several minutes..
        /// </summary>
        public static string SystemRestartConfirmation {
            get {
                return ResourceManager.GetString("SystemRestartConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to restart computer immediately?.
        /// </summary>
        public static string SystemRestartQuestion {
            get {
                return ResourceManager.GetString("SystemRestartQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State system.
        /// </summary>
        public static string SystemState {
            get {
                return ResourceManager.GetString("SystemState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technician.
        /// </summary>
        public static string Technician {
            get {
                return ResourceManager.GetString("Technician", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technicians.
        /// </summary>
        public static string Technicians {
            get {
                return ResourceManager.GetString("Technicians", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string TelephoneNrType {
            get {
                return ResourceManager.GetString("TelephoneNrType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Telephone No.
        /// </summary>
        public static string TelNr {
            get {
                return ResourceManager.GetString("TelNr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tel. number.
        /// </summary>
        public static string TelNum {
            get {
                return ResourceManager.GetString("TelNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text screen.
        /// </summary>
        public static string Text_view {
            get {
                return ResourceManager.GetString("Text_view", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time format hh:mm:ss.
        /// </summary>
        public static string TimeFormat_DefaultValue {
            get {
                return ResourceManager.GetString("TimeFormat_DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time interval type.
        /// </summary>
        public static string TimeIntervalType {
            get {
                return ResourceManager.GetString("TimeIntervalType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time left.
        /// </summary>
        public static string TimeLeft {
            get {
                return ResourceManager.GetString("TimeLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout expired.
        /// </summary>
        public static string TIMEOUT_EXPIRED {
            get {
                return ResourceManager.GetString("TIMEOUT_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occurred before transaction was completed - maybe response to optoin was lost. Please retry..
        /// </summary>
        public static string TIMEOUT_OCCURED {
            get {
                return ResourceManager.GetString("TIMEOUT_OCCURED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timestamp.
        /// </summary>
        public static string Timestamp {
            get {
                return ResourceManager.GetString("Timestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time type.
        /// </summary>
        public static string TimeType {
            get {
                return ResourceManager.GetString("TimeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To date.
        /// </summary>
        public static string ToDateTime {
            get {
                return ResourceManager.GetString("ToDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too big.
        /// </summary>
        public static string TooBig {
            get {
                return ResourceManager.GetString("TooBig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too long.
        /// </summary>
        public static string TooLong {
            get {
                return ResourceManager.GetString("TooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too short.
        /// </summary>
        public static string TooShort {
            get {
                return ResourceManager.GetString("TooShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too small.
        /// </summary>
        public static string TooSmall {
            get {
                return ResourceManager.GetString("TooSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected response from option periodical check on address &quot;{0}&quot; and port &quot;{1}&quot; !!!.
        /// </summary>
        public static string TranErrorString12 {
            get {
                return ResourceManager.GetString("TranErrorString12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing response from option periodical check on address &quot;{0}&quot; and port &quot;{1}&quot; !!!.
        /// </summary>
        public static string TranErrorString13 {
            get {
                return ResourceManager.GetString("TranErrorString13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Response from option periodical check on address &quot;{0}&quot; and port &quot;{1}&quot; came too late !!!.
        /// </summary>
        public static string TranErrorString23 {
            get {
                return ResourceManager.GetString("TranErrorString23", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing response from option password check on address &quot;{0}&quot; and port &quot;{1}&quot; !!!.
        /// </summary>
        public static string TranErrorString31 {
            get {
                return ResourceManager.GetString("TranErrorString31", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Response from option password check on address &quot;{0}&quot; and port &quot;{1}&quot; came too late !!!.
        /// </summary>
        public static string TranErrorString32 {
            get {
                return ResourceManager.GetString("TranErrorString32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error processing response from option password check on address &quot;{0}&quot; and port &quot;{1}&quot; !!!.
        /// </summary>
        public static string TranErrorString33 {
            get {
                return ResourceManager.GetString("TranErrorString33", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option transaction collision occured (choosed panel is perhaps used by other user).
        ///Please try again later..
        /// </summary>
        public static string TransactionCollsBusyString {
            get {
                return ResourceManager.GetString("TransactionCollsBusyString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer call.
        /// </summary>
        public static string TransferCall {
            get {
                return ResourceManager.GetString("TransferCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel was transferred to internal extension..
        /// </summary>
        public static string TransferredCall {
            get {
                return ResourceManager.GetString("TransferredCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option transaction in process.
        /// </summary>
        public static string TransInProgress {
            get {
                return ResourceManager.GetString("TransInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option transaction already in progress, do you want to continue?.
        /// </summary>
        public static string TransInProgressInfo {
            get {
                return ResourceManager.GetString("TransInProgressInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to continue?.
        /// </summary>
        public static string TransInProgressQuestion {
            get {
                return ResourceManager.GetString("TransInProgressQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        public static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try it again..
        /// </summary>
        public static string TryItAgain {
            get {
                return ResourceManager.GetString("TryItAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to open the file..
        /// </summary>
        public static string UnableToOpenFile {
            get {
                return ResourceManager.GetString("UnableToOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save the file..
        /// </summary>
        public static string UnableToSaveFile {
            get {
                return ResourceManager.GetString("UnableToSaveFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown caller.
        /// </summary>
        public static string UnknownCaller {
            get {
                return ResourceManager.GetString("UnknownCaller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrading.
        /// </summary>
        public static string Upgrading {
            get {
                return ResourceManager.GetString("Upgrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} is calling.
        /// </summary>
        public static string UserCalling {
            get {
                return ResourceManager.GetString("UserCalling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to change the role of this user?.
        /// </summary>
        public static string UserRoleChangeMessage {
            get {
                return ResourceManager.GetString("UserRoleChangeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The rights of the user change with the new role..
        /// </summary>
        public static string UserRoleChangeSolution {
            get {
                return ResourceManager.GetString("UserRoleChangeSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change of user role.
        /// </summary>
        public static string UserRoleChangeTitle {
            get {
                return ResourceManager.GetString("UserRoleChangeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify.
        /// </summary>
        public static string Verify {
            get {
                return ResourceManager.GetString("Verify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voice messages saved successfully..
        /// </summary>
        public static string VoiceMessagesSavedSuccessfully {
            get {
                return ResourceManager.GetString("VoiceMessagesSavedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong format.
        /// </summary>
        public static string WrongFormat {
            get {
                return ResourceManager.GetString("WrongFormat", resourceCulture);
            }
        }
    }
}
