using System;
using System.Globalization;
using System.Management;

namespace CalnoRix.WMI
{
    /// <summary>
    /// Queries of a machine's WMI classes (root\cimv2) and the texts of their coded values.
    /// </summary>
    public static class wmiHelperFunctions
    {
        /// <summary>
        /// Reports an error that spoiled one item while the rest go on.
        /// </summary>
        public delegate void dlgNonCriticalErrorOccured(Exception ex);

        private static readonly object s_ConnectLock = new object();

        /// <summary>
        /// Connects the scope, one connection at a time.
        /// </summary>
        public static void SynchronizedConnect(ManagementScope scope)
        {
            lock (s_ConnectLock)
                scope.Connect();
        }

        public static ManagementObjectCollection GetManagementObjectCollection(string className)
        {
            return GetManagementObjectCollection(".", className);
        }

        public static ManagementObjectCollection GetManagementObjectCollection(string machine, string className)
        {
            return Query(machine, "SELECT * FROM " + className, new EnumerationOptions());
        }

        /// <summary>
        /// Every object of the class; a rewindable collection can be walked more than once.
        /// </summary>
        public static ManagementObjectCollection GetManagementObjectCollection(string machine, string className, bool rewindable)
        {
            return Query(machine, "SELECT * FROM " + className, new EnumerationOptions { Rewindable = rewindable });
        }

        /// <summary>
        /// The objects of the class that match the WQL condition.
        /// </summary>
        public static ManagementObjectCollection GetManagementObjectCollection(string machine, string className, string condition)
        {
            return Query(machine, "SELECT * FROM " + className + " WHERE " + condition, new EnumerationOptions());
        }

        private static ManagementObjectCollection Query(string machine, string wql, EnumerationOptions options)
        {
            ManagementScope scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", machine));
            SynchronizedConnect(scope);
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new ObjectQuery(wql), options))
                return searcher.Get();
        }

        /// <summary>
        /// A WMI date and time (yyyymmddHHMMSS.mmmmmmsUUU) as a local DateTime.
        /// </summary>
        public static DateTime ConvertWmiTime(string wmiTime)
        {
            return ManagementDateTimeConverter.ToDateTime(wmiTime);
        }

        /// <summary>
        /// The name of the language and region of a locale id.
        /// </summary>
        public static string ResolveLCID(uint lcid)
        {
            return new CultureInfo((int)lcid).DisplayName;
        }

        /// <summary>
        /// The text of Win32_NetworkAdapter.NetConnectionStatus.
        /// </summary>
        public static string ResolveNetConnectionStatus(ushort status)
        {
            switch (status)
            {
                case 0: return "Disconnected";
                case 1: return "Connecting";
                case 2: return "Connected";
                case 3: return "Disconnecting";
                case 4: return "Hardware not present";
                case 5: return "Hardware disabled";
                case 6: return "Hardware malfunction";
                case 7: return "Media disconnected";
                case 8: return "Authenticating";
                case 9: return "Authentication succeeded";
                case 10: return "Authentication failed";
                case 11: return "Invalid address";
                case 12: return "Credentials required";
                default: return "Other";
            }
        }

        /// <summary>
        /// The text of Win32_NetworkAdapterConfiguration.TcpipNetbiosOptions.
        /// </summary>
        public static string ResolveTcpipNetbiosOptions(uint options)
        {
            switch (options)
            {
                case 0: return "Enable NetBIOS via DHCP";
                case 1: return "Enable NetBIOS";
                case 2: return "Disable NetBIOS";
                default: return "N/A";
            }
        }
    }
}
