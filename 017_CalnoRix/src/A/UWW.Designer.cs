using System;

namespace A
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;


    [DebuggerNonUserCodeAttribute()]
    class UWW
    {

        private static global::System.Resources.ResourceManager _resourceMan;

        private static global::System.Globalization.CultureInfo _resourceCulture;

        internal UWW()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((_resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("A.UWW", typeof(UWW).Assembly);
                    _resourceMan = temp;
                }
                return _resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return _resourceCulture;
            }
            set
            {
                _resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap AdvancedTriggersFromToArrow
        {
            get
            {
                object obj = ResourceManager.GetObject("AdvancedTriggersFromToArrow", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string AuditingDisplaySchema
        {
            get
            {
                return ResourceManager.GetString("AuditingDisplaySchema", _resourceCulture);
            }
        }

        internal static string AuditingRequestResponseSchema
        {
            get
            {
                return ResourceManager.GetString("AuditingRequestResponseSchema", _resourceCulture);
            }
        }

        internal static System.Byte[] AWSSDK_CloudWatch
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.CloudWatch", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] AWSSDK_CloudWatch35
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.CloudWatch35", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] AWSSDK_EC2
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.EC2", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] AWSSDK_EC235
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.EC235", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] AWSSDK_SecurityToken
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.SecurityToken", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] AWSSDK_SecurityToken35
        {
            get
            {
                object obj = ResourceManager.GetObject("AWSSDK.SecurityToken35", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ClientMetrics_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ClientMetrics_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon comctl32_1_20481
        {
            get
            {
                object obj = ResourceManager.GetObject("comctl32_1_20481", _resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Community
        {
            get
            {
                object obj = ResourceManager.GetObject("Community", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Computer16
        {
            get
            {
                object obj = ResourceManager.GetObject("Computer16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap connected
        {
            get
            {
                object obj = ResourceManager.GetObject("connected", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Byte[] CookComputing_XmlRpcV2
        {
            get
            {
                object obj = ResourceManager.GetObject("CookComputing.XmlRpcV2", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] CookComputing_XmlRpcV245
        {
            get
            {
                object obj = ResourceManager.GetObject("CookComputing.XmlRpcV245", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CPU_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("CPU_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_gray", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_gray_light
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_gray_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_light
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_red
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_red", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_red_light
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_red_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_yellow
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_yellow", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap cross_10_10_yellow_light
        {
            get
            {
                object obj = ResourceManager.GetObject("cross_10_10_yellow_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DarkTheme
        {
            get
            {
                object obj = ResourceManager.GetObject("DarkTheme", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disabled
        {
            get
            {
                object obj = ResourceManager.GetObject("Disabled", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Disk_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Disk_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Error
        {
            get
            {
                object obj = ResourceManager.GetObject("Error", _resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap events_warnings_16
        {
            get
            {
                object obj = ResourceManager.GetObject("events-warnings-16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Failure_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Failure_16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap filter
        {
            get
            {
                object obj = ResourceManager.GetObject("filter", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string IncidentMessageus
        {
            get
            {
                return ResourceManager.GetString("IncidentMessageus", _resourceCulture);
            }
        }

        internal static string IOPScema
        {
            get
            {
                return ResourceManager.GetString("IOPScema", _resourceCulture);
            }
        }

        internal static string iopscemastreaming
        {
            get
            {
                return ResourceManager.GetString("iopscemastreaming", _resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap LightTheme
        {
            get
            {
                object obj = ResourceManager.GetObject("LightTheme", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Local
        {
            get
            {
                object obj = ResourceManager.GetObject("Local", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Network_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("Network_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Byte[] paClientParams_enc
        {
            get
            {
                object obj = ResourceManager.GetObject("paClientParams.enc", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string Passphrase
        {
            get
            {
                return ResourceManager.GetString("Passphrase", _resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Pending
        {
            get
            {
                object obj = ResourceManager.GetObject("Pending", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RAM_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("RAM_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string rc_rdp_file
        {
            get
            {
                return ResourceManager.GetString("rc_rdp_file", _resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceScore_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("ResourceScore_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap search_filter
        {
            get
            {
                object obj = ResourceManager.GetObject("search_filter", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Skip_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Skip_16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Success_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Success_16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Byte[] Switcher
        {
            get
            {
                object obj = ResourceManager.GetObject("Switcher", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] TemplateICAFile
        {
            get
            {
                object obj = ResourceManager.GetObject("TemplateICAFile", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap user
        {
            get
            {
                object obj = ResourceManager.GetObject("user", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap user_green
        {
            get
            {
                object obj = ResourceManager.GetObject("user-green", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap user_red
        {
            get
            {
                object obj = ResourceManager.GetObject("user-red", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap users_16
        {
            get
            {
                object obj = ResourceManager.GetObject("users-16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Green_s
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Green_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Green_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Green_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Red_s
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Red_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Red_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Red_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Yellow_s
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Yellow_s", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UX_Yellow_s_light
        {
            get
            {
                object obj = ResourceManager.GetObject("UX_Yellow_s_light", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon V
        {
            get
            {
                object obj = ResourceManager.GetObject("V", _resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Byte[] ViewApi
        {
            get
            {
                object obj = ResourceManager.GetObject("ViewApi", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] Vim25Service
        {
            get
            {
                object obj = ResourceManager.GetObject("Vim25Service", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] Vim25Service_XmlSerializers
        {
            get
            {
                object obj = ResourceManager.GetObject("Vim25Service.XmlSerializers", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] Vim25Service_XmlSerializers45
        {
            get
            {
                object obj = ResourceManager.GetObject("Vim25Service.XmlSerializers45", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] Vim25Service45
        {
            get
            {
                object obj = ResourceManager.GetObject("Vim25Service45", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap VirtualExpertFocus
        {
            get
            {
                object obj = ResourceManager.GetObject("VirtualExpertFocus", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap VirtualExpertPopup
        {
            get
            {
                object obj = ResourceManager.GetObject("VirtualExpertPopup", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Waiting_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Waiting_16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon WININET_32546
        {
            get
            {
                object obj = ResourceManager.GetObject("WININET_32546", _resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Winnet_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Winnet-16", _resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon X
        {
            get
            {
                object obj = ResourceManager.GetObject("X", _resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Byte[] XenServer
        {
            get
            {
                object obj = ResourceManager.GetObject("XenServer", _resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Byte[] XenServer45
        {
            get
            {
                object obj = ResourceManager.GetObject("XenServer45", _resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
