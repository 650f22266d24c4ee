namespace paConsole.UI.Properties
{
    /// <summary>
    /// The console's images and texts, read from its resources (A.YDE, whose pictures are blank
    /// placeholders of the size their names give). P and T are the culture that the other pieces
    /// read the resources in.
    /// </summary>
    public partial class Resources
    {
        private static System.Globalization.CultureInfo P { get { return resourceCulture; } }

        private static System.Globalization.CultureInfo T { get { return resourceCulture; } }

        public static System.Drawing.Bitmap Close_other_tabs___2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Close_other_tabs___2", T); }
        }

        public static System.Drawing.Bitmap Cloud
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Cloud", T); }
        }

        public static System.Drawing.Bitmap Cloud_actions
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Cloud_actions", T); }
        }

        public static System.Drawing.Bitmap Cloud_Setting
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Cloud_Setting", T); }
        }

        public static System.Drawing.Bitmap cog2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("cog2", T); }
        }

        public static System.Drawing.Bitmap Collapse_down
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Collapse_down", T); }
        }

        public static System.Drawing.Bitmap Collapse_up
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Collapse_up", T); }
        }

        public static System.Drawing.Bitmap collapseDown
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("collapseDown", T); }
        }

        public static System.Drawing.Bitmap collapseUp
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("collapseUp", T); }
        }

        public static System.Drawing.Bitmap combo_arrow16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("combo_arrow16", T); }
        }

        public static System.Drawing.Bitmap comctl32_1_20481
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("comctl32_1_20481", T); }
        }

        public static System.Drawing.Bitmap command_line
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("command_line", T); }
        }

        public static System.Drawing.Bitmap Community
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Community", T); }
        }

        public static System.Drawing.Bitmap Computer16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Computer16", T); }
        }

        public static System.Drawing.Bitmap computer_Delete_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("computer_Delete_16", T); }
        }

        public static System.Drawing.Bitmap Computers_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Computers_16", T); }
        }

        public static System.Drawing.Bitmap ComuterDescriptionEdit_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ComuterDescriptionEdit_16", T); }
        }

        public static System.Drawing.Bitmap connect
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("connect", T); }
        }

        public static System.Drawing.Bitmap Connect_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Connect_32", T); }
        }

        public static System.Drawing.Bitmap connected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("connected", T); }
        }

        public static System.Drawing.Bitmap Connection_properties
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Connection_properties", T); }
        }

        public static System.Drawing.Bitmap Continue_button
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Continue_button", T); }
        }

        public static System.Drawing.Bitmap Continue_Button_Pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Continue_Button_Pressed", T); }
        }

        public static System.Drawing.Bitmap Continue_In_Button
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Continue_In_Button", T); }
        }

        public static System.Drawing.Bitmap Continue_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Continue_pressed", T); }
        }

        public static System.Drawing.Bitmap Controllers_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Controllers_16", T); }
        }

        public static System.Drawing.Bitmap copy_move_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("copy_move_16", T); }
        }

        public static System.Drawing.Bitmap CU_Login_Logo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("CU_Login_Logo", T); }
        }

        public static System.Drawing.Bitmap DataUpload_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DataUpload_32", T); }
        }

        public static System.Drawing.Bitmap Delete
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete", T); }
        }

        public static System.Drawing.Bitmap Delete_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete_32", T); }
        }

        public static System.Drawing.Bitmap Delete_Disable
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete_Disable", T); }
        }

        public static System.Drawing.Bitmap Delete_file
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete_file", T); }
        }

        public static System.Drawing.Bitmap Delete_folder_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete_folder_16", T); }
        }

        public static System.Drawing.Bitmap DeleteValue16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DeleteValue16", T); }
        }

        public static System.Drawing.Bitmap Deny2_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Deny2_16", T); }
        }

        public static System.Drawing.Bitmap Deny3_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Deny3_16", T); }
        }

        public static System.Drawing.Bitmap different_value_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("different_value_16", T); }
        }

        public static System.Drawing.Bitmap Disable_Outbound_Connection16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Disable_Outbound_Connection16", T); }
        }

        public static System.Drawing.Bitmap Disabled
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Disabled", T); }
        }

        public static System.Drawing.Bitmap Disconnect
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Disconnect", T); }
        }

        public static System.Drawing.Bitmap Disconnect_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Disconnect_32", T); }
        }

        public static System.Drawing.Bitmap Disconnect_Session
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Disconnect_Session", T); }
        }

        public static System.Drawing.Bitmap Display_installed_software_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Display_installed_software_16", T); }
        }

        public static System.Drawing.Bitmap DistributeCert_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DistributeCert_16", T); }
        }

        public static System.Drawing.Bitmap dot_net_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dot_net_16", T); }
        }

        public static System.Drawing.Bitmap DuplicateTemplate
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DuplicateTemplate", T); }
        }

        public static System.Drawing.Bitmap dword_blue_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_blue_different", T); }
        }

        public static System.Drawing.Bitmap dword_blue_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_blue_identical", T); }
        }

        public static System.Drawing.Bitmap dword_red_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_red_different", T); }
        }

        public static System.Drawing.Bitmap dword_red_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_red_identical", T); }
        }

        public static System.Drawing.Bitmap dword_yellow_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_yellow_different", T); }
        }

        public static System.Drawing.Bitmap dword_yellow_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dword_yellow_identical", T); }
        }

        public static System.Drawing.Bitmap e_mail
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("e_mail", T); }
        }

        public static System.Drawing.Bitmap edit_disable
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("edit_disable", T); }
        }

        public static System.Drawing.Bitmap Edit_file_attributes_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Edit_file_attributes_16", T); }
        }

        public static System.Drawing.Bitmap edit_folder_attributes_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("edit_folder_attributes_16", T); }
        }

        public static System.Drawing.Bitmap editor_show_less_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("editor_show_less_16x16", T); }
        }

        public static System.Drawing.Bitmap editor_show_more_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("editor_show_more_16x16", T); }
        }

        public static System.Drawing.Bitmap Email_Request_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Email_Request_pressed", T); }
        }

        public static System.Drawing.Bitmap Email_Request_reg
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Email_Request_reg", T); }
        }

        public static System.Drawing.Bitmap enable
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("enable", T); }
        }

        public static System.Drawing.Bitmap Enable_process_exeution_16_B
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Enable_process_exeution_16_B", T); }
        }

        public static System.Drawing.Bitmap Enable_remote_assistance_in_GP_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Enable_remote_assistance_in_GP_16", T); }
        }

        public static string EnableSynchronizationTooltip
        {
            get { return ResourceManager.GetString("EnableSynchronizationTooltip", T); }
        }

        public static System.Drawing.Bitmap End_Process
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("End_Process", T); }
        }

        public static System.Drawing.Bitmap error
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error", T); }
        }

        public static System.Drawing.Icon Error1
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Error1", T); }
        }

        public static System.Drawing.Bitmap error_01
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error_01", T); }
        }

        public static System.Drawing.Bitmap Error_mbox_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Error_mbox_32", T); }
        }

        public static System.Drawing.Bitmap error_toast
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error_toast", T); }
        }

        public static System.Drawing.Bitmap EUC_Environment
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("EUC_Environment", T); }
        }

        public static System.Drawing.Bitmap incidense
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("incidense", T); }
        }

        public static System.Drawing.Bitmap incidents
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("incidents", T); }
        }

        public static System.Drawing.Bitmap IncidentsOffline_icon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("IncidentsOffline_icon", T); }
        }

        public static System.Drawing.Bitmap info
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("info", T); }
        }

        public static System.Drawing.Icon Information
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Information", T); }
        }

        public static System.Drawing.Bitmap Information_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Information_16", T); }
        }

        public static System.Drawing.Bitmap Install_remote_assistance_feature_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Install_remote_assistance_feature_16", T); }
        }

        public static System.Drawing.Bitmap Installed_software_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Installed_software_16", T); }
        }

        public static System.Drawing.Bitmap ItmDeleteKey16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ItmDeleteKey16", T); }
        }

        public static System.Drawing.Bitmap ITmDeleteValue
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ITmDeleteValue", T); }
        }

        public static System.Drawing.Bitmap ItmNewKey
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ItmNewKey", T); }
        }

        public static System.Drawing.Bitmap ItmNewVal16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ItmNewVal16", T); }
        }

        public static System.Drawing.Bitmap ItmRenameKey
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ItmRenameKey", T); }
        }

        public static System.Drawing.Bitmap Keep_connected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Keep_connected", T); }
        }

        public static System.Drawing.Bitmap kill_process_execution_16_B
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("kill_process_execution_16_B", T); }
        }

        public static System.Drawing.Bitmap KillPS
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("KillPS", T); }
        }

        public static System.Drawing.Bitmap LargerOREqual
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("LargerOREqual", T); }
        }

        public static System.Drawing.Bitmap legend_blue
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("legend_blue", T); }
        }

        public static System.Drawing.Bitmap legend_green
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("legend_green", T); }
        }

        public static System.Drawing.Bitmap legend_grey
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("legend_grey", T); }
        }

        public static System.Drawing.Bitmap legend_purple
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("legend_purple", T); }
        }

        public static System.Drawing.Bitmap legend_yellow
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("legend_yellow", T); }
        }

        public static System.Drawing.Bitmap Linux_Setting_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Linux_Setting_2", T); }
        }

        public static System.Drawing.Bitmap Local
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Local", T); }
        }

        public static System.Drawing.Bitmap Log_Off_Session
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Log_Off_Session", T); }
        }

        public static System.Drawing.Bitmap Logo_Welcome
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logo_Welcome", T); }
        }

        public static System.Drawing.Bitmap Logon_Button_Normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logon_Button_Normal", T); }
        }

        public static System.Drawing.Bitmap Logon_Button_Pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logon_Button_Pressed", T); }
        }

        public static System.Drawing.Bitmap Logout
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Logout", T); }
        }

        public static System.Drawing.Bitmap Mail
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Mail", T); }
        }

        public static System.Drawing.Bitmap Manage_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Manage_32", T); }
        }

        public static System.Drawing.Bitmap Manage_Credentials_Store___not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Manage_Credentials_Store___not_pressed", T); }
        }

        public static System.Drawing.Bitmap Manage_credentials_store_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Manage_credentials_store_pressed", T); }
        }

        public static System.Drawing.Bitmap Manage_file_system_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Manage_file_system_16", T); }
        }

        public static System.Drawing.Bitmap Manage_services_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Manage_services_16", T); }
        }

        public static System.Drawing.Bitmap Modify_Machine_registry_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Modify_Machine_registry_16", T); }
        }

        public static System.Drawing.Bitmap Monitor
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Monitor", T); }
        }

        public static System.Drawing.Bitmap Monitor_File_system_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Monitor_File_system_16", T); }
        }

        public static System.Drawing.Bitmap Monitor_Machine_registry_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Monitor_Machine_registry_16", T); }
        }

        public static System.Drawing.Bitmap Monitor_services_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Monitor_services_16", T); }
        }

        public static System.Drawing.Bitmap move_agent
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("move_agent", T); }
        }

        public static System.Drawing.Bitmap move_to
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("move_to", T); }
        }

        public static System.Drawing.Bitmap MoveCopyKey16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MoveCopyKey16", T); }
        }

        public static System.Drawing.Bitmap MoveCopyValue16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MoveCopyValue16", T); }
        }

        public static System.Drawing.Bitmap mstsc_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("mstsc_16", T); }
        }

        public static System.Drawing.Bitmap NavigationRule
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("NavigationRule", T); }
        }

        public static System.Drawing.Bitmap NetScaler
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("NetScaler", T); }
        }

        public static System.Drawing.Bitmap NetScaler_Actions
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("NetScaler_Actions", T); }
        }

        public static System.Drawing.Bitmap NetScaler_setting_1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("NetScaler_setting_1", T); }
        }

        public static System.Drawing.Bitmap new_key_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("new_key_16", T); }
        }

        public static System.Drawing.Bitmap New_Report
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("New_Report", T); }
        }

        public static System.Drawing.Bitmap New_Report_disabled
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("New_Report_disabled", T); }
        }

        public static System.Drawing.Bitmap New_Site_Added
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("New_Site_Added", T); }
        }

        public static System.Drawing.Bitmap No___not_Pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("No___not_Pressed", T); }
        }

        public static System.Drawing.Bitmap No___Pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("No___Pressed", T); }
        }

        public static System.Drawing.Bitmap No_approval
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("No_approval", T); }
        }

        public static System.Drawing.Bitmap not_connected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("not_connected", T); }
        }

        public static System.Drawing.Bitmap notype_blue_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_blue_different", T); }
        }

        public static System.Drawing.Bitmap notype_blue_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_blue_identical", T); }
        }

        public static System.Drawing.Bitmap notype_red_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_red_different", T); }
        }

        public static System.Drawing.Bitmap notype_red_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_red_identical", T); }
        }

        public static System.Drawing.Bitmap notype_yellow_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_yellow_different", T); }
        }

        public static System.Drawing.Bitmap notype_yellow_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_yellow_identical", T); }
        }

        public static System.Drawing.Bitmap notype_yellow_identical_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("notype_yellow_identical_16", T); }
        }

        public static System.Drawing.Bitmap Offline_authentication_file_request
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Offline_authentication_file_request", T); }
        }

        public static System.Drawing.Bitmap Offline_login2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Offline_login2", T); }
        }

        public static System.Drawing.Bitmap ok_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ok_16", T); }
        }

        public static System.Drawing.Bitmap ok_16_disabled
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ok_16_disabled", T); }
        }

        public static System.Drawing.Bitmap OK_Pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("OK_Pressed", T); }
        }

        public static System.Drawing.Bitmap OK_REG
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("OK_REG", T); }
        }

        public static System.Drawing.Bitmap open_in_new_tab_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("open_in_new_tab_16", T); }
        }

        public static System.Drawing.Bitmap open_in_new_window_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("open_in_new_window_16", T); }
        }

        public static System.Drawing.Bitmap Orange_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Orange_16x16", T); }
        }

        public static System.Drawing.Bitmap Organization_action___B___16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Organization_action___B___16", T); }
        }

        public static System.Drawing.Bitmap Organization_Properties
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Organization_Properties", T); }
        }

        public static System.Drawing.Bitmap pat1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pat1", T); }
        }

        public static System.Drawing.Bitmap pause_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("pause_16", T); }
        }

        public static System.Drawing.Bitmap Pending
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Pending", T); }
        }

        public static System.Drawing.Bitmap Ping_Until_Down
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Ping_Until_Down", T); }
        }

        public static System.Drawing.Bitmap Ping_until_up
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Ping_until_up", T); }
        }

        public static System.Drawing.Bitmap play_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("play_16", T); }
        }

        public static System.Drawing.Bitmap Power_management_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Power_management_16", T); }
        }

        public static System.Drawing.Bitmap Procedure_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Procedure_16", T); }
        }

        public static System.Drawing.Bitmap Procedure_icon_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Procedure_icon_32", T); }
        }

        public static System.Drawing.Bitmap process_disable_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("process_disable_16", T); }
        }

        public static System.Drawing.Bitmap processes_16_B
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("processes_16_B", T); }
        }

        public static System.Drawing.Bitmap proxy_settings
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("proxy_settings", T); }
        }

        public static System.Drawing.Icon Question
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Question", T); }
        }

        public static System.Drawing.Bitmap RDP
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RDP", T); }
        }

        public static System.Drawing.Bitmap rdp_connect_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rdp_connect_2", T); }
        }

        public static System.Drawing.Bitmap rdp_idle_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rdp_idle_2", T); }
        }

        public static System.Drawing.Bitmap RDP_preperties
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RDP_preperties", T); }
        }

        public static System.Drawing.Bitmap Reboot_B_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Reboot_B_16", T); }
        }

        public static System.Drawing.Bitmap recommended2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("recommended2", T); }
        }

        public static System.Drawing.Bitmap Red_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Red_16x16", T); }
        }

        public static System.Drawing.Bitmap Refresh_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Refresh_16", T); }
        }

        public static System.Drawing.Bitmap Refresh_GP_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Refresh_GP_16", T); }
        }

        public static System.Drawing.Bitmap Refresh_user_Policy_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Refresh_user_Policy_16", T); }
        }

        public static System.Drawing.Bitmap Register_now_button
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Register_now_button", T); }
        }

        public static System.Drawing.Bitmap register_now_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("register_now_pressed", T); }
        }

        public static System.Drawing.Bitmap registry_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("registry_16", T); }
        }

        public static System.Drawing.Bitmap Remote_Assistance
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Remote_Assistance", T); }
        }

        public static System.Drawing.Bitmap Remote_Assistance_B
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Remote_Assistance_B", T); }
        }

        public static System.Drawing.Bitmap remove_agent
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("remove_agent", T); }
        }

        public static System.Drawing.Bitmap Remove_GP_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Remove_GP_16", T); }
        }

        public static System.Drawing.Bitmap Remove_Selected_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Remove_Selected_32", T); }
        }

        public static System.Drawing.Bitmap removeFailed_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("removeFailed_32", T); }
        }

        public static System.Drawing.Bitmap Rename_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Rename_16", T); }
        }

        public static System.Drawing.Bitmap Rename_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Rename_32", T); }
        }

        public static System.Drawing.Bitmap rename_file_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rename_file_16", T); }
        }

        public static System.Drawing.Bitmap RenameKey16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RenameKey16", T); }
        }

        public static System.Drawing.Bitmap RenameValue16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RenameValue16", T); }
        }

        public static System.Drawing.Bitmap rerunfailed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rerunfailed", T); }
        }

        public static System.Drawing.Bitmap Resend_Link_smaller
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Resend_Link_smaller", T); }
        }

        public static System.Drawing.Bitmap Resend_Link_smaller_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Resend_Link_smaller_pressed", T); }
        }

        public static System.Drawing.Bitmap Reset_Credentials_Srore_not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Reset_Credentials_Srore_not_pressed", T); }
        }

        public static System.Drawing.Bitmap Reset_credentials_store_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Reset_credentials_store_pressed", T); }
        }

        public static System.Drawing.Bitmap restart_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("restart_16", T); }
        }

        public static System.Drawing.Bitmap Restart_Agent16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Restart_Agent16", T); }
        }

        public static System.Drawing.Bitmap Retry_not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Retry_not_pressed", T); }
        }

        public static System.Drawing.Bitmap Retry_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Retry_pressed", T); }
        }

        public static System.Drawing.Bitmap Right_Upper_Corner
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Right_Upper_Corner", T); }
        }

        public static System.Drawing.Bitmap Run
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Run", T); }
        }

        public static System.Drawing.Bitmap same_value_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("same_value_16", T); }
        }

        public static System.Drawing.Bitmap save_for_events_monitor
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("save_for_events_monitor", T); }
        }

        public static System.Drawing.Bitmap Save_Request_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Save_Request_pressed", T); }
        }

        public static System.Drawing.Bitmap Save_Request_reg
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Save_Request_reg", T); }
        }

        public static System.Drawing.Bitmap Schedule_Export
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Schedule_Export", T); }
        }

        public static System.Drawing.Bitmap Script_based_action
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Script_based_action", T); }
        }

        public static System.Drawing.Bitmap search_filter
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("search_filter", T); }
        }

        public static System.Drawing.Bitmap search_filter11
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("search_filter11", T); }
        }

        public static System.Drawing.Bitmap SearchEvent_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SearchEvent_16", T); }
        }

        public static System.Drawing.Bitmap searchFilter
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("searchFilter", T); }
        }

        public static System.Drawing.Bitmap searchIcon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("searchIcon", T); }
        }

        public static System.Drawing.Bitmap string_red_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("string_red_identical", T); }
        }

        public static System.Drawing.Bitmap string_yellow_different
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("string_yellow_different", T); }
        }

        public static System.Drawing.Bitmap string_yellow_identical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("string_yellow_identical", T); }
        }

        public static System.Drawing.Bitmap Submit_offline_button_not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Submit_offline_button_not_pressed", T); }
        }

        public static System.Drawing.Bitmap Submit_offline_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Submit_offline_pressed", T); }
        }

        public static System.Drawing.Bitmap success_01
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("success_01", T); }
        }

        public static System.Drawing.Bitmap success_toast
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("success_toast", T); }
        }

        public static System.Drawing.Bitmap Symbol_Add_2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Symbol_Add_2", T); }
        }

        public static System.Drawing.Bitmap Symbol_Information
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Symbol_Information", T); }
        }

        public static System.Drawing.Bitmap TemplatesButton
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("TemplatesButton", T); }
        }

        public static System.Drawing.Bitmap Test_All_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Test_All_32", T); }
        }

        public static System.Drawing.Bitmap Test_Selected_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Test_Selected_32", T); }
        }

        public static System.Drawing.Bitmap Tree_Icon_Horizon_Conn_Settings
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Tree_Icon_Horizon_Conn_Settings", T); }
        }

        public static System.Drawing.Icon Zalrivio
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Zalrivio", T); }
        }

        public static System.Drawing.Bitmap ZalriVio_logo___178_36
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ZalriVio_logo___178_36", T); }
        }

        public static System.Drawing.Bitmap ZalriVioTemplateIcon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ZalriVioTemplateIcon", T); }
        }
    }
}
