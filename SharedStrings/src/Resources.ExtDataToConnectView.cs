namespace SharedStrings {
    public partial class Resources {
        
        /// <summary>
        /// With a null resourceCulture, GetString resolves against the current UI culture of the
        /// calling thread, so two threads with different UI cultures can get different text from
        /// the same property.
        /// </summary>
        public static string ConfigurationEditor_extdata_eth_netmask {
            // No property here keeps a copy. Each access asks the ResourceManager again, so the
            // text follows resourceCulture at the moment of the call, and a caller that stores the
            // result keeps the text it first read.
            get {
                // GetString returns null, not an empty string, when neither the requested culture
                // nor its fallback cultures hold an entry with this name. A caller that formats,
                // joins or measures the text has to allow for null, and the same holds for every
                // property below.
                return ResourceManager.GetString("ConfigurationEditor_extdata_eth_netmask", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString matches names case-sensitively by default, so each key literal must match its
        /// resource entry exactly, letter case included. The property name is kept identical to the
        /// key so the two can be checked side by side.
        /// </summary>
        public static string ConfigurationEditor_gsm_advanced_settings_allowed_bands {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_advanced_settings_allowed_bands", resourceCulture);
            }
        }
        
        /// <summary>
        /// dtmf_enhanced_mode_enabled here and voip_sip_settings_dtmf_inband_enabled further down
        /// are different keys under different groups. One does not stand in for the other.
        /// </summary>
        public static string ConfigurationEditor_gsm_advanced_settings_dtmf_enhanced_mode_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_advanced_settings_dtmf_enhanced_mode_enabled", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_gsm_basic_settings_sim_pin {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_basic_settings_sim_pin", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_gsm_data_settings_apn {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_data_settings_apn", resourceCulture);
            }
        }
        
        /// <summary>
        /// data_enabled, apn, login and password under gsm_data_settings are separate keys with no
        /// shared prefix lookup, so GetString needs each full name.
        /// </summary>
        public static string ConfigurationEditor_gsm_data_settings_data_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_data_settings_data_enabled", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_gsm_data_settings_login {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_data_settings_login", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_gsm_data_settings_password {
            get {
                return ResourceManager.GetString("ConfigurationEditor_gsm_data_settings_password", resourceCulture);
            }
        }
        
        /// <summary>
        /// The io_module entries run from module0 to module7, one named property per key. Nothing
        /// maps an index to them, so a caller reaches each one by name, and a further module needs
        /// its own key and property.
        /// </summary>
        public static string ConfigurationEditor_io_module0_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module0_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module1_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module1_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module2_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module2_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module3_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module3_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module4_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module4_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module5_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module5_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module6_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module6_default_outputs_state", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_io_module7_default_outputs_state {
            get {
                return ResourceManager.GetString("ConfigurationEditor_io_module7_default_outputs_state", resourceCulture);
            }
        }
        
        /// <summary>
        /// The liftIP entries follow the order of their key text, not of their numbers: liftIP_1101
        /// sits before liftIP_111, and liftIP_1150 after liftIP_115. Each number is only part of a
        /// name, and nothing here parses it or looks an entry up by number.
        /// </summary>
        public static string ConfigurationEditor_liftIP_1101 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1101", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_111 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_111", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_1112 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1112", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_112 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_112", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_113 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_113", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_114 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_114", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_115 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_115", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_1150 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1150", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_1151 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1151", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_116 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_116", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_121 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_121", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_122 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_122", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_123 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_123", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_1230 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1230", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_1234 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_1234", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_124 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_124", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_125 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_125", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_126 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_126", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_912 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_912", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_913 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_913", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_971 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_971", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_975 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_975", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_976 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_976", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_977 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_977", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_978 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_978", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_979 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_979", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_liftIP_990 {
            get {
                return ResourceManager.GetString("ConfigurationEditor_liftIP_990", resourceCulture);
            }
        }
        
        /// <summary>
        /// MILISECOND, NUMBER and SECOND keep their upper-case names because the key is the same
        /// text. GetString would not find a lower-case spelling under the default case-sensitive
        /// match.
        /// </summary>
        public static string ConfigurationEditor_MILISECOND {
            get {
                return ResourceManager.GetString("ConfigurationEditor_MILISECOND", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_NUMBER {
            get {
                return ResourceManager.GetString("ConfigurationEditor_NUMBER", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_otherParameters {
            get {
                return ResourceManager.GetString("ConfigurationEditor_otherParameters", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_password_rescue {
            get {
                return ResourceManager.GetString("ConfigurationEditor_password_rescue", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_password_service {
            get {
                return ResourceManager.GetString("ConfigurationEditor_password_service", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PatternDesc entries are told apart only by their suffix. That suffix is the whole
        /// link between a pattern and its description, and nothing in this class checks that a
        /// pattern with the same suffix exists.
        /// </summary>
        public static string ConfigurationEditor_PatternDesc_01_ONLY {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_01_ONLY", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_18_01_ONLY {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_18_01_ONLY", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_4x01e {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_4x01e", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_5x01_ONLY {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_5x01_ONLY", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_7x01_ONLY {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_7x01_ONLY", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_IP_ADDRESS {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_IP_ADDRESS", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_NUMERALS_ONLY {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_NUMERALS_ONLY", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_NUMERALS_ONLY_AND___ {
            get {
                // The resource key ends in "#+*", characters a C# identifier cannot hold, so the
                // property name carries three underscores in their place while the lookup still
                // uses the raw key. A rename of the property leaves the key alone; an edit of the
                // key must keep those three characters, or no entry is found and the property
                // returns null.
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_NUMERALS_ONLY_AND#+*", resourceCulture);
            }
        }
        
        /// <summary>
        /// NUMERALS_ONLY being a prefix of NUMERALS_ONLY_NOT_NULL gives no fallback between them.
        /// GetString matches whole names, so if no culture holds the NOT_NULL entry, the result is
        /// null rather than the shorter entry's text.
        /// </summary>
        public static string ConfigurationEditor_PatternDesc_NUMERALS_ONLY_NOT_NULL {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_NUMERALS_ONLY_NOT_NULL", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_PAIRS_OF_2_NUMERALS {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_PAIRS_OF_2_NUMERALS", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_PatternDesc_WITHOUT_RESTRICTIONS {
            get {
                return ResourceManager.GetString("ConfigurationEditor_PatternDesc_WITHOUT_RESTRICTIONS", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_react_time_alarm_button_press_min_time_car {
            get {
                return ResourceManager.GetString("ConfigurationEditor_react_time_alarm_button_press_min_time_car", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_react_time_next_dtmf_timeout {
            get {
                return ResourceManager.GetString("ConfigurationEditor_react_time_next_dtmf_timeout", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_react_time_siren_on_time_intercom {
            get {
                return ResourceManager.GetString("ConfigurationEditor_react_time_siren_on_time_intercom", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_react_time_siren_on_time_machine_room {
            get {
                return ResourceManager.GetString("ConfigurationEditor_react_time_siren_on_time_machine_room", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_react_time_test_alarm_press_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_react_time_test_alarm_press_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_SECOND {
            get {
                return ResourceManager.GetString("ConfigurationEditor_SECOND", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_sntpc_client_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_sntpc_client_enabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// server1 and server2 are separate keys. The digit is part of each name, not an index, so
        /// a third server would need its own key and property.
        /// </summary>
        public static string ConfigurationEditor_sntpc_server1_ipaddr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_sntpc_server1_ipaddr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_sntpc_server2_ipaddr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_sntpc_server2_ipaddr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_system_settings_alarm_button_stuck_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_alarm_button_stuck_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_system_settings_audio_unit_selftest_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_audio_unit_selftest_enabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _liftIP variant is its own key beside audio_unit_selftest_enabled. This class does
        /// not pick between them, so the caller decides which one it reads, and a missing variant
        /// does not fall back to the plain key.
        /// </summary>
        public static string ConfigurationEditor_system_settings_audio_unit_selftest_enabled_liftIP {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_audio_unit_selftest_enabled_liftIP", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_system_settings_machine_room_outgoing_call_allowed {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_machine_room_outgoing_call_allowed", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_system_settings_notif_calls_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_notif_calls_enabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// system_settings_rescue_mode and ConfigurationEditor_password_rescue are separate keys
        /// despite the shared word, and neither lookup touches the other.
        /// </summary>
        public static string ConfigurationEditor_system_settings_rescue_mode {
            get {
                return ResourceManager.GetString("ConfigurationEditor_system_settings_rescue_mode", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_systime_sync_request_interval {
            get {
                return ResourceManager.GetString("ConfigurationEditor_systime_sync_request_interval", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_systime_utc_time_offset {
            get {
                return ResourceManager.GetString("ConfigurationEditor_systime_utc_time_offset", resourceCulture);
            }
        }
        
        /// <summary>
        /// The tone_det entries come in min and max pairs for the long spaces, plus single min
        /// entries. Each key is read on its own, so the pairs are kept in step only by their names.
        /// </summary>
        public static string ConfigurationEditor_tone_det_busy_max_jitter {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_busy_max_jitter", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_busy_min_period {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_busy_min_period", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_busy_period_count {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_busy_period_count", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_dial_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_dial_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_permanent_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_permanent_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ring_long_space_max_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ring_long_space_max_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ring_long_space_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ring_long_space_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ring_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ring_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ringback_long_space_max_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ringback_long_space_max_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ringback_long_space_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ringback_long_space_min_time", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_tone_det_ringback_min_time {
            get {
                return ResourceManager.GetString("ConfigurationEditor_tone_det_ringback_min_time", resourceCulture);
            }
        }
        
        /// <summary>
        /// The voip_net_settings entries from here to netmask are looked up one by one. A missing
        /// entry makes only its own property return null, while the others still return text.
        /// </summary>
        public static string ConfigurationEditor_voip_net_settings_dhcp_client_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_net_settings_dhcp_client_enabled", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_net_settings_dns {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_net_settings_dns", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_net_settings_gw {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_net_settings_gw", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_net_settings_ipaddr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_net_settings_ipaddr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_net_settings_netmask {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_net_settings_netmask", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other password entries, this returns resource text found by its key. Nothing in
        /// this class reads, stores or checks a value entered for a unit.
        /// </summary>
        public static string ConfigurationEditor_voip_rtsp_settings_password {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_rtsp_settings_password", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_rtsp_settings_rtsp_server_url {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_rtsp_settings_rtsp_server_url", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_rtsp_settings_username {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_rtsp_settings_username", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_auth_name {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_auth_name", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_display_name {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_display_name", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_domain {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_domain", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_dtmf_inband_enabled {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_dtmf_inband_enabled", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_password {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_password", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_proxy_addr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_proxy_addr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_proxy_port {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_proxy_port", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_register_expiration {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_register_expiration", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_server_addr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_server_addr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_server_port {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_server_port", resourceCulture);
            }
        }
        
        /// <summary>
        /// sip_server_addr and server_addr, like sip_server_port and server_port, are distinct
        /// keys. Neither lookup falls back to the other when one entry is missing.
        /// </summary>
        public static string ConfigurationEditor_voip_sip_settings_sip_server_addr {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_sip_server_addr", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_sip_server_port {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_sip_server_port", resourceCulture);
            }
        }
        
        public static string ConfigurationEditor_voip_sip_settings_username {
            get {
                return ResourceManager.GetString("ConfigurationEditor_voip_sip_settings_username", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration was loaded, but it contains errors..
        /// </summary>
        public static string ConfigurationEditorCfgError {
            get {
                return ResourceManager.GetString("ConfigurationEditorCfgError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the configuration in the editor and save it to the device again..
        /// </summary>
        public static string ConfigurationEditorCfgErrorSugg {
            // Together with ConfigurationEditorCfgError above, this forms an error and suggestion
            // pair. The two keys stay separate, so each can be missing or translated on its own.
            get {
                return ResourceManager.GetString("ConfigurationEditorCfgErrorSugg", resourceCulture);
            }
        }
        
        /// <summary>
        /// Suggestion keys end in Sugg in some pairs and in Suggestion in others, for example
        /// ConfigurationEditorCfgErrorSugg beside ConfigurationEditorErrorOpenFromFileSuggestion. A
        /// pair is linked only by name, so each key has to be written out in full.
        /// </summary>
        public static string ConfigurationEditorErrorOpenFromFile {
            get {
                return ResourceManager.GetString("ConfigurationEditorErrorOpenFromFile", resourceCulture);
            }
        }
        
        public static string ConfigurationEditorErrorOpenFromFileSuggestion {
            get {
                return ResourceManager.GetString("ConfigurationEditorErrorOpenFromFileSuggestion", resourceCulture);
            }
        }
        
        public static string ConfigurationEditorHint {
            get {
                return ResourceManager.GetString("ConfigurationEditorHint", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConfigurationEditorProceed and ProceedDesc are separate keys. The Desc entry is not
        /// derived from the first, so both need translating.
        /// </summary>
        public static string ConfigurationEditorProceed {
            get {
                return ResourceManager.GetString("ConfigurationEditorProceed", resourceCulture);
            }
        }
        
        public static string ConfigurationEditorProceedDesc {
            get {
                return ResourceManager.GetString("ConfigurationEditorProceedDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Loading and saving each have their own busy text, so a caller showing progress picks the
        /// key for the operation under way.
        /// </summary>
        public static string ConfigurationRepositoryLoadingBusyString {
            get {
                return ResourceManager.GetString("ConfigurationRepositoryLoadingBusyString", resourceCulture);
            }
        }
        
        public static string ConfigurationRepositorySavingBusyString {
            get {
                return ResourceManager.GetString("ConfigurationRepositorySavingBusyString", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        /// Connected, ConnectedTo and ConnectingTo are distinct keys. One name being a prefix of
        /// another gives no shared lookup.
        /// </summary>
        public static string Connected {
            get {
                return ResourceManager.GetString("Connected", resourceCulture);
            }
        }
        
        public static string ConnectedTo {
            get {
                return ResourceManager.GetString("ConnectedTo", resourceCulture);
            }
        }
        
        public static string ConnectingTo {
            get {
                return ResourceManager.GetString("ConnectingTo", resourceCulture);
            }
        }
        
        public static string ConnectingToError {
            get {
                return ResourceManager.GetString("ConnectingToError", resourceCulture);
            }
        }
        
        public static string ConnectingToSuggestion {
            get {
                return ResourceManager.GetString("ConnectingToSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectingToSuggestionUSB is a key apart from ConnectingToSuggestion. No fallback links
        /// them, so the caller chooses the USB text itself.
        /// </summary>
        public static string ConnectingToSuggestionUSB {
            get {
                return ResourceManager.GetString("ConnectingToSuggestionUSB", resourceCulture);
            }
        }
        
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        public static string ConnectToDevice {
            get {
                return ResourceManager.GetString("ConnectToDevice", resourceCulture);
            }
        }
        
        public static string ConnectToLiftsHeader {
            get {
                return ResourceManager.GetString("ConnectToLiftsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectToLiftsLiftIPError pairs with the ErrorSugg key below by name alone. Each key
        /// must be kept in step with its resource entry separately.
        /// </summary>
        public static string ConnectToLiftsLiftIPError {
            get {
                return ResourceManager.GetString("ConnectToLiftsLiftIPError", resourceCulture);
            }
        }
        
        public static string ConnectToLiftsLiftIPErrorSugg {
            get {
                return ResourceManager.GetString("ConnectToLiftsLiftIPErrorSugg", resourceCulture);
            }
        }
        
        public static string ConnectToServer {
            get {
                return ResourceManager.GetString("ConnectToServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys starting with ConnectView_ and keys starting with ConnectView alone have different
        /// prefixes, so a search over keys by prefix has to cover both forms.
        /// </summary>
        public static string ConnectView_Lift8ConnConnToolTip {
            get {
                return ResourceManager.GetString("ConnectView_Lift8ConnConnToolTip", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfig {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfig", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDevice {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDevice", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LiftIPConfigDevice entries cover connection error, invalid value, something-wrong
        /// and unauthorized cases, each with a Sugg entry except InvalidValue. A caller wanting a
        /// suggestion for InvalidValue finds no key here.
        /// </summary>
        public static string ConnectView_LiftIPConfigDeviceConnectionError {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceConnectionError", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDeviceConnectionErrorSugg {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceConnectionErrorSugg", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDeviceInvalidValue {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceInvalidValue", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDeviceSomethingWrong {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceSomethingWrong", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDeviceSomethingWrongSugg {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceSomethingWrongSugg", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key and property share the spelling Unathorized, as does the Sugg entry below. A
        /// rename has to change property and key together, or this lookup returns null.
        /// </summary>
        public static string ConnectView_LiftIPConfigDeviceUnathorized {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceUnathorized", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConfigDeviceUnathorizedSugg {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConfigDeviceUnathorizedSugg", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConnConnToolTip {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConnConnToolTip", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPConnectionType {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPConnectionType", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPCreateNewConnection {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPCreateNewConnection", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPDhcp {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPDhcp", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPScan {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPScan", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectView_LiftIPScan and ConnectView_LiftIPScanner differ only by their ending.
        /// GetString matches whole names, so neither answers for the other.
        /// </summary>
        public static string ConnectView_LiftIPScanner {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPScanner", resourceCulture);
            }
        }
        
        public static string ConnectView_LiftIPTCP {
            get {
                return ResourceManager.GetString("ConnectView_LiftIPTCP", resourceCulture);
            }
        }
        
        public static string ConnectViewConnect {
            get {
                return ResourceManager.GetString("ConnectViewConnect", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionDeviceList {
            get {
                return ResourceManager.GetString("ConnectViewConnectionDeviceList", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionDeviceName {
            get {
                return ResourceManager.GetString("ConnectViewConnectionDeviceName", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpAddress {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpAddress", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpList {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpList", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpName {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpName", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpPassword {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpPassword", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpPort {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpPort", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTcpUsername {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTcpUsername", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionType {
            get {
                return ResourceManager.GetString("ConnectViewConnectionType", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tcp and Usb connection types have separate keys, and there is no key for any other type.
        /// A third type would need its own entry.
        /// </summary>
        public static string ConnectViewConnectionTypeTcp {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTypeTcp", resourceCulture);
            }
        }
        
        public static string ConnectViewConnectionTypeUsb {
            get {
                return ResourceManager.GetString("ConnectViewConnectionTypeUsb", resourceCulture);
            }
        }
        
        public static string ConnectViewDelete {
            get {
                return ResourceManager.GetString("ConnectViewDelete", resourceCulture);
            }
        }
        
        public static string ConnectViewDisplayName {
            get {
                return ResourceManager.GetString("ConnectViewDisplayName", resourceCulture);
            }
        }
        
        public static string ConnectViewInvalidName {
            get {
                return ResourceManager.GetString("ConnectViewInvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        /// InvalidName and InvalidNameOrExistName are separate entries, and the second is not built
        /// from the first.
        /// </summary>
        public static string ConnectViewInvalidNameOrExistName {
            get {
                return ResourceManager.GetString("ConnectViewInvalidNameOrExistName", resourceCulture);
            }
        }
        
        public static string ConnectViewMoreUsbConnected {
            get {
                return ResourceManager.GetString("ConnectViewMoreUsbConnected", resourceCulture);
            }
        }
        
        /// <summary>
        /// MoreUsbConnected, its Short form and its Suggestion are three separate keys, each read
        /// on its own. The shorter text is not derived from the longer one.
        /// </summary>
        public static string ConnectViewMoreUsbConnectedShort {
            get {
                return ResourceManager.GetString("ConnectViewMoreUsbConnectedShort", resourceCulture);
            }
        }
        
        public static string ConnectViewMoreUsbConnectedSuggestion {
            get {
                return ResourceManager.GetString("ConnectViewMoreUsbConnectedSuggestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// NewDevice and NewDeviceName, like NewGroup and NewGroupName, are separate entries read
        /// by full name.
        /// </summary>
        public static string ConnectViewNewDevice {
            get {
                return ResourceManager.GetString("ConnectViewNewDevice", resourceCulture);
            }
        }
        
        public static string ConnectViewNewDeviceName {
            get {
                return ResourceManager.GetString("ConnectViewNewDeviceName", resourceCulture);
            }
        }
        
        public static string ConnectViewNewGroup {
            get {
                return ResourceManager.GetString("ConnectViewNewGroup", resourceCulture);
            }
        }
        
        public static string ConnectViewNewGroupName {
            get {
                return ResourceManager.GetString("ConnectViewNewGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoUsbConnected and its Suggestion mirror the MoreUsbConnected entries. The two sets
        /// share no key, so each is changed on its own.
        /// </summary>
        public static string ConnectViewNoUsbConnected {
            get {
                return ResourceManager.GetString("ConnectViewNoUsbConnected", resourceCulture);
            }
        }
        
        public static string ConnectViewNoUsbConnectedSuggestion {
            get {
                return ResourceManager.GetString("ConnectViewNoUsbConnectedSuggestion", resourceCulture);
            }
        }
        
        public static string ConnectViewUsbDetectedList {
            get {
                return ResourceManager.GetString("ConnectViewUsbDetectedList", resourceCulture);
            }
        }
        
        public static string ConnectViewVersion {
            // A culture that lacks this key falls back to its parent culture's text, as every
            // entry here does, so a partial translation shows mixed languages rather than gaps.
            get {
                return ResourceManager.GetString("ConnectViewVersion", resourceCulture);
            }
        }
    }
}
