namespace paConsole.UI.Properties {
    using System;
    
    
    public partial class Resources {
        
        internal static System.Drawing.Bitmap security {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("security", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Apply_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Apply_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Collapse_all {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Collapse_all", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Download_PolicyTemplates {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Download_PolicyTemplates", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Expand_all {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Expand_all", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_policy_lock___16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_policy_lock___16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap security_policy_Lock___24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("security_policy_Lock___24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_policy_lock___32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_policy_lock___32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Manage_Roles {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Manage_Roles", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_Policy_Restore_default {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_Policy_Restore_default", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Security_settings_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Security_settings_32", P)));
            }
        }
        
        internal static System.Drawing.Bitmap security1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("security1", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SecurityPolicySideBanner_12_27_Updated {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SecurityPolicySideBanner_12_27_Updated", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SecurityPolicySideBanner12_15_New {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SecurityPolicySideBanner12_15_New", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Select_columns_32_II {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Select_columns_32_II", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap send {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("send", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap send_friend {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("send_friend", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap send_message {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("send_message", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Send_not_pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Send_not_pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Send_pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Send_pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap send_super_message {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("send_super_message", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Send_Super_Message1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Send_Super_Message1", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SendButton {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SendButton", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon Server_Authentication {
            get {
                object obj = ResourceManager.GetObject("Server_Authentication", P);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server_setting_gear16p {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server_setting_gear16p", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server1_Power_Off {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server1_Power_Off", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server1_Power_On {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server1_Power_On", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server1_Reset {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server1_Reset", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server1_Restart {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server1_Restart", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap server1_Shutdown {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("server1_Shutdown", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_16_blue {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_16_blue", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_16_blue_exclemation_Mark {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_16_blue_exclemation_Mark", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_16_exclamation_mark {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_16_exclamation_mark", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_16_pink {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_16_pink", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_32_blue {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_32_blue", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_32_blue_exclemation_mark {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_32_blue_exclemation_mark", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_32_exclemation_mark {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_32_exclemation_mark", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_32_pink {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_32_pink", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_monitoring {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_monitoring", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_on_all_machine {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_on_all_machine", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_on_all_machine_24_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_on_all_machine_24_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_on_some_machine_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_on_some_machine_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap service_one_machine_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("service_one_machine_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_Paused_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_Paused_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_Running_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_Running_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Service_Stopped_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Service_Stopped_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap services_16_b {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("services_16_b", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap services_B_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("services_B_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap services_dashboard___edit_properties_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("services_dashboard___edit_properties_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap services_differ {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("services_differ", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap services_differ_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("services_differ_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Session {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Session", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Session_Screenshot {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Session_Screenshot", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap session_state_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("session_state_16x16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap session_state_16x16_dis {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("session_state_16x16_dis", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap session_state_32x32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("session_state_32x32", P)));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap sessions_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("sessions_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sessions_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sessions_32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sessions_with_mark {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sessions_with_mark", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Set_Email_not_pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Set_Email_not_pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Set_Email_pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Set_Email_pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap set_listening_port_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("set_listening_port_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap set_listening_port_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("set_listening_port_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap set_listening_port_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("set_listening_port_32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Set_Outbound_Connection16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Set_Outbound_Connection16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Set_Process_Priority {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Set_Process_Priority", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon Settings {
            get {
                object obj = ResourceManager.GetObject("Settings", P);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_ActiveWindowTitle_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_ActiveWindowTitle_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_AD_Connections_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_AD_Connections_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Advanced_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Advanced_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Agent_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Agent_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Alerts_icons {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Alerts_icons", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_AuditLog_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_AuditLog_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Branch_Mapping_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Branch_Mapping_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_BrowserURLs_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_BrowserURLs_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Controller_Lists_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Controller_Lists_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Credentials_Store_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Credentials_Store_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Data_Upload_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Data_Upload_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Display_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Display_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Events_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Events_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Export_Schedule_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Export_Schedule_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Insighs_Access_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Insighs_Access_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_LoadTime_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_LoadTime_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Monitors_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Monitors_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Presets_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Presets_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Proxy_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Proxy_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Remote_Assistance_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Remote_Assistance_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Schedule_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Schedule_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Security_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Security_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Stress_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Stress_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Triggers_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Triggers_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Settings_Virtual_Expert_icon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings_Virtual_Expert_icon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shaddow_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shaddow_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shared_Credentials___Manage {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shared_Credentials___Manage", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shared_Credentials___Parent {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shared_Credentials___Parent", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shared_Credentials___Use {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shared_Credentials___Use", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shares_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shares_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shares_161 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shares_161", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shares_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shares_24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shares_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shares_32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static System.Drawing.Icon shell32_243 {
            get {
                object obj = ResourceManager.GetObject("shell32_243", P);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap shell32_2431 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("shell32_2431", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap show_binary {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("show_binary", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap show_decimel {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("show_decimel", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap show_dword {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("show_dword", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap show_hex {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("show_hex", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Show_navigation_bar {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Show_navigation_bar", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap show_string {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("show_string", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Shut_down_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Shut_down_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sign_In_Button {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sign_In_Button", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sign_In_Button_Pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sign_In_Button_Pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sign_In_Button_Pressed1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sign_In_Button_Pressed1", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sign_In_Button1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Sign_In_Button1", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignIn_notPressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignIn_notPressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignIn_Pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignIn_Pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignUp_notPressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignUp_notPressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Signup_Phone_Warning {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Signup Phone Warning", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignUp_Pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignUp_Pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignUp_Pressed_2022 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignUp_Pressed_2022", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap signUp_registration {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("signUp_registration", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap signUp_registration_2022 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("signUp_registration_2022", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignUpForEvaluation_NotPresse_2022 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignUpForEvaluation_NotPresse_2022", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SignUpForEvaluation_Pressed_2022 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SignUpForEvaluation_Pressed_2022", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap site_break {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("site_break", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap small_arrow_left {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("small_arrow_left", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap small_arrow_right {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("small_arrow_right", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Small_V {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Small_V", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Small_X__like_google_search_ {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Small_X__like_google_search_", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap calnoRix {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("calnoRix", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolVEIcon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolVEIcon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolveRibbon {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolveRibbon", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolveStartTrail {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolveStartTrail", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolveTrial1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolveTrial1", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolveTrial2 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolveTrial2", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SolveTrial3 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SolveTrial3", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen__Minus {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen__Minus", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Close {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Close", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Close_Normal_24x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Close_Normal_24x24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Close_White {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Close_White", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Closed_Pressed_24x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Closed_Pressed_24x24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Minimize_Normal_24x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Minimize_Normal_24x24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Splash_Screen_Minimize_Pressed_24x24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Splash_Screen_Minimize_Pressed_24x24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap spyware_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("spyware_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SSH_Creds {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SSH_Creds", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Start_Agent24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Start_Agent24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Start_now {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Start_now", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Start_process_as_user_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Start_process_as_user_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Start_process_in_session_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Start_process_in_session_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Statrt_now_pressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Statrt_now_pressed", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap status_footer {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("status_footer", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stop_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Stop_Agent24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stop_Agent24", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_all {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stop_all", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stop_selected {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stop_selected", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stress_level_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stress_level_16x16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stress_level_16x16_dis {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stress_level_16x16_dis", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stress_level_32x32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stress_level_32x32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap stress_level_settings {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("stress_level_settings", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Stress_Settings {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stress_Settings", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Stresslevel {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stresslevel", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Stresslevel_16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stresslevel_16", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Stresslevel_24 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Stresslevel_24", P)));
            }
        }
        
        internal static string String {
            get {
                return ResourceManager.GetString("String", P);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap string_blue_different {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("string_blue_different", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap string_blue_different_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("string_blue_different_32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap string_blue_identical {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("string_blue_identical", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap string_blue_identical_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("string_blue_identical_32", P)));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap string_red_different {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("string_red_different", P)));
            }
        }
    }
}
