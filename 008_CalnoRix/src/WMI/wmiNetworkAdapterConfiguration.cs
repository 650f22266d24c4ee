using System;
using System.Management;

namespace CalnoRix.WMI
{
    /// <summary>
    /// Wraps the WMI configuration query result. Each property reads only the first object in the
    /// collection and ignores any others.
    /// </summary>
    public class wmiNetworkAdapterConfiguration
    {
        /// <summary>
        /// The collection is enumerated again on every property read.
        /// </summary>
        private ManagementObjectCollection Config;

        public wmiNetworkAdapterConfiguration(ManagementObjectCollection wmiMOC)
        {
            Config = wmiMOC;
        }

        /// <summary>
        /// Null when the collection is empty, the value is missing, or the read or cast fails;
        /// callers cannot tell these cases apart.
        /// </summary>
        public string[] IPAddresses
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string[])mo["IPAddress"];
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        public string[] IPSubnets
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string[])mo["IPSubnet"];
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        public string[] DefaultIPGateway
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string[])mo["DefaultIPGateway"];
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        public string[] DNSServers
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string[])mo["DNSServerSearchOrder"];
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the IP address is obtained using DHCP.
        /// True indicates that the IP address is obtained using DHCP. 
        /// False indicates that the IP address is not obtained using DHCP.
        /// </summary>
        public string DHCPEnabled
        {
            // A missing value causes ToString to throw on null, so this returns "N/A"; an empty
            // collection returns null instead.
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["DHCPEnabled"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// A failed cast returns "N/A", while a value that is missing gives null because casting
        /// null succeeds.
        /// </summary>
        public string DHCPServer
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string)mo["DHCPServer"];
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string DNSDomain
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return (string)mo["DNSDomain"];
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// This property returns a dynamic array containing an ordered list of domain names to append to the local domain when
        /// attempting to resolve unqualified DNS names. Values specified in this property are used by DNS clients to resolve
        /// unqualified names by generating fully qualified names. The generated names are tested in the order in which they are
        /// listed until the name is resolved.
        /// If the DNSDomainSuffixSearchOrder array is NULL, the DNS client will use the contents of the DNSDomain property as
        /// the default suffix for unqualified name resolution.
        /// This property is ignored if the SearchList element of the DNSServerSearchOrder is anything other than logically NULL
        /// (cannot be NULL as NULL would revert to the default value), a NULL value or an empty string.
        /// </summary>
        public string[] DNSDomainSuffixSearchOrder
        {
            // The null check skips null entries, so unlike the other arrays a null object moves on
            // to the next entry.
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        if (mo != null) return (string[])mo["DNSDomainSuffixSearchOrder"];
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Flag indicating whether WINS is to use DNS for resolution if other methods fail.
        /// True indicates that WINS is enabled to use DNS (DNS is to be used only if the initial attempt to use WINS fails). 
        /// False indicates that WINS is not to use DNS lookup for WINS resolution, and that if WINS resolution fails, then NBTSTAT -A 
        /// will not be used.
        /// </summary>
        public string DNSEnabledForWINSResolution
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["DNSEnabledForWINSResolution"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// String containing the host name of the local computer. This host name is also known as the DNS host name.
        /// The DNSHostName and DNSDomain properties can be concatenated to create the fully qualified domain name (FQDN) of the 
        /// local computer.
        /// </summary>
        public string DNSHostName
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["DNSHostName"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the suffix is used in DNS registration. The suffix used is determined using the local connection-specific suffix, if specified, 
        /// and the primary suffix, if specified.. 
        /// True indicates that the connection-specific and primary suffixes are used in DNS registration. 
        /// False indicates that the connection-specific and primary suffixes are not used in DNS registration.
        /// </summary>
        public string DNSUseSuffixInDNSRegistration
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["DomainDNSRegistrationEnabled"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the computer will attempt to register its IP address and FQDN dynamically. 
        /// True indicates that the computer attempts to register its IP address and FQDN dynamically. 
        /// False indicates that dynamic registration is not performed.
        /// </summary>
        public string DNSRegisterDNS
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["FullDNSRegistrationEnabled"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the IP protocol is bound and operational (True) or if the IP protocol transmission should 
        /// be ignored by writing and reading from the broadcast address (False). 
        /// </summary>
        public string IPEnabled
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["IPEnabled"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        public string WINSEnableLMHostsLookup
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return mo["WINSEnableLMHostsLookup"].ToString();
                    return null;
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// The NetBIOS over TCP/IP setting on the adapter:
        /// enable netbios over TCP / IP: 0 - use DHCP server setting
        ///                               1 - Enable NetBIOS over TCP/IP
        ///                               2 - Disable NetBIOS over TCP/IP
        /// </summary>
        public string TcpipNetbiosOptions
        {
            // If the value is missing or not a uint, the unbox throws and the catch returns "N/A";
            // an empty collection also gives "N/A" here, not null.
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                        return wmiHelperFunctions.ResolveTcpipNetbiosOptions((uint)mo["TcpipNetbiosOptions"]);
                    return "N/A";
                }
                catch
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// The time in milliseconds between TCP keep-alive retransmissions, if data has been sent
        /// but no acknowledgement has been received for the previous retransmission.
        /// </summary>
        public uint KeepAliveInterval
        {
            // A null value moves on to the next object instead of stopping, and 0 stands in for
            // missing, empty or a type mismatch, so a real 0 cannot be told apart.
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        Object Value = mo["KeepAliveInterval"];
                        if (Value != null)
                            return (uint)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The time in milliseconds that TCP waits without seeing activity over a connection before
        /// starting to send keep-alive messages to verify that the connection is still active.
        /// </summary>
        public uint KeepAliveTime
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        Object Value = mo["KeepAliveTime"];
                        if (Value != null)
                            return (uint)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The MTU (maximum transmission unit) size.
        /// </summary>
        public uint MTU
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        Object Value = mo["MTU"];
                        if (Value != null)
                            return (uint)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The number for the TCP maximum number of retransmissions for an attempt to make a connection.
        /// </summary>
        public uint TcpMaxConnectRetransmissions
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        Object Value = mo["TcpMaxConnectRetransmissions"];
                        if (Value != null)
                            return (uint)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The maximum number of times TCP retransmits an unacknowledged data segment on an established connection.
        /// </summary>
        public uint TcpMaxDataRetransmissions
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        Object Value = mo["TcpMaxDataRetransmissions"];
                        if (Value != null)
                            return (uint)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public ushort TcpWindowSize
        {
            get
            {
                try
                {
                    foreach (ManagementObject mo in Config)
                    {
                        // The value is unboxed as ushort, so a value stored as any other numeric
                        // type fails the cast and gives 0.
                        Object Value = mo["TcpWindowSize"];
                        if (Value != null)
                            return (ushort)Value;
                    }
                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// Snapshot of an adapter's configuration; all values are copied once in GetInfo, and the
    /// fields keep their defaults until then.
    /// </summary>
    public class wmiStaticNetworkAdapterConfiguration
    {
        private wmiNetworkAdapterConfiguration Config;
        #region properties
        public string[] IPAddresses = null;
        public string[] IPSubnets = null;
        public string[] DefaultIPGateway = null;
        public string[] DNSServers = null;
        public string[] DNSDomainSuffixSearchOrder = null;
        public string DHCPEnabled = null;
        public string DHCPServer = null;
        public string DNSDomain = null;
        public string DNSEnabledForWINSResolution = null;
        public string DNSUseSuffixInDNSRegistration = null;
        public string DNSRegisterDNS = null;
        public string IPEnabled = null;
        public string WINSEnableLMHostsLookup = null;
        public string TcpipNetbiosOptions = null;
        public uint KeepAliveInterval = 0;
        public uint KeepAliveTime = 0;
        public uint MTU = 0;
        public uint TcpMaxConnectRetransmissions = 0;
        public uint TcpMaxDataRetransmissions = 0;
        public ushort TcpWindowSize = 0;
        #endregion

        public wmiStaticNetworkAdapterConfiguration()
        {
        }

        public void GetInfo(string DeviceID)
        {
            // The ID is escaped the same way as in the adapter lookup so a quote cannot break the
            // WQL string.
            ManagementObjectCollection mMOC = wmiHelperFunctions.GetManagementObjectCollection(".", "Win32_NetworkAdapterConfiguration", "index = '" + (DeviceID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'");
            Config = new wmiNetworkAdapterConfiguration(mMOC);

            // Each property read re-enumerates the collection, so this method runs about twenty
            // WMI enumerations.
            IPAddresses = Config.IPAddresses;
            IPSubnets = Config.IPSubnets;
            DefaultIPGateway = Config.DefaultIPGateway;
            DNSServers = Config.DNSServers;
            DNSDomainSuffixSearchOrder = Config.DNSDomainSuffixSearchOrder;
            DHCPEnabled = Config.DHCPEnabled;
            DHCPServer = Config.DHCPServer;
            DNSDomain = Config.DNSDomain;
            DNSEnabledForWINSResolution = Config.DNSEnabledForWINSResolution;
            DNSUseSuffixInDNSRegistration = Config.DNSUseSuffixInDNSRegistration;
            DNSRegisterDNS = Config.DNSRegisterDNS;
            IPEnabled = Config.IPEnabled;
            WINSEnableLMHostsLookup = Config.WINSEnableLMHostsLookup;
            TcpipNetbiosOptions = Config.TcpipNetbiosOptions;
            KeepAliveInterval = Config.KeepAliveInterval;
            KeepAliveTime = Config.KeepAliveTime;
            MTU = Config.MTU;
            TcpMaxConnectRetransmissions = Config.TcpMaxConnectRetransmissions;
            TcpMaxDataRetransmissions = Config.TcpMaxDataRetransmissions;
            TcpWindowSize = Config.TcpWindowSize;
        }
    }
}
