/*
 * Exposes named entries of the UI resource set as static, typed properties. Each is a one-line
 * getter that hands a fixed key and the class's T to ResourceManager, then casts what comes back.
 * Most entries are bitmaps, a handful are icons, one is a raw byte array, and three are strings
 * read through GetString. The properties share no state beyond ResourceManager and T, so any of
 * them can be read on its own and in any order.
 */
namespace paConsole.UI.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// The cast is a reference cast: a missing entry comes back as null and passes through
        /// unchanged, while an entry stored as some other type throws InvalidCastException.
        /// </summary>
        public static System.Drawing.Bitmap TreeIcon_Azure_Sub
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("TreeIcon_Azure_Sub", T); }
        }

        /// <summary>
        /// The key string is written separately from the property name. Renaming the property
        /// leaves the lookup untouched, but changing the key needs a resource entry with the new
        /// name.
        /// </summary>
        public static System.Drawing.Bitmap Triggers_Settings_32x32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Triggers_Settings_32x32", T); }
        }

        public static System.Drawing.Bitmap Turn_off_B_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Turn_off_B_16", T); }
        }

        /// <summary>
        /// Nothing is cached here, so reading this property twice performs two separate lookups
        /// through ResourceManager.
        /// </summary>
        public static System.Drawing.Bitmap UnauthorizedAction
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UnauthorizedAction", T); }
        }

        /// <summary>
        /// Keys are matched as written, including a lower-case first letter, so this lookup asks
        /// for "uncheck" and not a capitalized form.
        /// </summary>
        public static System.Drawing.Bitmap uncheck
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("uncheck", T); }
        }

        public static System.Drawing.Bitmap Unfreez_Columns
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Unfreez_Columns", T); }
        }

        /// <summary>
        /// This key and UninstallAgent_16 differ in where the underscore falls. Each property names
        /// its own key, so they are separate entries and neither is derived from the other.
        /// </summary>
        public static System.Drawing.Bitmap Uninstall_Agent24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Uninstall_Agent24", T); }
        }

        public static System.Drawing.Bitmap UninstallAgent_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UninstallAgent_16", T); }
        }

        /// <summary>
        /// Returns the entry as a raw byte array rather than an image. The cast succeeds only if
        /// the stored object is itself a byte[], and a missing entry yields null.
        /// </summary>
        public static byte[] UninstallMonitor
        {
            get { return (byte[])ResourceManager.GetObject("UninstallMonitor", T); }
        }

        public static System.Drawing.Bitmap unknown
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("unknown", T); }
        }

        /// <summary>
        /// This key starts lower case while the neighbouring Update_ keys do not, and each string
        /// has to match its entry's exact case.
        /// </summary>
        public static System.Drawing.Bitmap update_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("update_16x16", T); }
        }

        public static System.Drawing.Bitmap Update_Selected_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Update_Selected_32", T); }
        }

        public static System.Drawing.Bitmap Update_Version_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Update_Version_32", T); }
        }

        public static System.Drawing.Bitmap Upgrade_Agent16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Upgrade_Agent16", T); }
        }

        public static System.Drawing.Bitmap Upgrade_Agent24
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Upgrade_Agent24", T); }
        }

        /// <summary>
        /// This and the five Upper properties after it share one pattern and differ only in the key
        /// they pass.
        /// </summary>
        public static System.Drawing.Bitmap UpperBasic
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperBasic", T); }
        }

        public static System.Drawing.Bitmap UpperCorporate
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperCorporate", T); }
        }

        public static System.Drawing.Bitmap UpperEnterprise
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperEnterprise", T); }
        }

        public static System.Drawing.Bitmap UpperGold
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperGold", T); }
        }

        public static System.Drawing.Bitmap UpperPro100
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperPro100", T); }
        }

        public static System.Drawing.Bitmap UpperSMB
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UpperSMB", T); }
        }

        /// <summary>
        /// "user" and "User_32" are distinct keys, and nothing here maps one to the other by size
        /// or case.
        /// </summary>
        public static System.Drawing.Bitmap user
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user", T); }
        }

        public static System.Drawing.Bitmap User_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("User_32", T); }
        }

        public static System.Drawing.Bitmap user_approval
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_approval", T); }
        }

        public static System.Drawing.Bitmap user_footer
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_footer", T); }
        }

        public static System.Drawing.Bitmap user_green
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_green", T); }
        }

        /// <summary>
        /// The key keeps the spelling loged exactly as the entry is named. Changing only this
        /// string, without renaming the entry, makes the lookup find nothing and return null.
        /// </summary>
        public static System.Drawing.Bitmap user_loged_off_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_off_16x16", T); }
        }

        /// <summary>
        /// The _dis suffix is part of the stored key; it is not appended at runtime to the key of
        /// the property above.
        /// </summary>
        public static System.Drawing.Bitmap user_loged_off_16x16_dis
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_off_16x16_dis", T); }
        }

        public static System.Drawing.Bitmap user_loged_off_32x32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_off_32x32", T); }
        }

        public static System.Drawing.Bitmap user_loged_on_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_on_16x16", T); }
        }

        public static System.Drawing.Bitmap user_loged_on_16x16_dis
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_on_16x16_dis", T); }
        }

        public static System.Drawing.Bitmap user_loged_on_32x32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_loged_on_32x32", T); }
        }

        public static System.Drawing.Bitmap user_notification
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_notification", T); }
        }

        public static System.Drawing.Bitmap user_red
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("user_red", T); }
        }

        public static System.Drawing.Bitmap User_with_mark
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("User_with_mark", T); }
        }

        /// <summary>
        /// "users_16" and "Users_32" differ in case as well as size, so each key must be kept
        /// exactly as written.
        /// </summary>
        public static System.Drawing.Bitmap users_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("users_16", T); }
        }

        public static System.Drawing.Bitmap Users_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Users_32", T); }
        }

        /// <summary>
        /// The blue and red value images come as four separate keys in sizes 16 and 32, and nothing
        /// in this class chooses between them.
        /// </summary>
        public static System.Drawing.Bitmap value_blue_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("value_blue_16", T); }
        }

        public static System.Drawing.Bitmap value_blue_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("value_blue_32", T); }
        }

        public static System.Drawing.Bitmap value_red_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("value_red_16", T); }
        }

        public static System.Drawing.Bitmap value_red_32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("value_red_32", T); }
        }

        /// <summary>
        /// Declared as System.Drawing.Icon rather than Bitmap, so the stored entry must be an Icon
        /// for the cast to succeed.
        /// </summary>
        public static System.Drawing.Icon Verbose
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Verbose", T); }
        }

        public static System.Drawing.Bitmap Vi
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Vi", T); }
        }

        public static System.Drawing.Bitmap View_folder_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("View_folder_16", T); }
        }

        public static System.Drawing.Bitmap VirtualExpert
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VirtualExpert", T); }
        }

        /// <summary>
        /// The double underscore belongs to both the property name and the key, whereas
        /// VM_disconnected and VM_warning use a single one.
        /// </summary>
        public static System.Drawing.Bitmap VM__connected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VM__connected", T); }
        }

        public static System.Drawing.Bitmap VM__error
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VM__error", T); }
        }

        public static System.Drawing.Bitmap VM_disconnected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VM_disconnected", T); }
        }

        public static System.Drawing.Bitmap VM_warning
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VM_warning", T); }
        }

        /// <summary>
        /// VMware and VMware1 look up two separate entries.
        /// </summary>
        public static System.Drawing.Bitmap VMware
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VMware", T); }
        }

        public static System.Drawing.Bitmap VMware1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("VMware1", T); }
        }

        public static System.Drawing.Bitmap vSAN_Folder
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("vSAN_Folder", T); }
        }

        /// <summary>
        /// "waiting_01" and "Waiting_16" differ in their first letter's case, and each must match
        /// its own entry.
        /// </summary>
        public static System.Drawing.Bitmap waiting_01
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("waiting_01", T); }
        }

        public static System.Drawing.Bitmap Waiting_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Waiting_16", T); }
        }

        public static System.Drawing.Bitmap WaitingPage_bg
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("WaitingPage_bg", T); }
        }

        public static System.Drawing.Bitmap Wake_on_lan_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Wake_on_lan_16", T); }
        }

        public static System.Drawing.Bitmap Wake_on_lan_C_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Wake_on_lan_C_16", T); }
        }

        /// <summary>
        /// Warning and Warning_Icon both return Icon, while Warning_16 and Warning_64_b return
        /// Bitmap. The declared type of each property has to match what its entry stores.
        /// </summary>
        public static System.Drawing.Icon Warning
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Warning", T); }
        }

        public static System.Drawing.Bitmap Warning_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Warning_16", T); }
        }

        public static System.Drawing.Bitmap Warning_64_b
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Warning_64_b", T); }
        }

        public static System.Drawing.Icon Warning_Icon
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Warning_Icon", T); }
        }

        public static System.Drawing.Bitmap Webhook
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Webhook", T); }
        }

        /// <summary>
        /// Strings are read through GetString, which needs no cast but throws
        /// InvalidOperationException if the entry holds something other than a string.
        /// </summary>
        public static string WebHookTemplateBodyPlaceholder
        {
            get { return ResourceManager.GetString("WebHookTemplateBodyPlaceholder", T); }
        }

        public static string WebHookTemplateHeaderPlaceholder
        {
            get { return ResourceManager.GetString("WebHookTemplateHeaderPlaceholder", T); }
        }

        /// <summary>
        /// Returned as plain text, with no parsing or checking of its contents in this getter.
        /// </summary>
        public static string WebHookTemplateHeaderSchemaString
        {
            get { return ResourceManager.GetString("WebHookTemplateHeaderSchemaString", T); }
        }

        public static System.Drawing.Bitmap Welcome_to_ZalriVio
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Welcome_to_ZalriVio", T); }
        }

        public static System.Drawing.Bitmap WelcomeScreen
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("WelcomeScreen", T); }
        }

        public static System.Drawing.Bitmap WelcomeScreensBKG_new
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("WelcomeScreensBKG_new", T); }
        }

        public static System.Drawing.Bitmap Window_View_Details
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Window_View_Details", T); }
        }

        public static System.Drawing.Bitmap windows_event_16x16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("windows_event_16x16", T); }
        }

        /// <summary>
        /// The suffix here is _did, not the _dis used by the user_loged keys, and each getter must
        /// use its entry's exact suffix.
        /// </summary>
        public static System.Drawing.Bitmap windows_event_16x16_did
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("windows_event_16x16_did", T); }
        }

        public static System.Drawing.Bitmap windows_event_32x32
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("windows_event_32x32", T); }
        }

        /// <summary>
        /// An Icon entry whose key includes the number exactly as written; nothing here reads
        /// meaning from that number.
        /// </summary>
        public static System.Drawing.Icon WININET_32546
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("WININET_32546", T); }
        }

        public static System.Drawing.Bitmap Winnet_16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Winnet_16", T); }
        }

        /// <summary>
        /// "Work_offline_not_pressed" and "Work_Offline_pressed" differ in the case of "Offline",
        /// so each must be kept as written.
        /// </summary>
        public static System.Drawing.Bitmap Work_offline_not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Work_offline_not_pressed", T); }
        }

        public static System.Drawing.Bitmap Work_Offline_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Work_Offline_pressed", T); }
        }

        public static System.Drawing.Bitmap working_01
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("working_01", T); }
        }

        /// <summary>
        /// The XD_ keys and XDAction, which has no underscore, are five separate lookups.
        /// </summary>
        public static System.Drawing.Bitmap XD_Add
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XD_Add", T); }
        }

        public static System.Drawing.Bitmap XD_Settings
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XD_Settings", T); }
        }

        public static System.Drawing.Bitmap XD_Site
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XD_Site", T); }
        }

        public static System.Drawing.Bitmap XD_Sites_Folder
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XD_Sites_Folder", T); }
        }

        public static System.Drawing.Bitmap XDAction
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XDAction", T); }
        }

        /// <summary>
        /// This key is lower case, while XenCenter is capitalized; both are matched as written.
        /// </summary>
        public static System.Drawing.Bitmap xen_error
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xen_error", T); }
        }

        public static System.Drawing.Bitmap xen_warning
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xen_warning", T); }
        }

        public static System.Drawing.Bitmap XenCenter
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("XenCenter", T); }
        }

        public static System.Drawing.Bitmap xn_connected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xn_connected", T); }
        }

        public static System.Drawing.Bitmap xn_disconnected
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xn_disconnected", T); }
        }

        /// <summary>
        /// The key has three underscores and a lower-case "yes", while the next key uses a capital
        /// "Yes". Both must stay as written to find their entries.
        /// </summary>
        public static System.Drawing.Bitmap yes___not_pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("yes___not_pressed", T); }
        }

        public static System.Drawing.Bitmap Yes___pressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Yes___pressed", T); }
        }
    }
}
