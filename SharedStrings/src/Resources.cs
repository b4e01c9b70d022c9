namespace SharedStrings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Contacts.
        /// </summary>
        public static string Contacts {
            // When resourceCulture is null, ResourceManager uses the current UI culture and falls
            // back through its parent cultures to the neutral resources. A key found nowhere in
            // that chain yields null, not an empty string, so callers that concatenate or bind the
            // result must allow for null.
            get {
                // Each read calls GetString again and the property caches nothing. A change of
                // resourceCulture or of the current UI culture therefore shows up on the next
                // access, with no reset needed.
                return ResourceManager.GetString("Contacts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Panel.
        /// </summary>
        public static string ControlPanelNoRights {
            get {
                // Only the quoted key decides the lookup. Renaming the property leaves it working,
                // but editing this literal detaches it from the matching entry in every culture's
                // resource file at once.
                return ResourceManager.GetString("ControlPanelNoRights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select at least one item from the tree on the left to begin ..
        /// </summary>
        public static string ControlPanelNoRightsSugg {
            get {
                // GetString throws InvalidOperationException when the entry under this key is not
                // a string. It throws MissingManifestResourceException when no resource set, not
                // even the neutral one, can be found.
                return ResourceManager.GetString("ControlPanelNoRightsSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot receive acknowledge.
        /// </summary>
        public static string CPC_CannotReceiveAck {
            get {
                // The CPC_ messages are independent entries. A culture that lacks one of them
                // shows the neutral text for that message only, while the others stay translated.
                return ResourceManager.GetString("CPC_CannotReceiveAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot receive alarm..
        /// </summary>
        public static string CPC_CannotReceiveAlarm {
            get {
                return ResourceManager.GetString("CPC_CannotReceiveAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot receive ID.
        /// </summary>
        public static string CPC_CannotRecieveId {
            get {
                // The key is matched exactly as written. Any change to its spelling must also be
                // made in the resource file of every culture, or the lookup finds nothing and
                // returns null.
                return ResourceManager.GetString("CPC_CannotRecieveId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expected different character..
        /// </summary>
        public static string CPC_EXPECTED_DIFFERENT_CHARACTER {
            get {
                return ResourceManager.GetString("CPC_EXPECTED_DIFFERENT_CHARACTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slave is not responding..
        /// </summary>
        public static string CPC_SlaveIsNotResponding {
            get {
                return ResourceManager.GetString("CPC_SlaveIsNotResponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create directory.
        /// </summary>
        public static string CreateDir {
            get {
                return ResourceManager.GetString("CreateDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create group.
        /// </summary>
        public static string CreateGroup {
            get {
                return ResourceManager.GetString("CreateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create group.
        /// </summary>
        public static string CreateGroupMenu {
            get {
                // This holds the same neutral text as CreateGroup, but it is a separate key, so
                // the two can be translated differently. Merging them into one key would remove
                // that choice for every culture.
                return ResourceManager.GetString("CreateGroupMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create lift.
        /// </summary>
        public static string CreateLift {
            get {
                return ResourceManager.GetString("CreateLift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift was added to the group successfully.
        /// </summary>
        public static string CreateLiftGroup {
            get {
                // CreateLiftGroup and CreateUserGroup are full sentences that differ only in the
                // noun. Each is its own entry, so no shared template is formatted here.
                return ResourceManager.GetString("CreateLiftGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create lift.
        /// </summary>
        public static string CreateLiftMenu {
            get {
                // This is kept apart from CreateLift even though the neutral wording matches. A
                // translator can shorten the menu entry without changing the other label.
                return ResourceManager.GetString("CreateLiftMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create plan.
        /// </summary>
        public static string CreatePlanMenu {
            get {
                // CreatePlanMenu and DeletePlanMenu are separate entries whose neutral wording is
                // not parallel. Each is translated on its own terms, and neither text is derived
                // from the other.
                return ResourceManager.GetString("CreatePlanMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create role.
        /// </summary>
        public static string CreateRole {
            get {
                return ResourceManager.GetString("CreateRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create role.
        /// </summary>
        public static string CreateRoleMenu {
            get {
                // This is a separate key from CreateRole. Editing one entry in the resource file
                // leaves the other unchanged, even where their texts are identical today.
                return ResourceManager.GetString("CreateRoleMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create user.
        /// </summary>
        public static string CreateUser {
            get {
                return ResourceManager.GetString("CreateUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User was added to the group successfully.
        /// </summary>
        public static string CreateUserGroup {
            get {
                return ResourceManager.GetString("CreateUserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create user.
        /// </summary>
        public static string CreateUserMenu {
            get {
                // This is paired with CreateUser under its own key. Both need an entry in the
                // neutral resources; if either is missing, that getter returns null in every
                // culture.
                return ResourceManager.GetString("CreateUserMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to cs.
        /// </summary>
        public static string cs {
            get {
                // This is an ordinary key. The value returned is whatever the resolved culture
                // stores under "cs", and the resource files are free to make it differ from the
                // key.
                return ResourceManager.GetString("cs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current password.
        /// </summary>
        public static string CurrentPassword {
            get {
                return ResourceManager.GetString("CurrentPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current user.
        /// </summary>
        public static string CurrentUser {
            get {
                return ResourceManager.GetString("CurrentUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom beep.
        /// </summary>
        public static string CustomBeep {
            get {
                return ResourceManager.GetString("CustomBeep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date and time.
        /// </summary>
        public static string DateTimeType {
            get {
                return ResourceManager.GetString("DateTimeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        public static string DateType {
            get {
                return ResourceManager.GetString("DateType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to day.
        /// </summary>
        public static string Day {
            get {
                // Day and Days are two fixed forms chosen by the caller, and no plural rule is
                // applied here. A language with more plural forms still gets only these two texts.
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to day(s).
        /// </summary>
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 (HT).
        /// </summary>
        public static string DB_15 {
            get {
                // The key is matched literally, and the displayed text comes only from the
                // resource file.
                return ResourceManager.GetString("DB_15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO Helios.
        /// </summary>
        public static string DB_2N_HELIOS {
            get {
                // The DB_2N_ entries are translatable like any other. A culture can override one
                // without touching the rest, and a missing override falls back to the neutral
                // text.
                return ResourceManager.GetString("DB_2N_HELIOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO Lift1.
        /// </summary>
        public static string DB_2N_LIFT1 {
            get {
                return ResourceManager.GetString("DB_2N_LIFT1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO Lift8.
        /// </summary>
        public static string DB_2N_LIFT8 {
            get {
                return ResourceManager.GetString("DB_2N_LIFT8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO LiftIP.
        /// </summary>
        public static string DB_2N_LIFTIP {
            get {
                return ResourceManager.GetString("DB_2N_LIFTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO LiftNet.
        /// </summary>
        public static string DB_2N_LIFTNET {
            get {
                return ResourceManager.GetString("DB_2N_LIFTNET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO SingleTalk.
        /// </summary>
        public static string DB_2N_SINGLETALK {
            get {
                return ResourceManager.GetString("DB_2N_SINGLETALK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ACCEPT.
        /// </summary>
        public static string DB_ACCEPT {
            get {
                // The returned text is display text and changes with the culture. Code that needs
                // to recognise an accepted state should compare keys or values of its own, never
                // this string.
                return ResourceManager.GetString("DB_ACCEPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to admin.
        /// </summary>
        public static string DB_ADMIN {
            get {
                // Role names here are for display only. Checking a user's role by comparing
                // against this string would give different answers under different cultures.
                return ResourceManager.GetString("DB_ADMIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ANSWERED.
        /// </summary>
        public static string DB_ANSWERED {
            get {
                // Each call state has its own key, so one state's label can be reworded or
                // translated without affecting the others.
                return ResourceManager.GetString("DB_ANSWERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUDIO error.
        /// </summary>
        public static string DB_AUDIO_ERROR {
            get {
                return ResourceManager.GetString("DB_AUDIO_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUTHORIZED.
        /// </summary>
        public static string DB_AUTHORIZED {
            get {
                return ResourceManager.GetString("DB_AUTHORIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BATTERY failure.
        /// </summary>
        public static string DB_BATTERY_FAILURE {
            get {
                return ResourceManager.GetString("DB_BATTERY_FAILURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine.
        /// </summary>
        public static string DB_CABINE {
            get {
                // The key must stay as written even if the displayed wording is changed in the
                // resource file. Only the text, not the key, is what users see.
                return ResourceManager.GetString("DB_CABINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine bottom.
        /// </summary>
        public static string DB_CABINE_BOTTOM {
            get {
                return ResourceManager.GetString("DB_CABINE_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine top.
        /// </summary>
        public static string DB_CABINE_TOP {
            get {
                return ResourceManager.GetString("DB_CABINE_TOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine2.
        /// </summary>
        public static string DB_CABINE2 {
            get {
                // The plain, top and bottom variants for both cabines are six distinct keys. All
                // six can be translated independently, and none is built from another.
                return ResourceManager.GetString("DB_CABINE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine2 bottom.
        /// </summary>
        public static string DB_CABINE2_BOTTOM {
            get {
                return ResourceManager.GetString("DB_CABINE2_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cabine2 top.
        /// </summary>
        public static string DB_CABINE2_TOP {
            get {
                return ResourceManager.GetString("DB_CABINE2_TOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CALLING.
        /// </summary>
        public static string DB_CALLING {
            get {
                return ResourceManager.GetString("DB_CALLING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CPC antenna.
        /// </summary>
        public static string DB_CPC_ANTENNA {
            get {
                return ResourceManager.GetString("DB_CPC_ANTENNA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CPC antenna.
        /// </summary>
        public static string DB_CPC_ANTENNA_EXT {
            get {
                // This shares its neutral text with DB_CPC_ANTENNA but is a distinct key, so the
                // two labels can differ in a translation. They are not interchangeable for
                // lookups.
                return ResourceManager.GetString("DB_CPC_ANTENNA_EXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CPC Kone.
        /// </summary>
        public static string DB_CPC_KONE {
            get {
                return ResourceManager.GetString("DB_CPC_KONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DISABLED.
        /// </summary>
        public static string DB_DISABLED {
            get {
                // The upper-case neutral text is a choice made in the resource file. No case
                // conversion happens here, so a translation keeps whatever casing it was given.
                return ResourceManager.GetString("DB_DISABLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DISPATCHED.
        /// </summary>
        public static string DB_DISPATCHED {
            get {
                return ResourceManager.GetString("DB_DISPATCHED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to dispatcher.
        /// </summary>
        public static string DB_DISPATCHER {
            get {
                return ResourceManager.GetString("DB_DISPATCHER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine room.
        /// </summary>
        public static string DB_ENGINE_ROOM {
            get {
                return ResourceManager.GetString("DB_ENGINE_ROOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR.
        /// </summary>
        public static string DB_ERROR {
            get {
                return ResourceManager.GetString("DB_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR call end.
        /// </summary>
        public static string DB_ERROR_CALL_END {
            get {
                return ResourceManager.GetString("DB_ERROR_CALL_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ERROR call solved by server.
        /// </summary>
        public static string DB_ERROR_CALL_SOLVED_BY_SERVER {
            get {
                return ResourceManager.GetString("DB_ERROR_CALL_SOLVED_BY_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to firemen.
        /// </summary>
        public static string DB_FIREMAN {
            get {
                return ResourceManager.GetString("DB_FIREMAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IDLE.
        /// </summary>
        public static string DB_IDLE {
            get {
                return ResourceManager.GetString("DB_IDLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to INCOMING.
        /// </summary>
        public static string DB_INCOMING {
            get {
                return ResourceManager.GetString("DB_INCOMING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to mandatory.
        /// </summary>
        public static string DB_MANDATORY {
            get {
                // This is paired with DB_OPTIONAL, but each is looked up separately. A culture
                // that lacks one shows the neutral text for it while using its own text for the
                // other.
                return ResourceManager.GetString("DB_MANDATORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MISSED.
        /// </summary>
        public static string DB_MISSED {
            get {
                return ResourceManager.GetString("DB_MISSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal call.
        /// </summary>
        public static string DB_NORMAL_CALL {
            get {
                return ResourceManager.GetString("DB_NORMAL_CALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOT REGISTERED.
        /// </summary>
        public static string DB_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("DB_NOT_REGISTERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One calling.
        /// </summary>
        public static string DB_ONE {
            get {
                return ResourceManager.GetString("DB_ONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to optional.
        /// </summary>
        public static string DB_OPTIONAL {
            get {
                return ResourceManager.GetString("DB_OPTIONAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUTGOING.
        /// </summary>
        public static string DB_OUTGOING {
            get {
                return ResourceManager.GetString("DB_OUTGOING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to P100 device.
        /// </summary>
        public static string DB_P100 {
            get {
                return ResourceManager.GetString("DB_P100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to P100 ALARM.
        /// </summary>
        public static string DB_P100_ALARM {
            get {
                return ResourceManager.GetString("DB_P100_ALARM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to REGISTERED.
        /// </summary>
        public static string DB_REGISTERED {
            get {
                // This is a separate key from DB_NOT_REGISTERED. Neither text is derived from the
                // other, so the wording of both states lives wholly in the resource file.
                return ResourceManager.GetString("DB_REGISTERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to REJECT.
        /// </summary>
        public static string DB_REJECT {
            get {
                return ResourceManager.GetString("DB_REJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RESCUE in action.
        /// </summary>
        public static string DB_RESCUE_ACTION {
            get {
                return ResourceManager.GetString("DB_RESCUE_ACTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RINGING.
        /// </summary>
        public static string DB_RINGING {
            get {
                return ResourceManager.GetString("DB_RINGING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RUNNING.
        /// </summary>
        public static string DB_RUNNING {
            get {
                return ResourceManager.GetString("DB_RUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving to the database failed..
        /// </summary>
        public static string DB_SaveFailed {
            get {
                return ResourceManager.GetString("DB_SaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shaft bottom.
        /// </summary>
        public static string DB_SHAFT_BOTTOM {
            get {
                return ResourceManager.GetString("DB_SHAFT_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to STARTING.
        /// </summary>
        public static string DB_STARTING {
            get {
                return ResourceManager.GetString("DB_STARTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to STUCKED button.
        /// </summary>
        public static string DB_STUCKED_BUTTON {
            get {
                return ResourceManager.GetString("DB_STUCKED_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to superuser.
        /// </summary>
        public static string DB_SUPERUSER {
            get {
                return ResourceManager.GetString("DB_SUPERUSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TCP.
        /// </summary>
        public static string DB_TCP {
            get {
                // Protocol labels are looked up like other text, so a culture may supply its own
                // wording. Code that needs the protocol itself should not parse this label.
                return ResourceManager.GetString("DB_TCP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to technician.
        /// </summary>
        public static string DB_TECHNICIAN {
            get {
                return ResourceManager.GetString("DB_TECHNICIAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TLS.
        /// </summary>
        public static string DB_TLS {
            get {
                return ResourceManager.GetString("DB_TLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TRANSFERRED.
        /// </summary>
        public static string DB_TRANSFERRED {
            get {
                return ResourceManager.GetString("DB_TRANSFERRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UDP.
        /// </summary>
        public static string DB_UDP {
            get {
                return ResourceManager.GetString("DB_UDP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UNAUTHORIZED.
        /// </summary>
        public static string DB_UNAUTHORIZED {
            get {
                return ResourceManager.GetString("DB_UNAUTHORIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UNKNOWN.
        /// </summary>
        public static string DB_UNKNOWN {
            get {
                return ResourceManager.GetString("DB_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WAITING FOR RECONFIGURE.
        /// </summary>
        public static string DB_WAITING_FOR_RECONFIGURE {
            get {
                return ResourceManager.GetString("DB_WAITING_FOR_RECONFIGURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The English name (or its abbreviation) is not valid..
        /// </summary>
        public static string DbCacheInvalidChar {
            get {
                // The DbCache validation messages have no placeholders in their neutral text. The
                // limit, mask or field that failed is not part of the message and must be shown
                // separately.
                return ResourceManager.GetString("DbCacheInvalidChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value is too large..
        /// </summary>
        public static string DbCacheValEMax {
            get {
                // Passing this text through string.Format only works while no translation adds
                // braces. A single brace in any culture's text would make such a call throw
                // FormatException.
                return ResourceManager.GetString("DbCacheValEMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value is too small..
        /// </summary>
        public static string DbCacheValEMin {
            get {
                // Min and Max are separate entries, so each culture can word the two bounds
                // independently. Swapping the keys would swap the messages shown for a lower and
                // an upper bound.
                return ResourceManager.GetString("DbCacheValEMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please fil in all highlighted fields..
        /// </summary>
        public static string DbCacheValENull {
            get {
                // The displayed wording is taken from the resource file as stored. Rewording it
                // there changes the message without any change to this key or property.
                return ResourceManager.GetString("DbCacheValENull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value is not unique..
        /// </summary>
        public static string DbCacheValEUnique {
            get {
                // The uniqueness message carries no duplicate value in its text. A caller that
                // wants to name the clashing entry has to append it itself.
                return ResourceManager.GetString("DbCacheValEUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value does not match mask..
        /// </summary>
        public static string DbCacheValMask {
            get {
                // The mask itself does not appear in the message, because the neutral text has no
                // format item to receive it.
                return ResourceManager.GetString("DbCacheValMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to de.
        /// </summary>
        public static string de {
            get {
                // This key shares its spelling with a culture code, but it is looked up as plain
                // text. Reading it does not change resourceCulture or the culture used for any
                // other lookup.
                return ResourceManager.GetString("de", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivation.
        /// </summary>
        public static string Deactivation {
            get {
                return ResourceManager.GetString("Deactivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivation action.
        /// </summary>
        public static string DeactivationAction {
            get {
                // Deactivation, DeactivationAction and DeactivationColor are three independent
                // keys. A culture missing any one of them falls back to the neutral text for that
                // one only.
                return ResourceManager.GetString("DeactivationAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivation color.
        /// </summary>
        public static string DeactivationColor {
            get {
                return ResourceManager.GetString("DeactivationColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BRILEVIO TCP/IP server.
        /// </summary>
        public static string DefaultConnectionTitle {
            get {
                // The connection title is resolved per culture like any other label. Nothing here
                // fixes it to one language, so a culture can replace it entirely.
                return ResourceManager.GetString("DefaultConnectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value.
        /// </summary>
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete action.
        /// </summary>
        public static string DeleteAction {
            get {
                // Delete, DeleteAction and DeleteBehavior are separate entries. Sharing the
                // leading word in the neutral text does not link their translations.
                return ResourceManager.GetString("DeleteAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete behavior.
        /// </summary>
        public static string DeleteBehavior {
            get {
                return ResourceManager.GetString("DeleteBehavior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete group.
        /// </summary>
        public static string DeleteGroup {
            get {
                return ResourceManager.GetString("DeleteGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete group.
        /// </summary>
        public static string DeleteGroupMenu {
            get {
                // This holds the same neutral text as DeleteGroup but is its own key, so the menu
                // entry and the other label can be translated differently.
                return ResourceManager.GetString("DeleteGroupMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete lift.
        /// </summary>
        public static string DeleteLift {
            get {
                return ResourceManager.GetString("DeleteLift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete lift.
        /// </summary>
        public static string DeleteLiftMenu {
            get {
                // This is kept apart from DeleteLift despite matching neutral text. Changing one
                // entry in a resource file leaves the other as it was.
                return ResourceManager.GetString("DeleteLiftMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to delete selected items?.
        /// </summary>
        public static string DeleteMsgProceed {
            get {
                // DeleteMsgProceed and DeleteMsgProceedDesc are two entries meant to be read
                // together. If only one is translated, the prompt shows in two languages.
                return ResourceManager.GetString("DeleteMsgProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected items and all underlying configurations will be deleted!.
        /// </summary>
        public static string DeleteMsgProceedDesc {
            get {
                return ResourceManager.GetString("DeleteMsgProceedDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uninstall plan.
        /// </summary>
        public static string DeletePlanMenu {
            get {
                return ResourceManager.GetString("DeletePlanMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete role.
        /// </summary>
        public static string DeleteRole {
            get {
                return ResourceManager.GetString("DeleteRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete role.
        /// </summary>
        public static string DeleteRoleMenu {
            get {
                // This is a separate key from DeleteRole. Both must exist in the neutral
                // resources, or the missing one returns null in every culture.
                return ResourceManager.GetString("DeleteRoleMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete user.
        /// </summary>
        public static string DeleteUser {
            get {
                return ResourceManager.GetString("DeleteUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete user.
        /// </summary>
        public static string DeleteUserMenu {
            get {
                // This is paired with DeleteUser under its own key. Its identical neutral text is
                // not shared storage, so each entry is edited on its own.
                return ResourceManager.GetString("DeleteUserMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device firmware version.
        /// </summary>
        public static string DeviceFwVersion {
            get {
                // DeviceFwVersion and DeviceInfoFwVersion hold the same neutral text under
                // different keys. Callers bound to one key see no change when the other is
                // reworded.
                return ResourceManager.GetString("DeviceFwVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device information.
        /// </summary>
        public static string DeviceInfoDeviceInfo {
            get {
                // This matches DeviceInfoHeader in neutral text but is a distinct key. The two are
                // translated independently.
                return ResourceManager.GetString("DeviceInfoDeviceInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device status.
        /// </summary>
        public static string DeviceInfoDeviceStatus {
            get {
                return ResourceManager.GetString("DeviceInfoDeviceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device time.
        /// </summary>
        public static string DeviceInfoDeviceTime {
            get {
                return ResourceManager.GetString("DeviceInfoDeviceTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ethernet data unit.
        /// </summary>
        public static string DeviceInfoExtDataUnitEthName {
            get {
                return ResourceManager.GetString("DeviceInfoExtDataUnitEthName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HW type.
        /// </summary>
        public static string DeviceInfoExtDataUnitHwType {
            get {
                return ResourceManager.GetString("DeviceInfoExtDataUnitHwType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RS232 data unit.
        /// </summary>
        public static string DeviceInfoExtDataUnitRs232Name {
            get {
                return ResourceManager.GetString("DeviceInfoExtDataUnitRs232Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device firmware version.
        /// </summary>
        public static string DeviceInfoFwVersion {
            get {
                return ResourceManager.GetString("DeviceInfoFwVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device information.
        /// </summary>
        public static string DeviceInfoHeader {
            get {
                return ResourceManager.GetString("DeviceInfoHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware setup.
        /// </summary>
        public static string DeviceInfoHwSetup {
            get {
                return ResourceManager.GetString("DeviceInfoHwSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware setup.
        /// </summary>
        public static string DeviceInfoHwSetupHeader {
            get {
                // This and DeviceInfoHwSetup are separate entries with equal neutral text.
                // DeviceInfoHwSetupTextHeader and DeviceInfoTabHwSetupText are further separate
                // keys, not derived from them.
                return ResourceManager.GetString("DeviceInfoHwSetupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware setup in text format.
        /// </summary>
        public static string DeviceInfoHwSetupTextHeader {
            get {
                return ResourceManager.GetString("DeviceInfoHwSetupTextHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device hardware version.
        /// </summary>
        public static string DeviceInfoHwVersion {
            get {
                return ResourceManager.GetString("DeviceInfoHwVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading device information ....
        /// </summary>
        public static string DeviceInfoLoadingBusyString {
            get {
                // The trailing dots belong to the stored text, so callers need not append any. A
                // translation can drop them without any change here.
                return ResourceManager.GetString("DeviceInfoLoadingBusyString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to load information about device!.
        /// </summary>
        public static string DeviceInfoLoadingError {
            get {
                // The error and its suggestion are separate entries. A culture that translates
                // only one of them shows the pair in mixed languages.
                return ResourceManager.GetString("DeviceInfoLoadingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check You are connected to the device.
        /// </summary>
        public static string DeviceInfoLoadingErrorSuggestion {
            get {
                return ResourceManager.GetString("DeviceInfoLoadingErrorSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password was changed successfully. The client is going to logout in 3 seconds ....
        /// </summary>
        public static string DeviceInfoPasswordChangedSuccessfully {
            get {
                // The three seconds in this text are only words, and nothing in this class ties
                // them to a timer. The number must be kept in step with the real delay by hand, in
                // every culture.
                return ResourceManager.GetString("DeviceInfoPasswordChangedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password NOT was changed! Check token.
        /// </summary>
        public static string DeviceInfoPasswordChangedUnsuccessfully {
            get {
                // The wording of this failure message comes entirely from the resource file. No
                // details of the failure are formatted into it here.
                return ResourceManager.GetString("DeviceInfoPasswordChangedUnsuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart device.
        /// </summary>
        public static string DeviceInfoRestartDevice {
            get {
                return ResourceManager.GetString("DeviceInfoRestartDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to restart device!.
        /// </summary>
        public static string DeviceInfoRestartDeviceError {
            get {
                // The restart failure message and the restart request message are distinct keys.
                // The name of a key does not decide which text it holds; the resource file does.
                return ResourceManager.GetString("DeviceInfoRestartDeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The request was successfully accepted and the device will be restarted in a while!.
        /// </summary>
        public static string DeviceInfoRestartDeviceErrorSucc {
            get {
                return ResourceManager.GetString("DeviceInfoRestartDeviceErrorSucc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show description.
        /// </summary>
        public static string DeviceInfoScheme_AllDescriptionCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AllDescriptionCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show car phone.
        /// </summary>
        public static string DeviceInfoScheme_AU_CarCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_CarCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show compact phone.
        /// </summary>
        public static string DeviceInfoScheme_AU_CompactCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_CompactCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show fireman phone.
        /// </summary>
        public static string DeviceInfoScheme_AU_FiremanCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_FiremanCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show intercom.
        /// </summary>
        public static string DeviceInfoScheme_AU_IntercomCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_IntercomCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio unit.
        /// </summary>
        public static string DeviceInfoScheme_AU_Label {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show machine phone.
        /// </summary>
        public static string DeviceInfoScheme_AU_MachineCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_MachineCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show shaft phone.
        /// </summary>
        public static string DeviceInfoScheme_AU_ShaftCheckbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_AU_ShaftCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized text of the call unit checkbox.
        /// </summary>
        public static string DeviceInfoScheme_CU_Checkbox {
            get {
                // The text for this checkbox is resolved like every other entry. If the neutral
                // file has no entry under this key, the getter returns null in every culture.
                return ResourceManager.GetString("DeviceInfoScheme_CU_Checkbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call unit.
        /// </summary>
        public static string DeviceInfoScheme_CU_Label {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_CU_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string DeviceInfoScheme_DescriptionLabel {
            get {
                // This has the same neutral text as Description, but it is a separate key, so the
                // scheme label can be translated apart from the general one.
                return ResourceManager.GetString("DeviceInfoScheme_DescriptionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Splitter.
        /// </summary>
        public static string DeviceInfoScheme_Splitter_Checkbox {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_Splitter_Checkbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input/Output module.
        /// </summary>
        public static string DeviceInfoScheme_Splitter_IOModule {
            get {
                return ResourceManager.GetString("DeviceInfoScheme_Splitter_IOModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device serial number.
        /// </summary>
        public static string DeviceInfoSerialNumber {
            get {
                // This duplicates DeviceSerialNumber in neutral text under a different key. Each
                // property reads only its own entry.
                return ResourceManager.GetString("DeviceInfoSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set device time.
        /// </summary>
        public static string DeviceInfoSetDeviceTime {
            get {
                return ResourceManager.GetString("DeviceInfoSetDeviceTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware setup (Text).
        /// </summary>
        public static string DeviceInfoTabHwSetupText {
            get {
                return ResourceManager.GetString("DeviceInfoTabHwSetupText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified time is not valid. Please check your input!.
        /// </summary>
        public static string DeviceInfoTimeOptions {
            get {
                // The message names no format or range for the time, so the valid input has to be
                // explained elsewhere if users need it.
                return ResourceManager.GetString("DeviceInfoTimeOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device time has been set successfully!.
        /// </summary>
        public static string DeviceInfoTimeSetSuccessfully {
            get {
                return ResourceManager.GetString("DeviceInfoTimeSetSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voice menu.
        /// </summary>
        public static string DeviceInfoVoiceMenu {
            get {
                return ResourceManager.GetString("DeviceInfoVoiceMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device serial number.
        /// </summary>
        public static string DeviceSerialNumber {
            get {
                return ResourceManager.GetString("DeviceSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voice menu version.
        /// </summary>
        public static string DeviceVoiceMenuVersion {
            get {
                return ResourceManager.GetString("DeviceVoiceMenuVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagnostic data package reading error.
        /// </summary>
        public static string DiagPackageReadError {
            get {
                return ResourceManager.GetString("DiagPackageReadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if the device is connected and try again. For more details examine connection to the device..
        /// </summary>
        public static string DiagPackageReadErrorSugg {
            get {
                // The suggestion is a separate entry from DiagPackageReadError. Both need
                // translating together to avoid a mixed-language pair.
                return ResourceManager.GetString("DiagPackageReadErrorSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagnostic data package reading has been finished.
        /// </summary>
        public static string DiagPackageReadSuccess {
            get {
                return ResourceManager.GetString("DiagPackageReadSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command has been successfully finished! Downloaded package can be found in directoty C:\BCSettings\Files\DIAG..
        /// </summary>
        public static string DiagPackageReadSuccessSugg {
            get {
                // The directory named in this message is literal text and is not read from any
                // setting here. If the download location changes, the text must be edited to match
                // in each culture.
                return ResourceManager.GetString("DiagPackageReadSuccessSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct calls only.
        /// </summary>
        public static string DirectCallsOnly {
            get {
                // This label is resolved per culture. Code that acts on the setting should not
                // compare against this string.
                return ResourceManager.GetString("DirectCallsOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direction.
        /// </summary>
        public static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory is not empty. All files and directories are going to be deleted. Proceed?.
        /// </summary>
        public static string DirectoryErr {
            get {
                // The question in this text is only wording. Nothing here asks the user or deletes
                // anything.
                return ResourceManager.GetString("DirectoryErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnect.
        /// </summary>
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnected.
        /// </summary>
        public static string Disconnected {
            get {
                return ResourceManager.GetString("Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dispatch.
        /// </summary>
        public static string Dispatch {
            get {
                return ResourceManager.GetString("Dispatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DNS.
        /// </summary>
        public static string Dns {
            get {
                // Dns, Domain and DomainPort are separate labels. The "IP:Port" in the neutral
                // text is display wording and is not parsed or split by this class.
                return ResourceManager.GetString("Dns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain/IP.
        /// </summary>
        public static string Domain {
            get {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain/IP:Port.
        /// </summary>
        public static string DomainPort {
            get {
                return ResourceManager.GetString("DomainPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download and save .JPEG image captured by integrated camera..
        /// </summary>
        public static string DownloadCamImage {
            get {
                // The image format named in the text is only wording. This getter does not check
                // or fix which format is actually saved.
                return ResourceManager.GetString("DownloadCamImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading messages ....
        /// </summary>
        public static string DownloadingMessages {
            get {
                return ResourceManager.GetString("DownloadingMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to access to voice menu?.
        /// </summary>
        public static string DoYouWantToContinue {
            get {
                return ResourceManager.GetString("DoYouWantToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication via DTMF with device in progress....
        /// </summary>
        public static string DtmfComInProgress {
            get {
                // The ellipsis is part of the stored progress text. DownloadingMessages ends the
                // same way, so callers add none.
                return ResourceManager.GetString("DtmfComInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string DtmfData {
            get {
                return ResourceManager.GetString("DtmfData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        public static string Duration {
            get {
                return ResourceManager.GetString("Duration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration (s).
        /// </summary>
        public static string DurationS {
            get {
                // The unit is part of the text, so callers show only the number next to it.
                // Duration is the unit-less variant under its own key.
                return ResourceManager.GetString("DurationS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E-mail notifications.
        /// </summary>
        public static string EmailNotifications {
            get {
                return ResourceManager.GetString("EmailNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E-mail server.
        /// </summary>
        public static string EmailServerMenu {
            get {
                return ResourceManager.GetString("EmailServerMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty.
        /// </summary>
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back to BRILEVIO Connection Setup.
        /// </summary>
        public static string EmptyConfigurationGrid {
            get {
                // EmptyConfigurationGrid and EmptyLogGrid share neutral text but are distinct
                // keys, so each grid's empty text can be changed on its own.
                return ResourceManager.GetString("EmptyConfigurationGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back to BRILEVIO Connection Setup.
        /// </summary>
        public static string EmptyLogGrid {
            get {
                return ResourceManager.GetString("EmptyLogGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for empty strings.
        /// </summary>
        public static string EmptyString {
            get {
                return ResourceManager.GetString("EmptyString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to en.
        /// </summary>
        public static string en {
            get {
                // Reading this value has no side effect on the culture. Only a change to the
                // culture the ResourceManager is asked for changes what this and every other
                // getter returns.
                return ResourceManager.GetString("en", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End checking actual setup.
        /// </summary>
        public static string EndCheckingActualSetup {
            get {
                return ResourceManager.GetString("EndCheckingActualSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard reported hardware configuration and configure manually..
        /// </summary>
        public static string EndCheckingActualSetupToolTip {
            get {
                // A tooltip and its button label are separate entries. Rewording one leaves the
                // other as it was.
                return ResourceManager.GetString("EndCheckingActualSetupToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter date.
        /// </summary>
        public static string EnterDate {
            get {
                return ResourceManager.GetString("EnterDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter here.
        /// </summary>
        public static string EnterHere {
            get {
                return ResourceManager.GetString("EnterHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter search text.
        /// </summary>
        public static string EnterSearchText {
            get {
                return ResourceManager.GetString("EnterSearchText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter time.
        /// </summary>
        public static string EnterTime {
            get {
                return ResourceManager.GetString("EnterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Errors.
        /// </summary>
        public static string ErrorCalls {
            get {
                // The ErrorCalls keys are labels for display. Error kinds should be told apart by
                // their own values, not by comparing these texts, which vary by culture.
                return ResourceManager.GetString("ErrorCalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio error.
        /// </summary>
        public static string ErrorCallsAudioError {
            get {
                return ResourceManager.GetString("ErrorCallsAudioError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery failed.
        /// </summary>
        public static string ErrorCallsBatteryFailed {
            get {
                return ResourceManager.GetString("ErrorCallsBatteryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start state.
        /// </summary>
        public static string ErrorCallsCallState {
            get {
                return ResourceManager.GetString("ErrorCallsCallState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string ErrorCallsEnd {
            get {
                return ResourceManager.GetString("ErrorCallsEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error note.
        /// </summary>
        public static string ErrorCallsErrorAddNoteTitle {
            get {
                return ResourceManager.GetString("ErrorCallsErrorAddNoteTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error note.
        /// </summary>
        public static string ErrorCallsErrorAddNoteWindowTitle {
            get {
                // This holds the same neutral text as ErrorCallsErrorAddNoteTitle under another
                // key, so the window title and the other label can diverge.
                return ResourceManager.GetString("ErrorCallsErrorAddNoteWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solve error.
        /// </summary>
        public static string ErrorCallsErrorSolve {
            get {
                return ResourceManager.GetString("ErrorCallsErrorSolve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error at.
        /// </summary>
        public static string ErrorCallsErrorTime {
            get {
                return ResourceManager.GetString("ErrorCallsErrorTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rescue action.
        /// </summary>
        public static string ErrorCallsRescueAction {
            get {
                return ResourceManager.GetString("ErrorCallsRescueAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rescue action end.
        /// </summary>
        public static string ErrorCallsRescueActionEnd {
            get {
                return ResourceManager.GetString("ErrorCallsRescueActionEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solver.
        /// </summary>
        public static string ErrorCallsSolver {
            get {
                return ResourceManager.GetString("ErrorCallsSolver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string ErrorCallsStart {
            get {
                return ResourceManager.GetString("ErrorCallsStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stucked button.
        /// </summary>
        public static string ErrorCallsStuckedButton {
            get {
                return ResourceManager.GetString("ErrorCallsStuckedButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to download image..
        /// </summary>
        public static string ErrorDownloadingImage {
            get {
                return ResourceManager.GetString("ErrorDownloadingImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device camera is busy..
        /// </summary>
        public static string ErrorDownloadingImageCameraBusy {
            get {
                // Each camera error has a matching Sugg entry under its own key. Adding a new
                // error text also needs its suggestion added in every culture.
                return ResourceManager.GetString("ErrorDownloadingImageCameraBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wait for short period of time and repeat the request..
        /// </summary>
        public static string ErrorDownloadingImageCameraBusySugg {
            get {
                return ResourceManager.GetString("ErrorDownloadingImageCameraBusySugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device camera does not work..
        /// </summary>
        public static string ErrorDownloadingImageCameraDoesNotWork {
            get {
                return ResourceManager.GetString("ErrorDownloadingImageCameraDoesNotWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check camera register in the system setup on Your device..
        /// </summary>
        public static string ErrorDownloadingImageCameraDoesNotWorkSugg {
            get {
                return ResourceManager.GetString("ErrorDownloadingImageCameraDoesNotWorkSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to connect to the device..
        /// </summary>
        public static string ErrorDownloadingImageDeviceNotFound {
            get {
                return ResourceManager.GetString("ErrorDownloadingImageDeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the connection to the device..
        /// </summary>
        public static string ErrorDownloadingImageDeviceNotFoundSugg {
            get {
                return ResourceManager.GetString("ErrorDownloadingImageDeviceNotFoundSugg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string EthDataUnitCfgPfwdEnabled {
            get {
                // The port-forwarding labels under the EthDataUnitCfgPfwd keys are independent
                // entries. Reordering or renaming one in the resource file affects no other.
                return ResourceManager.GetString("EthDataUnitCfgPfwdEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External port.
        /// </summary>
        public static string EthDataUnitCfgPfwdExternalPort {
            get {
                return ResourceManager.GetString("EthDataUnitCfgPfwdExternalPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal IP.
        /// </summary>
        public static string EthDataUnitCfgPfwdInternalIp {
            get {
                return ResourceManager.GetString("EthDataUnitCfgPfwdInternalIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal port.
        /// </summary>
        public static string EthDataUnitCfgPfwdInternalPort {
            get {
                return ResourceManager.GetString("EthDataUnitCfgPfwdInternalPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string EthDataUnitCfgPfwdName {
            get {
                return ResourceManager.GetString("EthDataUnitCfgPfwdName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Protocol.
        /// </summary>
        public static string EthDataUnitCfgPfwdProtocol {
            get {
                return ResourceManager.GetString("EthDataUnitCfgPfwdProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum value of {0} characters has been exceeded..
        /// </summary>
        public static string ExceededMaxTime {
            // Every translation of this entry must keep {0} and use no higher index. If a
            // translated text uses {1} while only one argument is passed, string.Format throws
            // FormatException. A literal brace must be written doubled.
            get {
                // The text holds the format item {0}, so callers pass it through string.Format
                // with one argument. With the neutral text and an argument of 32, the result reads
                // "Maximum value of 32 characters has been exceeded."
                return ResourceManager.GetString("ExceededMaxTime", resourceCulture);
            }
        }
    }
    
}
