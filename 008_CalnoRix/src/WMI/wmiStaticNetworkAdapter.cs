/*
 * Enumerates network adapters and keeps snapshots of their values. GetAdapters queries
 * Win32_NetworkAdapter, either all adapters or those matching a filter, and wraps each result. It
 * builds each snapshot with the private constructor, whose SafeInit copies the values and loads a
 * configuration snapshot. Entries are keyed by DeviceID. A failure on one adapter is reported to
 * an optional callback and that adapter is skipped, while a failure of the query itself is
 * rethrown. GetInfo fills an instance made with the public constructor by looking up one adapter
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace CalnoRix.WMI
{
    public class wmiStaticNetworkAdapter
    {
        #region Private Variables
        /// <summary>
        /// Stays null until the private constructor or GetInfo sets it, and both oWmiNIC and
        /// ToString depend on it.
        /// </summary>
        private wmiNetworkAdapter oNIC;
        #endregion

        #region Properties
        public wmiNetworkAdapter oWmiNIC
        {
            get { return oNIC; }
        }

        public string DisplayName;
        public string Name;
        public string AdapterType;
        public string ConnectionStatus;
        public string Description;
        public string DeviceID;
        public string MACAddress;
        public string Manufacturer;
        public int? AdapterTypeID;
        public wmiStaticNetworkAdapterConfiguration Configuration;
        #endregion

        public wmiStaticNetworkAdapter()
        {
        }

        private wmiStaticNetworkAdapter(wmiNetworkAdapter oNetworkAdapter)
        {
            oNIC = oNetworkAdapter;
            SafeInit();
        }

        /// <summary>
        /// A null or empty sFilter lists all adapters; otherwise sFilter is passed as the query
        /// condition. The dictionary is keyed by DeviceID.
        /// </summary>
        public static Dictionary<string, wmiStaticNetworkAdapter> GetAdapters(wmiHelperFunctions.dlgNonCriticalErrorOccured NonCriticalErrorCallBack, string sFilter)
        {
            Dictionary<string, wmiStaticNetworkAdapter> ret = new Dictionary<string, wmiStaticNetworkAdapter>();

            try
            {
                ManagementObjectCollection col = null;
                lock (new object())
                {
                    using (col)
                    {
                        // Retrieve the wmi Collection for given input
                        if (string.IsNullOrEmpty(sFilter))
                            col = wmiHelperFunctions.GetManagementObjectCollection(".", "Win32_NetworkAdapter", true);
                        else
                            col = wmiHelperFunctions.GetManagementObjectCollection(".", "Win32_NetworkAdapter", sFilter);

                        // Loop through all returned entries and put them into adapters dictionary
                        foreach (ManagementObject mo in col)
                        {
                            try
                            {
                                wmiNetworkAdapter wmiAdapter = new wmiNetworkAdapter(mo);

                                // DeviceID is never null here because a missing value becomes an
                                // empty string. When two adapters share an ID, the first one is
                                // kept.
                                if (!ret.ContainsKey(wmiAdapter.DeviceID))
                                    ret.Add(wmiAdapter.DeviceID, new wmiStaticNetworkAdapter(wmiAdapter));
                            }
                            catch (Exception ex)
                            {
                                // The callback is optional and may be called once per failing
                                // adapter. A failed property read or configuration load skips only
                                // that adapter.
                                if (NonCriticalErrorCallBack != null)
                                    NonCriticalErrorCallBack(new Exception("At least one error occurred during enumration of Network Adapters.", ex));
                            }
                        }
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                // Query or enumeration failures outside the per-adapter catch end here and are
                // rewrapped.
                throw new Exception("An error occurred while trying to get Network Adapters.", ex);
            }
        }

        /// <summary>
        /// Property reads here can throw; GetAdapters catches this per adapter. DeviceID must be
        /// copied before GetInfo, which looks the configuration up by it.
        /// </summary>
        private void SafeInit()
        {
            DisplayName = oNIC.DisplayName;
            Name = oNIC.Name;
            AdapterType = oNIC.AdapterType;
            ConnectionStatus = oNIC.ConnectionStatus;
            Description = oNIC.Description;
            DeviceID = oNIC.DeviceID;
            MACAddress = oNIC.MACAddress;
            Manufacturer = oNIC.Manufacturer;
            AdapterTypeID = oNIC.AdapterTypeID;
            
            Configuration = new wmiStaticNetworkAdapterConfiguration();
            Configuration.GetInfo(DeviceID);
        }

        public void GetInfo(string DeviceID)
        {
            // A null DeviceID becomes empty, and backslashes and quotes are escaped before
            // quoting. When several adapters match, the last one wins. When none match, oNIC keeps
            // its previous value, and SafeInit throws if that value is null.
            foreach (ManagementObject mo in wmiHelperFunctions.GetManagementObjectCollection(".", "Win32_NetworkAdapter", "index = '" + (DeviceID ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'"))
            {
                oNIC = new wmiNetworkAdapter(mo);
            }
            SafeInit();
        }

        #region Overriden Methods
        public override string ToString()
        {
            // Throws if the instance came from the public constructor and GetInfo was never
            // called.
            return oNIC.ToString();
        }
        #endregion
    }
}
