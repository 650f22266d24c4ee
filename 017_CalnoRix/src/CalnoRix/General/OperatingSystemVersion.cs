using System;
using Microsoft.Win32;

namespace CalnoRix.General
{
    /// <summary>
    /// The kind of Windows product, as the product options in the registry name it.
    /// </summary>
    public enum OSProductType
    {
        Workstation = 1,
        DomainController = 2,
        Server = 3
    }

    /// <summary>
    /// The operating system this process runs on: its version, its version text and whether it
    /// is a workstation or a server. Versions compare by their number.
    /// </summary>
    public class OperatingSystemVersion
    {
        public static readonly OperatingSystemVersion Vista = new OperatingSystemVersion(new Version(6, 0), "Windows Vista", OSProductType.Workstation);

        public static OperatingSystemVersion Current
        {
            get { return new OperatingSystemVersion(Environment.OSVersion.Version, Environment.OSVersion.VersionString, ReadProductType()); }
        }

        public OperatingSystemVersion(Version version, string osVersionString, OSProductType productType)
        {
            Version = version;
            OSVersionString = osVersionString;
            OSProductType = productType;
        }

        public Version Version { get; private set; }
        public string OSVersionString { get; private set; }
        public OSProductType OSProductType { get; private set; }

        public static bool operator >=(OperatingSystemVersion a, OperatingSystemVersion b)
        {
            return a.Version >= b.Version;
        }

        public static bool operator <=(OperatingSystemVersion a, OperatingSystemVersion b)
        {
            return a.Version <= b.Version;
        }

        private static OSProductType ReadProductType()
        {
            string productType = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType", null) as string;
            if (String.Equals(productType, "LanmanNT", StringComparison.OrdinalIgnoreCase))
                return OSProductType.DomainController;
            if (String.Equals(productType, "ServerNT", StringComparison.OrdinalIgnoreCase))
                return OSProductType.Server;
            return OSProductType.Workstation;
        }
    }
}
