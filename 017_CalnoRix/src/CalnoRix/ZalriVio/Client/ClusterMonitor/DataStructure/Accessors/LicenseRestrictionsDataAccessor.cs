/*
 * Exposes a "LicenseRestrictions" record as int limits: maximum status, session grade, connected
 * user sessions, GP servers, workstations, terminal server sessions and servers, cloud instances,
 * NetScalers and unmanaged VMs. Getters convert the record's stored value with Convert.ToInt32, so
 * null gives 0 and non-numeric text throws FormatException; setters write into data through
 * AddOrUpdateProperty. The constructors match LicenseCacheDataAccessor's, one taking an existing
 * paRecord and one an ID plus IRecordsDB.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class LicenseRestrictionsDataAccessor : BaseAccessor
    {
        /// <summary>
        /// The stored key is "SessionsGrade", with an s, while the property is SessionGrade. Code
        /// that reads the raw record must use this constant rather than the property's name.
        /// </summary>
        public const string sessionGrade = "SessionsGrade";
        /// <summary>
        /// Uses the maxStatus constant declared just below. Declaration order of constants inside a
        /// class has no effect in C#.
        /// </summary>
        public int MaxStatus
        {
            get { return Convert.ToInt32(record.Properties[maxStatus].Value); }
            set { data.AddOrUpdateProperty(maxStatus, value); }
        }
        public const string maxStatus = "MaxStatus";

        public int SessionGrade
        {
            get { return Convert.ToInt32(record.Properties[sessionGrade].Value); }
            set { data.AddOrUpdateProperty(sessionGrade, value); }
        }

        public const string connectedUserSessions = "ConnectedUserSessions";
        public int ConnectedUserSessions
        {
            get { return Convert.ToInt32(record.Properties[connectedUserSessions].Value); }
            set { data.AddOrUpdateProperty(connectedUserSessions, value); }
        }

        public const string gpServers = "GPServers";
        public int GPServers
        {
            get { return Convert.ToInt32(record.Properties[gpServers].Value); }
            set { data.AddOrUpdateProperty(gpServers, value); }
        }

        public const string workStations = "WorkStations";
        public int WorkStations
        {
            get { return Convert.ToInt32(record.Properties[workStations].Value); }
            set { data.AddOrUpdateProperty(workStations, value); }
        }

        public const string terminalServerSessions = "TerminalServerSessions";
        public int TerminalServerSessions
        {
            get { return Convert.ToInt32(record.Properties[terminalServerSessions].Value); }
            set { data.AddOrUpdateProperty(terminalServerSessions, value); }
        }

        /// <summary>
        /// The key is looked up and written exactly as spelled, so changing it here changes which
        /// record property both the getter and the setter use.
        /// </summary>
        public const string tertminalServers = "TertminalServers";
        public int TertminalServers
        {
            get { return Convert.ToInt32(record.Properties[tertminalServers].Value); }
            set { data.AddOrUpdateProperty(tertminalServers, value); }
        }

        public const string cloudInstance = "CloudInstance";
        public int CloudInstance
        {
            get { return Convert.ToInt32(record.Properties[cloudInstance].Value); }
            set { data.AddOrUpdateProperty(cloudInstance, value); }
        }

        public const string netScaler = "NetScaler";
        public int NetScaler
        {
            get { return Convert.ToInt32(record.Properties[netScaler].Value); }
            set { data.AddOrUpdateProperty(netScaler, value); }
        }

        public const string unmanagedVms = "UnmanagedVms";
        public int UnmanagedVms
        {
            get { return Convert.ToInt32(record.Properties[unmanagedVms].Value); }
            set { data.AddOrUpdateProperty(unmanagedVms, value); }
        }

        /// <summary>
        /// Wraps an existing record, so no database lookup happens in this constructor.
        /// </summary>
        public LicenseRestrictionsDataAccessor(paRecord record) : base(record) { }

        /// <summary>
        /// The table name is a literal here and appears nowhere else in this class.
        /// </summary>
        public LicenseRestrictionsDataAccessor(string id, IRecordsDB recordsDb) : base("LicenseRestrictions", id, recordsDb)
        { }
    }
}
