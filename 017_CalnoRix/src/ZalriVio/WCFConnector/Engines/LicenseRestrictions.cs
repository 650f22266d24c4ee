/*
 * Turns an encrypted license table into per-class limits, and holds usage counts.
 * LicenseRestrictionsTable's constructor reads the encrypted text and table version from
 * LicenseRestrictionsManager.Default and passes them to SetTable. SetTable decodes the table and
 * stores one LicenseRestrictionsClass per class type, which GetRestrictions later looks up.
 * Restrictions is a separate holder of grades and counts that can be copied from another instance
 * or zeroed.
 */
using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using License.WS.Shared.DataContracts;
    using log4net;
    using Newtonsoft.Json;

namespace ZalriVio.WCFConnector.Engines
{
    public class LicenseRestrictionsTable
    {
        private static readonly ILog g_log = LogManager.GetLogger("CalnoRix.ZalriVio.License");

        public string LicenseTableVersion { get; set; }

        /// <summary>
        /// Filled only by SetTable. The private setter stops callers from replacing the dictionary,
        /// but they can still change its contents.
        /// </summary>
        public SortedDictionary<string, LicenseRestrictionsClass> Licenses { get; private set; }
        
        public LicenseRestrictionsTable()
        {
            Licenses = new SortedDictionary<string, LicenseRestrictionsClass>();
            var manager = LicenseRestrictionsManager.Default;
            SetTable(manager.Restrictions, manager.LicenseInfoRestrictionsVersion);
        }

        public void SetTable(string sEncryptedRestrictions, int tableVersion)
        {
            try
            {
                g_log.Debug("In set table. sEncryptedRestrictions is  " + sEncryptedRestrictions);
                LicenseTable table = null;

                // Version 1 tables go through LicenseTable.DecryptTable. Every other version
                // value, including 0 or a negative number, goes to the binary formatter validator.
                if(tableVersion == 1)
                {
                    table = LicenseTable.DecryptTable(sEncryptedRestrictions);
                }
                else
                {
                    table = License.WS.Shared.LicenseBinaryFormatterValidator.GetTable(sEncryptedRestrictions);
                }

                g_log.Debug("After DecryptObj. table is NULL? " + (null == table).ToString());
                
                // A null table, or any exception caught below, leaves LicenseTableVersion and
                // Licenses as they were, so the caller sees no error beyond the log entry.
                if (table != null)
                {
                    this.LicenseTableVersion = table.LicenseTableVersion;
                    foreach (LicenseRow row in table.Licenses)
                    {
                        // Entries are added or overwritten but never removed. A class from an
                        // earlier SetTable call stays when the new table lacks it, and a duplicate
                        // class type within one table keeps the last row.
                        Licenses[row.ClassType.ToString()] = new LicenseRestrictionsClass(row.ClassType.ToString(), row.SessionsLimit, row.GPServersLimit, row.LicenseFriendlyName);
                    }
                }
            }
            catch (Exception e)
            {
                g_log.Error("Error during SetTable in LicenseRestrictionsTable.", e);
            }
        }

        public LicenseRestrictionsClass GetRestrictions(string sLicenseClass)
        {
            try
            {
                LicenseRestrictionsClass item = null;
                // An unknown class returns null, so callers must check the result. A null class
                // name makes TryGetValue throw, which surfaces wrapped in the exception below.
                if (Licenses.TryGetValue(sLicenseClass, out item))
                {
                    return item;
                }

                return null;
            }
            catch (Exception e)
            {
                throw new Exception("Error during GetRestrictions in LicenseRestrictionsTable.", e);
            }

        }

    }

    public class LicenseRestrictionsClass
    {
        public LicenseRestrictionsClass()
        {// Build for json deserialization.
        }

        public LicenseRestrictionsClass(string classType, int iSessionsLimit, int iGPServersLimit, string sClassFriendlyName)
        {
            this.SessionsGrade = iSessionsLimit;
            this.ClassFriendlyName = sClassFriendlyName;
            this.ClassType = classType;
            this.GPServersLimit = iGPServersLimit;
        }

        public int SessionsGrade { get; set; }

        public int GPServersLimit { get; set; }
        
        public string ClassType { get; set; }

        public string ClassFriendlyName { get; set; }
    }

    public class Restrictions
    {
        public Restrictions() { }

        public int SessionsGrade { get; set; }
        public int NetscalerGrade { get; set; }
        public int LinuxGrade { get; set; }

        /// <summary>
        /// Copies every count and flag plus SessionsGrade, but leaves NetscalerGrade and LinuxGrade
        /// unchanged.
        /// </summary>
        public void CopyFrom(Restrictions restrictions)
        {
            SessionsGrade = restrictions.SessionsGrade;
            ConnectedUserSessionsCount = restrictions.ConnectedUserSessionsCount;
            GPServersCount = restrictions.GPServersCount;
            WorkStationsCount = restrictions.WorkStationsCount;
            TerminalServerSessions = restrictions.TerminalServerSessions;
            TertminalServersCount = restrictions.TertminalServersCount;
            CloudInstance = restrictions.CloudInstance;
            NetScaler = restrictions.NetScaler;
            Linux = restrictions.Linux;
            UnmanagedVms = restrictions.UnmanagedVms;
            AutomatedActions = restrictions.AutomatedActions;

        }
		public int ConnectedUserSessionsCount { get; set; }
		public int GPServersCount { get; set; }
		public int TertminalServersCount { get; set; }
		public int WorkStationsCount { get; set; }
		public int TerminalServerSessions { get; set; }
		public int CloudInstance { get; set; }
		public int NetScaler { get; set; }
        public int Linux { get; set; }
        public int UnmanagedVms { get; set; }
        public bool AutomatedActions { get; set; }

        public void Clear()
        {
            // Zeroes the same set of members that CopyFrom copies, so NetscalerGrade and
            // LinuxGrade keep their values.
            SessionsGrade = ConnectedUserSessionsCount = GPServersCount = TertminalServersCount
            = WorkStationsCount = TerminalServerSessions = CloudInstance = NetScaler =  UnmanagedVms = Linux = 0;
            AutomatedActions = false;
        }
    }
}
