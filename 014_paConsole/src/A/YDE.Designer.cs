namespace paConsole.UI.Properties {
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Evaluation_icon {
            get {
                object obj = ResourceManager.GetObject("Evaluation_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap events {
            get {
                object obj = ResourceManager.GetObject("events", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_16 {
            get {
                object obj = ResourceManager.GetObject("Events_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Add_EventLog {
            get {
                object obj = ResourceManager.GetObject("Events_Add_EventLog", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Clear {
            get {
                object obj = ResourceManager.GetObject("Events_Clear", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Clear_All {
            get {
                object obj = ResourceManager.GetObject("Events_Clear_All", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Column {
            get {
                object obj = ResourceManager.GetObject("Events_Column", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Events_icon {
            get {
                object obj = ResourceManager.GetObject("Events_Events_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_Remove_Event_Log {
            get {
                object obj = ResourceManager.GetObject("Events_Remove_Event_Log", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Events_settings_32 {
            get {
                object obj = ResourceManager.GetObject("Events_settings_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap events_warnings_16 {
            get {
                object obj = ResourceManager.GetObject("events_warnings_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap events1 {
            get {
                object obj = ResourceManager.GetObject("events1", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap EventViewer_24_new {
            get {
                object obj = ResourceManager.GetObject("EventViewer_24_new", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap EventViewer_32 {
            get {
                object obj = ResourceManager.GetObject("EventViewer_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap EvetnID_16 {
            get {
                object obj = ResourceManager.GetObject("EvetnID_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap ex_blue {
            get {
                object obj = ResourceManager.GetObject("ex_blue", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap ex_red {
            get {
                object obj = ResourceManager.GetObject("ex_red", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Executables_16 {
            get {
                object obj = ResourceManager.GetObject("Executables_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Executables_32 {
            get {
                object obj = ResourceManager.GetObject("Executables_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap executables_with_mark {
            get {
                object obj = ResourceManager.GetObject("executables_with_mark", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Exit {
            get {
                object obj = ResourceManager.GetObject("Exit", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Exit___pressed {
            get {
                object obj = ResourceManager.GetObject("Exit___pressed", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap exit_16 {
            get {
                object obj = ResourceManager.GetObject("exit_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap exit_32 {
            get {
                object obj = ResourceManager.GetObject("exit_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Exit_not_pressed {
            get {
                object obj = ResourceManager.GetObject("Exit_not_pressed", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Exit_not_pressed1 {
            get {
                object obj = ResourceManager.GetObject("Exit_not_pressed1", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Exit_pressed {
            get {
                object obj = ResourceManager.GetObject("Exit_pressed", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap expand {
            get {
                object obj = ResourceManager.GetObject("expand", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Expand_all_16 {
            get {
                object obj = ResourceManager.GetObject("Expand_all_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Expand_all_32 {
            get {
                object obj = ResourceManager.GetObject("Expand_all_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject("export", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Export_schedule_settings {
            get {
                object obj = ResourceManager.GetObject("Export_schedule_settings", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Export_to_excel_32 {
            get {
                object obj = ResourceManager.GetObject("Export_to_excel_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap ExportRole_32x32 {
            get {
                object obj = ResourceManager.GetObject("ExportRole_32x32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap extend {
            get {
                object obj = ResourceManager.GetObject("extend", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap FailureAudit {
            get {
                object obj = ResourceManager.GetObject("FailureAudit", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Feature_Request {
            get {
                object obj = ResourceManager.GetObject("Feature_Request", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Feature_Request1 {
            get {
                object obj = ResourceManager.GetObject("Feature_Request1", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file {
            get {
                object obj = ResourceManager.GetObject("file", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_account_management_icon {
            get {
                object obj = ResourceManager.GetObject("File_account_management_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_blue_ex {
            get {
                object obj = ResourceManager.GetObject("file_blue_ex", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_copy {
            get {
                object obj = ResourceManager.GetObject("file_copy", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_copy_as_path {
            get {
                object obj = ResourceManager.GetObject("File_copy_as_path", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_dashboard___Copy_move {
            get {
                object obj = ResourceManager.GetObject("file_dashboard___Copy_move", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_distribute {
            get {
                object obj = ResourceManager.GetObject("File_distribute", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_exit_icon {
            get {
                object obj = ResourceManager.GetObject("File_exit_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_Gather {
            get {
                object obj = ResourceManager.GetObject("File_Gather", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_minimize_icon {
            get {
                object obj = ResourceManager.GetObject("File_minimize_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_open_containing_folder {
            get {
                object obj = ResourceManager.GetObject("file_open_containing_folder", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_premissions {
            get {
                object obj = ResourceManager.GetObject("File_premissions", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_properties {
            get {
                object obj = ResourceManager.GetObject("File_properties", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_red_ex {
            get {
                object obj = ResourceManager.GetObject("file_red_ex", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_register_icon2 {
            get {
                object obj = ResourceManager.GetObject("File_register_icon2", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_save_icon {
            get {
                object obj = ResourceManager.GetObject("File_save_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_Security_descriptor {
            get {
                object obj = ResourceManager.GetObject("File_Security_descriptor", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_setting_icon {
            get {
                object obj = ResourceManager.GetObject("File_setting_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_sign_in_icon2 {
            get {
                object obj = ResourceManager.GetObject("File_sign_in_icon2", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_sign_out_icon {
            get {
                object obj = ResourceManager.GetObject("File_sign_out_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_system_controllers_16_b {
            get {
                object obj = ResourceManager.GetObject("file_system_controllers_16_b", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap File_system_controllers_32_B {
            get {
                object obj = ResourceManager.GetObject("File_system_controllers_32_B", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap file_warn {
            get {
                object obj = ResourceManager.GetObject("file_warn", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap files_catagory_16 {
            get {
                object obj = ResourceManager.GetObject("files_catagory_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap files_dashboard___find_next {
            get {
                object obj = ResourceManager.GetObject("files_dashboard___find_next", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap fils_system_controllers_24 {
            get {
                object obj = ResourceManager.GetObject("fils_system_controllers_24", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap filter_with_exclemation_mark_16 {
            get {
                object obj = ResourceManager.GetObject("filter_with_exclemation_mark_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap finalize_16x16 {
            get {
                object obj = ResourceManager.GetObject("finalize_16x16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap find_next {
            get {
                object obj = ResourceManager.GetObject("find_next", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap find_next16 {
            get {
                object obj = ResourceManager.GetObject("find_next16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap flush_dns_16 {
            get {
                object obj = ResourceManager.GetObject("flush_dns_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focus {
            get {
                object obj = ResourceManager.GetObject("Focus", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focus_16_flipped {
            get {
                object obj = ResourceManager.GetObject("Focus_16_flipped", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focus_32 {
            get {
                object obj = ResourceManager.GetObject("Focus_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap focus_flipped {
            get {
                object obj = ResourceManager.GetObject("focus_flipped", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focus_icon {
            get {
                object obj = ResourceManager.GetObject("Focus_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap focus_menu_icon {
            get {
                object obj = ResourceManager.GetObject("focus_menu_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focused_Folder_Close_X {
            get {
                object obj = ResourceManager.GetObject("Focused_Folder_Close_X", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Focused_Folder_Looking_icon {
            get {
                object obj = ResourceManager.GetObject("Focused_Folder_Looking_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder {
            get {
                object obj = ResourceManager.GetObject("Folder", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_32 {
            get {
                object obj = ResourceManager.GetObject("Folder_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_321 {
            get {
                object obj = ResourceManager.GetObject("Folder_321", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap folder_blue_16 {
            get {
                object obj = ResourceManager.GetObject("folder_blue_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Delete_16 {
            get {
                object obj = ResourceManager.GetObject("Folder_Delete_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Delete_24 {
            get {
                object obj = ResourceManager.GetObject("Folder_Delete_24", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Delete_32 {
            get {
                object obj = ResourceManager.GetObject("Folder_Delete_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Description_Edit {
            get {
                object obj = ResourceManager.GetObject("Folder_Description_Edit", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_distribute {
            get {
                object obj = ResourceManager.GetObject("Folder_distribute", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Edit {
            get {
                object obj = ResourceManager.GetObject("Folder_Edit", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Edit_32 {
            get {
                object obj = ResourceManager.GetObject("Folder_Edit_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Explore {
            get {
                object obj = ResourceManager.GetObject("Folder_Explore", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Gather {
            get {
                object obj = ResourceManager.GetObject("Folder_Gather", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Permissions {
            get {
                object obj = ResourceManager.GetObject("Folder_Permissions", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_properties {
            get {
                object obj = ResourceManager.GetObject("Folder_properties", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap folder_red_16 {
            get {
                object obj = ResourceManager.GetObject("folder_red_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Security_descriptor {
            get {
                object obj = ResourceManager.GetObject("Folder_Security_descriptor", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_Security_descriptor1 {
            get {
                object obj = ResourceManager.GetObject("Folder_Security_descriptor1", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Folder_size_16 {
            get {
                object obj = ResourceManager.GetObject("Folder_size_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap folder16 {
            get {
                object obj = ResourceManager.GetObject("folder16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap followuprunaction_checkmark_circle {
            get {
                object obj = ResourceManager.GetObject("followuprunaction_checkmark_circle", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap freeze_column {
            get {
                object obj = ResourceManager.GetObject("freeze_column", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap General_Settings_32 {
            get {
                object obj = ResourceManager.GetObject("General_Settings_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Go_to_procceses {
            get {
                object obj = ResourceManager.GetObject("Go_to_procceses", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Google_16 {
            get {
                object obj = ResourceManager.GetObject("Google_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Gray_pc_with_blue_circle___16 {
            get {
                object obj = ResourceManager.GetObject("Gray_pc_with_blue_circle___16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Gray_pc_with_blue_circle___161 {
            get {
                object obj = ResourceManager.GetObject("Gray_pc_with_blue_circle___161", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Green_16x16 {
            get {
                object obj = ResourceManager.GetObject("Green_16x16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Group_Policy_16 {
            get {
                object obj = ResourceManager.GetObject("Group_Policy_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Group_Policy_24 {
            get {
                object obj = ResourceManager.GetObject("Group_Policy_24", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Group_Policy_32 {
            get {
                object obj = ResourceManager.GetObject("Group_Policy_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help {
            get {
                object obj = ResourceManager.GetObject("Help", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_About {
            get {
                object obj = ResourceManager.GetObject("Help_About", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Ask_Support_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Ask_Support_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Check_Updates_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Check_Updates_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Feature_Request_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Feature_Request_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Online_Documentation_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Online_Documentation_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Recommend__ZalriVio_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Recommend__ZalriVio_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Help_Report_Bug_icon {
            get {
                object obj = ResourceManager.GetObject("Help_Report_Bug_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap HFolder {
            get {
                object obj = ResourceManager.GetObject("HFolder", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Hide_navigation_bar {
            get {
                object obj = ResourceManager.GetObject("Hide_navigation_bar", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Historical_Reporting {
            get {
                object obj = ResourceManager.GetObject("Historical_Reporting", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Historical_Reporting_16x16 {
            get {
                object obj = ResourceManager.GetObject("Historical_Reporting_16x16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap History_16 {
            get {
                object obj = ResourceManager.GetObject("History_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hive_16 {
            get {
                object obj = ResourceManager.GetObject("hive_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_2 {
            get {
                object obj = ResourceManager.GetObject("Home_2", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Actions_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Actions_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Cloud_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Cloud_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Cloud_V_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Cloud_V_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_EUC_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_EUC_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_EUC_V_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_EUC_V_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Hypervisor_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Hypervisor_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Hypervisor_V_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Hypervisor_V_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Linux {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Linux", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Machines_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Machines_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Machines_V_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Machines_V_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Monitor_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Monitor_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Monitor_V_ICON {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Monitor_V_ICON", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_NetScaler_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_NetScaler_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_NetScaler_V_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_NetScaler_V_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Add_Trigger_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Add_Trigger_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_ZalriVio_Insights_icon {
            get {
                object obj = ResourceManager.GetObject("Home_ZalriVio_Insights_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Display_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Display_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Export_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Export_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Linux_V {
            get {
                object obj = ResourceManager.GetObject("Home_Linux_V", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Manage_Columns_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Manage_Columns_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Quavivia_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Quavivia_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Script_Based_Actions_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Script_Based_Actions_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Unfreeze_Column_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Unfreeze_Column_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Home_Virtual_Expert_icon {
            get {
                object obj = ResourceManager.GetObject("Home_Virtual_Expert_icon", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap HorizonAction {
            get {
                object obj = ResourceManager.GetObject("HorizonAction", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Host {
            get {
                object obj = ResourceManager.GetObject("Host", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Host_16 {
            get {
                object obj = ResourceManager.GetObject("Host_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Hosts_16WithMark {
            get {
                object obj = ResourceManager.GetObject("Hosts_16WithMark", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap Hosts_32 {
            get {
                object obj = ResourceManager.GetObject("Hosts_32", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap HRAccess {
            get {
                object obj = ResourceManager.GetObject("HRAccess", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_16_1 {
            get {
                object obj = ResourceManager.GetObject("hyper_16_1", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_16_a {
            get {
                object obj = ResourceManager.GetObject("hyper_16_a", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_16_b {
            get {
                object obj = ResourceManager.GetObject("hyper_16_b", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_16_c {
            get {
                object obj = ResourceManager.GetObject("hyper_16_c", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_16_d {
            get {
                object obj = ResourceManager.GetObject("hyper_16_d", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_black_16 {
            get {
                object obj = ResourceManager.GetObject("hyper_black_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_green_16 {
            get {
                object obj = ResourceManager.GetObject("hyper_green_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_red_16 {
            get {
                object obj = ResourceManager.GetObject("hyper_red_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hyper_yellow_16 {
            get {
                object obj = ResourceManager.GetObject("hyper_yellow_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap HyperConnecting {
            get {
                object obj = ResourceManager.GetObject("HyperConnecting", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap HyperConnError {
            get {
                object obj = ResourceManager.GetObject("HyperConnError", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap hypervisor_folder16 {
            get {
                object obj = ResourceManager.GetObject("hypervisor_folder16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap icon_users_group {
            get {
                object obj = ResourceManager.GetObject("icon_users_group", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap icon_users_user {
            get {
                object obj = ResourceManager.GetObject("icon_users_user", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap IconRolesAdd {
            get {
                object obj = ResourceManager.GetObject("IconRolesAdd", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap IconRolesRemove {
            get {
                object obj = ResourceManager.GetObject("IconRolesRemove", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap IconWizardAA85p {
            get {
                object obj = ResourceManager.GetObject("IconWizardAA85p", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap import {
            get {
                object obj = ResourceManager.GetObject("import", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Returns a bitmap similar to (Bitmap).
        /// </summary>
        internal static System.Drawing.Bitmap import_registry_16 {
            get {
                object obj = ResourceManager.GetObject("import_registry_16", P);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
