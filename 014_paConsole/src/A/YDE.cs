namespace paConsole.UI.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    public partial class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("A.YDE", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static global::System.Drawing.Bitmap _0 {
            get {
                object obj = ResourceManager.GetObject("_0", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap _100 {
            get {
                object obj = ResourceManager.GetObject("_100", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap _1000 {
            get {
                object obj = ResourceManager.GetObject("_1000", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap _250 {
            get {
                object obj = ResourceManager.GetObject("_250", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap _500 {
            get {
                object obj = ResourceManager.GetObject("_500", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap _5vPass {
            get {
                object obj = ResourceManager.GetObject("5vPass", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AA_icon {
            get {
                object obj = ResourceManager.GetObject("AA_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap about {
            get {
                object obj = ResourceManager.GetObject("about", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap About_page_CuD_icon {
            get {
                object obj = ResourceManager.GetObject("About_page_CuD_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap about_screen_with_awards_new {
            get {
                object obj = ResourceManager.GetObject("about_screen_with_awards_new", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Action_16 {
            get {
                object obj = ResourceManager.GetObject("Action_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap action_32 {
            get {
                object obj = ResourceManager.GetObject("action_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Action_32_II {
            get {
                object obj = ResourceManager.GetObject("Action_32_II", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ActionNotInstall {
            get {
                object obj = ResourceManager.GetObject("ActionNotInstall", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ActionNotInstall_16x16 {
            get {
                object obj = ResourceManager.GetObject("ActionNotInstall_16x16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ActionRule {
            get {
                object obj = ResourceManager.GetObject("ActionRule", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap actions {
            get {
                object obj = ResourceManager.GetObject("actions", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Actions_history_24 {
            get {
                object obj = ResourceManager.GetObject("Actions_history_24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Actions_Pane {
            get {
                object obj = ResourceManager.GetObject("Actions_Pane", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap active_window_title_permissions {
            get {
                object obj = ResourceManager.GetObject("active_window_title_permissions", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AD_16 {
            get {
                object obj = ResourceManager.GetObject("AD_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AD_connection_settings_32 {
            get {
                object obj = ResourceManager.GetObject("AD_connection_settings_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADComputer_16 {
            get {
                object obj = ResourceManager.GetObject("ADComputer_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADComputer_Faded16 {
            get {
                object obj = ResourceManager.GetObject("ADComputer_Faded16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADComputer_GreenwitWarning_16 {
            get {
                object obj = ResourceManager.GetObject("ADComputer_GreenwitWarning_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADComputer_Red_16 {
            get {
                object obj = ResourceManager.GetObject("ADComputer_Red_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADContainer_16 {
            get {
                object obj = ResourceManager.GetObject("ADContainer_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add__Monitor_v {
            get {
                object obj = ResourceManager.GetObject("add__Monitor_v", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add__Monitor_X {
            get {
                object obj = ResourceManager.GetObject("add__Monitor_X", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_16 {
            get {
                object obj = ResourceManager.GetObject("add_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Cloud {
            get {
                object obj = ResourceManager.GetObject("Add_Cloud", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_computer_16 {
            get {
                object obj = ResourceManager.GetObject("Add_computer_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Computer_32 {
            get {
                object obj = ResourceManager.GetObject("Add_Computer_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Computers_Over {
            get {
                object obj = ResourceManager.GetObject("Add_Computers_Over", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Computers_Pressed {
            get {
                object obj = ResourceManager.GetObject("Add_Computers_Pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Computers_Reg {
            get {
                object obj = ResourceManager.GetObject("Add_Computers_Reg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_computers_v {
            get {
                object obj = ResourceManager.GetObject("add_computers_v", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_computers_X {
            get {
                object obj = ResourceManager.GetObject("add_computers_X", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_credentials_B {
            get {
                object obj = ResourceManager.GetObject("Add_credentials_B", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_domain_16 {
            get {
                object obj = ResourceManager.GetObject("Add_domain_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Domain_Connection___not_pressed {
            get {
                object obj = ResourceManager.GetObject("Add_Domain_Connection___not_pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Domain_connection_pressed {
            get {
                object obj = ResourceManager.GetObject("Add_Domain_connection_pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_folder_16 {
            get {
                object obj = ResourceManager.GetObject("Add_folder_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_hypervisor_v {
            get {
                object obj = ResourceManager.GetObject("add_hypervisor_v", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_hypervisor_X {
            get {
                object obj = ResourceManager.GetObject("add_hypervisor_X", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_hypervisor16 {
            get {
                object obj = ResourceManager.GetObject("Add_hypervisor16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Hover {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Over {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Over", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Pressed {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Pressed1 {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Pressed1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Reg {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Reg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Hypervisors_Reg1 {
            get {
                object obj = ResourceManager.GetObject("Add_Hypervisors_Reg1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Icon_EUC_Environment {
            get {
                object obj = ResourceManager.GetObject("Add_Icon_EUC_Environment", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Indicator_Trigger {
            get {
                object obj = ResourceManager.GetObject("Add_Indicator_Trigger", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_LinuxDC_Ribbon_v {
            get {
                object obj = ResourceManager.GetObject("Add_LinuxDC_Ribbon_v", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Machine_Hover {
            get {
                object obj = ResourceManager.GetObject("Add_Machine_Hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Machine_Pressed {
            get {
                object obj = ResourceManager.GetObject("Add_Machine_Pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Machine_Reg {
            get {
                object obj = ResourceManager.GetObject("Add_Machine_Reg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Monitor_To_Site {
            get {
                object obj = ResourceManager.GetObject("Add_Monitor_To_Site", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_monitor_v {
            get {
                object obj = ResourceManager.GetObject("add_monitor_v", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap add_monitor_X {
            get {
                object obj = ResourceManager.GetObject("add_monitor_X", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_NetScaler___menu {
            get {
                object obj = ResourceManager.GetObject("Add_NetScaler___menu", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_NetScaler_ribbon {
            get {
                object obj = ResourceManager.GetObject("Add_NetScaler_ribbon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_NetScaler_ribbon_2 {
            get {
                object obj = ResourceManager.GetObject("Add_NetScaler_ribbon_2", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_New_Site {
            get {
                object obj = ResourceManager.GetObject("Add_New_Site", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Remove_Programs_16 {
            get {
                object obj = ResourceManager.GetObject("Add_Remove_Programs_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Remove_Programs_24 {
            get {
                object obj = ResourceManager.GetObject("Add_Remove_Programs_24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_Remove_Programs_32 {
            get {
                object obj = ResourceManager.GetObject("Add_Remove_Programs_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_small {
            get {
                object obj = ResourceManager.GetObject("Add_small", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_XD1 {
            get {
                object obj = ResourceManager.GetObject("Add_XD1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Add_XD1_wv {
            get {
                object obj = ResourceManager.GetObject("Add_XD1_wv", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddBigCloud {
            get {
                object obj = ResourceManager.GetObject("AddBigCloud", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddBigCloudV {
            get {
                object obj = ResourceManager.GetObject("AddBigCloudV", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddCloud {
            get {
                object obj = ResourceManager.GetObject("AddCloud", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddHypervisor_32 {
            get {
                object obj = ResourceManager.GetObject("AddHypervisor_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddInstanceServer {
            get {
                object obj = ResourceManager.GetObject("AddInstanceServer", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddLinuxDCRibbon {
            get {
                object obj = ResourceManager.GetObject("AddLinuxDCRibbon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddLinuxDCTreeView {
            get {
                object obj = ResourceManager.GetObject("AddLinuxDCTreeView", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AddMachinesIMG {
            get {
                object obj = ResourceManager.GetObject("AddMachinesIMG", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADDomain_16 {
            get {
                object obj = ResourceManager.GetObject("ADDomain_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADDomain_161 {
            get {
                object obj = ResourceManager.GetObject("ADDomain_161", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADDomain_32 {
            get {
                object obj = ResourceManager.GetObject("ADDomain_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap addtarget {
            get {
                object obj = ResourceManager.GetObject("addtarget", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Adduser_icon {
            get {
                object obj = ResourceManager.GetObject("Adduser_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADOU_16 {
            get {
                object obj = ResourceManager.GetObject("ADOU_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ADOU_161 {
            get {
                object obj = ResourceManager.GetObject("ADOU_161", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap advanced_16x16 {
            get {
                object obj = ResourceManager.GetObject("advanced_16x16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap advanced_16x16_dis {
            get {
                object obj = ResourceManager.GetObject("advanced_16x16_dis", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap advanced_32x32 {
            get {
                object obj = ResourceManager.GetObject("advanced_32x32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap advanced_settings {
            get {
                object obj = ResourceManager.GetObject("advanced_settings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_32 {
            get {
                object obj = ResourceManager.GetObject("agent_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_32_2 {
            get {
                object obj = ResourceManager.GetObject("agent_32_2", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_listening_port {
            get {
                object obj = ResourceManager.GetObject("agent_listening_port", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Agent_properties {
            get {
                object obj = ResourceManager.GetObject("Agent_properties", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_restart {
            get {
                object obj = ResourceManager.GetObject("agent_restart", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Agent_settings_32 {
            get {
                object obj = ResourceManager.GetObject("Agent_settings_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_start {
            get {
                object obj = ResourceManager.GetObject("agent_start", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_stop {
            get {
                object obj = ResourceManager.GetObject("agent_stop", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap agent_uninstall {
            get {
                object obj = ResourceManager.GetObject("agent_uninstall", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ajax_loader {
            get {
                object obj = ResourceManager.GetObject("ajax_loader", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Alert_Fault_24 {
            get {
                object obj = ResourceManager.GetObject("Alert_Fault_24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap alert_folder16 {
            get {
                object obj = ResourceManager.GetObject("alert_folder16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap alert_hypervisor_folder16 {
            get {
                object obj = ResourceManager.GetObject("alert_hypervisor_folder16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap alert_sign {
            get {
                object obj = ResourceManager.GetObject("alert_sign", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Alert_stress_settings_32 {
            get {
                object obj = ResourceManager.GetObject("Alert_stress_settings_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Alert_Success_24 {
            get {
                object obj = ResourceManager.GetObject("Alert_Success_24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Allow_16 {
            get {
                object obj = ResourceManager.GetObject("Allow_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Allow2_16 {
            get {
                object obj = ResourceManager.GetObject("Allow2_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Allow3_16 {
            get {
                object obj = ResourceManager.GetObject("Allow3_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AlreadyHaveAccount {
            get {
                object obj = ResourceManager.GetObject("AlreadyHaveAccount", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap applications {
            get {
                object obj = ResourceManager.GetObject("applications", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AppLoadTime {
            get {
                object obj = ResourceManager.GetObject("AppLoadTime", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap apply {
            get {
                object obj = ResourceManager.GetObject("apply", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap apply_16 {
            get {
                object obj = ResourceManager.GetObject("apply_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap apply_32 {
            get {
                object obj = ResourceManager.GetObject("apply_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap arrow_down {
            get {
                object obj = ResourceManager.GetObject("arrow_down", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Down1 {
            get {
                object obj = ResourceManager.GetObject("Arrow_Down1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Left {
            get {
                object obj = ResourceManager.GetObject("Arrow_Left", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Left_BlueGreen {
            get {
                object obj = ResourceManager.GetObject("Arrow_Left_BlueGreen", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Right {
            get {
                object obj = ResourceManager.GetObject("Arrow_Right", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Right_Gray {
            get {
                object obj = ResourceManager.GetObject("Arrow_Right_Gray", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap arrow_up {
            get {
                object obj = ResourceManager.GetObject("arrow_up", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Arrow_Up1 {
            get {
                object obj = ResourceManager.GetObject("Arrow_Up1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap AuditLogSettings {
            get {
                object obj = ResourceManager.GetObject("AuditLogSettings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Auto_connect_16 {
            get {
                object obj = ResourceManager.GetObject("Auto_connect_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Avd_16 {
            get {
                object obj = ResourceManager.GetObject("Avd_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap back_in_login {
            get {
                object obj = ResourceManager.GetObject("back_in_login", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BranceMapping_32 {
            get {
                object obj = ResourceManager.GetObject("BranceMapping_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Brokers {
            get {
                object obj = ResourceManager.GetObject("Brokers", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Browse_Gray {
            get {
                object obj = ResourceManager.GetObject("Browse_Gray", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Browser_URL_permissions {
            get {
                object obj = ResourceManager.GetObject("Browser_URL_permissions", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btl_downloadNinstall {
            get {
                object obj = ResourceManager.GetObject("btl-downloadNinstall", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BTN_cloes_all {
            get {
                object obj = ResourceManager.GetObject("BTN_cloes_all", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnClear {
            get {
                object obj = ResourceManager.GetObject("btnClear", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnDoewn {
            get {
                object obj = ResourceManager.GetObject("btnDoewn", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnDownDisabled {
            get {
                object obj = ResourceManager.GetObject("btnDownDisabled", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnDownEnabled {
            get {
                object obj = ResourceManager.GetObject("btnDownEnabled", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnDownGray {
            get {
                object obj = ResourceManager.GetObject("btnDownGray", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnUp {
            get {
                object obj = ResourceManager.GetObject("btnUp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnUpDisabled {
            get {
                object obj = ResourceManager.GetObject("btnUpDisabled", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnUpEnabled {
            get {
                object obj = ResourceManager.GetObject("btnUpEnabled", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap btnUpGray {
            get {
                object obj = ResourceManager.GetObject("btnUpGray", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Buy_now {
            get {
                object obj = ResourceManager.GetObject("Buy_now", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BuyNow_Temp {
            get {
                object obj = ResourceManager.GetObject("BuyNow_Temp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Cancel {
            get {
                object obj = ResourceManager.GetObject("Cancel", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Cancel_pressed {
            get {
                object obj = ResourceManager.GetObject("Cancel_pressed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Card {
            get {
                object obj = ResourceManager.GetObject("Card", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Icon Category {
            get {
                object obj = ResourceManager.GetObject("Category", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap CertEnrollUI_211 {
            get {
                object obj = ResourceManager.GetObject("CertEnrollUI_211", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap CertEnrollUI_212 {
            get {
                object obj = ResourceManager.GetObject("CertEnrollUI_212", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap certificate_footer {
            get {
                object obj = ResourceManager.GetObject("certificate_footer", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Change_domain_16 {
            get {
                object obj = ResourceManager.GetObject("Change_domain_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Change_permissions_16 {
            get {
                object obj = ResourceManager.GetObject("Change_permissions_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ChangeValuedata {
            get {
                object obj = ResourceManager.GetObject("ChangeValuedata", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ChangeValuedata16 {
            get {
                object obj = ResourceManager.GetObject("ChangeValuedata16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap chat_16 {
            get {
                object obj = ResourceManager.GetObject("chat_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Chat_24 {
            get {
                object obj = ResourceManager.GetObject("Chat_24", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Chat_32 {
            get {
                object obj = ResourceManager.GetObject("Chat_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap check {
            get {
                object obj = ResourceManager.GetObject("check", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Check_connection {
            get {
                object obj = ResourceManager.GetObject("Check_connection", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Check_connection_C {
            get {
                object obj = ResourceManager.GetObject("Check_connection_C", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Check_credentials {
            get {
                object obj = ResourceManager.GetObject("Check_credentials", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Check_updates {
            get {
                object obj = ResourceManager.GetObject("Check_updates", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap check1 {
            get {
                object obj = ResourceManager.GetObject("check1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap check14 {
            get {
                object obj = ResourceManager.GetObject("check14", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap checkmark_circle {
            get {
                object obj = ResourceManager.GetObject("checkmark-circle", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Checkping32 {
            get {
                object obj = ResourceManager.GetObject("Checkping32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Clear_32 {
            get {
                object obj = ResourceManager.GetObject("Clear_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Clear_All_32 {
            get {
                object obj = ResourceManager.GetObject("Clear_All_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap Clear_all1 {
            get {
                object obj = ResourceManager.GetObject("Clear_all1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap ClientMetricsStartTrial {
            get {
                object obj = ResourceManager.GetObject("ClientMetricsStartTrial", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
