using System;
using System.IO;
using System.Reflection;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.Win32;
using CalnoRix.ZalriVio.CommonTypes;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The product's shared helpers: the checks of this machine and account that the console's
    /// start makes, the product's version and folder, the monitor service's settings in the
    /// registry and small conversions.
    /// </summary>
    public static class Utils
    {
        private const string NdpV4FullKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string FipsPolicyKey = @"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy";

        /// <summary>
        /// The lowest "Release" value that the framework's setup writes for each version.
        /// </summary>
        private const int Release4_8 = 528040;

        /// <summary>
        /// The name of the Windows session this process runs in (such as "console", "rdp-tcp#3"
        /// or "ica-tcp#1"), in lower case; empty when the system names none.
        /// </summary>
        public static string GetSessionName()
        {
            return (Environment.GetEnvironmentVariable("SESSIONNAME") ?? string.Empty).ToLowerInvariant();
        }

        /// <summary>
        /// True unless Windows' FIPS policy ("Enabled" under the LSA FipsAlgorithmPolicy key) is on.
        /// </summary>
        public static bool ValidateFIBS()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FipsPolicyKey))
            {
                object enabled = key == null ? null : key.GetValue("Enabled");
                return enabled == null || Convert.ToInt32(enabled) == 0;
            }
        }

        /// <summary>
        /// True when the framework setup's "Release" value in the registry is at least the one of
        /// the version asked for.
        /// </summary>
        public static bool IsFrameWorkInstalledLocaly(eFrameworkVersionFlags version)
        {
            int required;
            switch (version)
            {
                case eFrameworkVersionFlags.v4_8:
                    required = Release4_8;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("version", version, "Unknown framework version");
            }

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(NdpV4FullKey))
            {
                object release = key == null ? null : key.GetValue("Release");
                return release != null && Convert.ToInt32(release) >= required;
            }
        }

        private const int PT_TEMPORARY = 0x00000001;
        private const int PT_MANDATORY = 0x00000004;

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool GetProfileType(out int dwFlags);

        /// <summary>
        /// True when Windows loaded the user's profile as a temporary or mandatory one. Where
        /// Windows profiles don't exist (no userenv.dll) there is no such profile.
        /// </summary>
        public static bool IsTemporaryOrMandatoryProfile()
        {
            int flags;
            try
            {
                if (!GetProfileType(out flags))
                    return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            return (flags & (PT_TEMPORARY | PT_MANDATORY)) != 0;
        }

        /// <summary>
        /// True when the signed-in account belongs to this machine rather than to a domain.
        /// </summary>
        public static bool IsLocalUser()
        {
            return string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Loads an assembly that default probing did not find from the program's own folder, by
        /// its simple name, whatever version was asked for.
        /// </summary>
        public static void AttachAssemblyResolve()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveFromProgramFolder;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromProgramFolder;
        }

        private static Assembly ResolveFromProgramFolder(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string extension in new[] { ".dll", ".exe" })
            {
                string path = Path.Combine(folder, name + extension);
                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }
            return null;
        }

        #region Product

        public const string PRODUCTNAME = "ZalriVio";

        /// <summary>
        /// The console's settings under HKEY_CURRENT_USER.
        /// </summary>
        public const string REG_CONSOLE_PATH = @"Software\CalnoRix\ZalriVio\Console";

        /// <summary>
        /// The user's preferences under HKEY_CURRENT_USER.
        /// </summary>
        public const string REG_PREFERENCES_PATH = @"Software\CalnoRix\ZalriVio\Preferences";

        /// <summary>
        /// Messages to the user that are not to be shown again, under HKEY_CURRENT_USER.
        /// </summary>
        public const string NOTIFICATION_TO_USER = @"Software\CalnoRix\ZalriVio\NotificationToUser";

        /// <summary>
        /// The version of this build of the product.
        /// </summary>
        public static Version Version
        {
            get { return typeof(Utils).Assembly.GetName().Version; }
        }

        /// <summary>
        /// The monitor runs this same build, so its version is the product's.
        /// </summary>
        public static Version MonitorVersion
        {
            get { return Version; }
        }

        /// <summary>
        /// A new net.tcp binding with the default transport security, under which the client
        /// authenticates with its Windows account; callers set its timeouts and security as they need.
        /// </summary>
        public static System.ServiceModel.NetTcpBinding AuthenticatebleBinding
        {
            get { return new System.ServiceModel.NetTcpBinding(); }
        }

        private static string s_PersistentFolder;

        /// <summary>
        /// Where the product keeps its files for this account: %appdata%\ZalriVio unless
        /// SetPersistentFolder chose another folder.
        /// </summary>
        public static string PersistentFolder
        {
            get { return s_PersistentFolder ?? Environment.ExpandEnvironmentVariables(@"%appdata%\ZalriVio"); }
        }

        public static void SetPersistentFolder(string folder)
        {
            s_PersistentFolder = folder;
        }

        /// <summary>
        /// Compares dotted versions number by number; a missing part counts as 0.
        /// </summary>
        public static int CompareVersions(string version1, string version2)
        {
            string[] parts1 = (version1 ?? string.Empty).Split('.');
            string[] parts2 = (version2 ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
            {
                int n1, n2;
                int.TryParse(i < parts1.Length ? parts1[i] : "0", out n1);
                int.TryParse(i < parts2.Length ? parts2[i] : "0", out n2);
                if (n1 != n2)
                    return n1.CompareTo(n2);
            }
            return 0;
        }

        /// <summary>
        /// True when every public readable property of the two objects has equal values (two nulls
        /// are equal).
        /// </summary>
        public static bool AreObjectsEqual<T>(T first, T second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null)
                return false;
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                if (!Equals(property.GetValue(first, null), property.GetValue(second, null)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Turns bare LF line breaks into CR LF (as a multiline text box shows them); CR LF pairs
        /// are left alone.
        /// </summary>
        public static string LF2CRLF(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;
            return Regex.Replace(value, "(?<!\r)\n", "\r\n");
        }

        #endregion

        #region Monitor service settings

        /// <summary>
        /// The monitor service's settings, in the registry of the account it runs as (Network
        /// Service) under HKEY_USERS.
        /// </summary>
        public static readonly string CONST_MonitorSvcInfo = @"S-1-5-20\SOFTWARE\CalnoRix\ZalriVio\MonitorSvc";

        /// <summary>
        /// Where the monitor's installation settings are kept, under HKEY_USERS.
        /// </summary>
        public static readonly string MonitorServiceRegistryInstallationPath = CONST_MonitorSvcInfo + @"\Install";

        public static readonly string CONST_OrgId = "OrgId";
        public static readonly string CONST_IsOnline = "IsOnline";
        public static readonly string CONST_Port = "Port";
        public static readonly string CONST_InstallMark = "InstallMark";
        public static readonly string CONST_OfflinePassword = "OfflinePassword";
        public static readonly string CONST_PrimaryDomain = "PrimaryDomain";
        public static readonly string CONST_AlternateDNSSuffix = "AlternateDNSSuffix";
        public static readonly string CONST_IsTenantDomainMode = "IsTenantDomainMode";
        public static readonly string CONST_TenantDomain = "TenantDomain";
        public static readonly string CONST_IOPFolderCredsPolicy = "IOPFolderCredsPolicy";
        public static readonly string CONST_IsMspMode = "IsMspMode";
        public static readonly string CONST_IisAuthAccount = "IisAuthAccount";
        public static readonly string CONST_MAK = "MAK";
        public static readonly string CONST_SiteId = "SiteId";
        public static readonly string CONST_ServerFQDN = "ServerFQDN";
        public static readonly string CONST_InstallingAccountId = "InstallingAccountId";
        public static readonly string CONST_Template = "Template";
        public static readonly string CONST_SiteName = "SiteName";
        public static readonly string CONST_Capacity = "Capacity";
        public static readonly string CONST_OrgAdmin = "OrgAdmin";
        public static readonly string CONST_PublicDNSName = "PublicDNSName";
        public static readonly string CONST_InternalDNSName = "InternalDNSName";
        public static readonly string CONST_ProviderName = "ProviderName";
        public static readonly string CONST_UserInfraGuid = "UserInfraGuid";
        public static readonly string CONST_UserName = "UserName";
        public static readonly string CONST_Credentials = "Credentials";
        public static readonly string CONST_InstalledByPS = "InstalledByPS";

        /// <summary>
        /// The monitor setting's text, or defaultValue when it is not set.
        /// </summary>
        public static string GetRegistryValue(string name, string defaultValue = null)
        {
            object value = ReadMonitorValue(name);
            return value == null ? defaultValue : Convert.ToString(value);
        }

        public static T GetRegistryValue<T>(string name, T defaultValue)
        {
            object value = ReadMonitorValue(name);
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }

        public static int GetRegistryInt(string name, int defaultValue)
        {
            object value = ReadMonitorValue(name);
            return value == null ? defaultValue : Convert.ToInt32(value);
        }

        /// <summary>
        /// A flag is set when its number is not 0.
        /// </summary>
        public static bool GetRegistryFlag(string name, bool defaultValue = false)
        {
            object value = ReadMonitorValue(name);
            return value == null ? defaultValue : Convert.ToInt32(value) != 0;
        }

        /// <summary>
        /// True when the monitor setting exists, whatever its value.
        /// </summary>
        public static bool HasRegistryFlag(string name)
        {
            return ReadMonitorValue(name) != null;
        }

        /// <summary>
        /// Stores the value's text (null as empty text).
        /// </summary>
        public static void SetRegistryValue(string name, object value)
        {
            WriteRegistry(CONST_MonitorSvcInfo, (name, Convert.ToString(value) ?? string.Empty, RegistryValueKind.String));
        }

        public static void SetRegistryInt(string name, int value)
        {
            WriteRegistry(CONST_MonitorSvcInfo, (name, value, RegistryValueKind.DWord));
        }

        public static void SetRegistryFlag(string name, bool value)
        {
            SetRegistryInt(name, value ? 1 : 0);
        }

        /// <summary>
        /// Writes the values under the key of HKEY_USERS, creating the key when needed.
        /// </summary>
        public static void WriteRegistry(string subKey, params (string name, object value, RegistryValueKind kind)[] values)
        {
            using (RegistryKey key = Registry.Users.CreateSubKey(subKey))
            {
                foreach (var value in values)
                    key.SetValue(value.name, value.value ?? string.Empty, value.kind);
            }
        }

        /// <summary>
        /// Reads the named values under the key of HKEY_USERS, in the order asked, each with its
        /// default when it (or the key) is missing.
        /// </summary>
        public static (string name, object value)[] ReadRegistry(string subKey, (string name, object defaultValue)[] names)
        {
            var result = new (string, object)[names.Length];
            using (RegistryKey key = Registry.Users.OpenSubKey(subKey))
            {
                for (int i = 0; i < names.Length; i++)
                    result[i] = (names[i].name, key == null ? names[i].defaultValue : key.GetValue(names[i].name, names[i].defaultValue));
            }
            return result;
        }

        /// <summary>
        /// A flag of HKEY_LOCAL_MACHINE's preferences: set when its number is not 0.
        /// </summary>
        public static bool ReadOptionsFlagHKLM(string name, bool defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_PREFERENCES_PATH))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? defaultValue : Convert.ToInt32(value) != 0;
            }
        }

        private static object ReadMonitorValue(string name)
        {
            using (RegistryKey key = Registry.Users.OpenSubKey(CONST_MonitorSvcInfo))
                return key == null ? null : key.GetValue(name);
        }

        #endregion

        #region Conversions

        /// <summary>
        /// The XML text that XmlSerializer writes for the object.
        /// </summary>
        public static string XmlSerialize(object value)
        {
            var serializer = new XmlSerializer(value.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static object XmlDeserialize(string xml, Type type)
        {
            var serializer = new XmlSerializer(type);
            using (var reader = new StringReader(xml))
                return serializer.Deserialize(reader);
        }

        /// <summary>
        /// Two hexadecimal digits per byte; an odd length throws.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            return CalnoRix.Security.AESStringEncryptor.HexStringToBytes(hex);
        }

        /// <summary>
        /// True when the name is a syntactically valid DNS host name: labels of letters, digits
        /// and inner hyphens, up to 63 characters each, joined by dots.
        /// </summary>
        public static bool ValidateDNSRegx(string name)
        {
            return !string.IsNullOrEmpty(name) && name.Length <= 255
                && Regex.IsMatch(name, @"^(?!-)[A-Za-z0-9-]{1,63}(?<!-)(\.(?!-)[A-Za-z0-9-]{1,63}(?<!-))*\.?$");
        }

        /// <summary>
        /// This machine's fully qualified name: its name with the alternate DNS suffix when one is
        /// given, else the name DNS knows it by.
        /// </summary>
        public static string GetLocalhostFQDN(string alternateDNSSuffix)
        {
            if (!string.IsNullOrEmpty(alternateDNSSuffix))
                return Environment.MachineName + "." + alternateDNSSuffix.TrimStart('.');
            try
            {
                return Dns.GetHostEntry(Environment.MachineName).HostName;
            }
            catch (SocketException)
            {
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// The DNS domain this machine belongs to; empty for a machine in no domain.
        /// </summary>
        public static string GetLocalUserDomain()
        {
            return IPGlobalProperties.GetIPGlobalProperties().DomainName;
        }

        #endregion
    }
}
