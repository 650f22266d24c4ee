/*
 * Exposes a "LicenseCache" record as typed counts of licensed items: VMs, hosts per platform,
 * session totals, cloud instances, NetScalers, unmanaged VMs, client metrics sessions and a
 * NetScaler grade string. Each property looks up its value in the inherited record's Properties by
 * a constant key and writes through data.AddOrUpdateProperty. A getter therefore reads the record,
 * not data, and never reads back what its setter just wrote. The class can wrap an existing
 * paRecord or be opened by ID against an IRecordsDB; it defines no table schema.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class LicenseCacheDataAccessor : BaseAccessor
    {
        /// <summary>
        /// Each constant is the stored property key, and its property only converts the value to
        /// and from int.
        /// </summary>
        public const string totalVMs = "TotalVMs";
        public int TotalVMs
        {
            // Convert.ToInt32 returns 0 for a null value, turns numeric text such as "12" into 12,
            // and throws FormatException for non-numeric text. Every int property in this class
            // behaves the same way.
            get { return Convert.ToInt32(record.Properties[totalVMs].Value); }
            set { data.AddOrUpdateProperty(totalVMs, value); }
        }

        public const string totalHosts = "TotalHosts";
        public int TotalHosts
        {
            get { return Convert.ToInt32(record.Properties[totalHosts].Value); }
            set { data.AddOrUpdateProperty(totalHosts, value); }
        }

        public const string xenServerHosts = "XenServerHosts";
        public int XenServerHosts
        {
            get { return Convert.ToInt32(record.Properties[xenServerHosts].Value); }
            set { data.AddOrUpdateProperty(xenServerHosts, value); }
        }

        public const string nutanixHosts = "NutanixHosts";
        public int NutanixHosts
        {
            get { return Convert.ToInt32(record.Properties[nutanixHosts].Value); }
            set { data.AddOrUpdateProperty(nutanixHosts, value); }
        }

        public const string vSphereHosts = "VSphereHosts";
        public int VSphereHosts
        {
            get { return Convert.ToInt32(record.Properties[vSphereHosts].Value); }
            set { data.AddOrUpdateProperty(vSphereHosts, value); }
        }

        public const string hyperVServerHosts = "HyperVServerHosts";
        public int HyperVServerHosts
        {
            get { return Convert.ToInt32(record.Properties[hyperVServerHosts].Value); }
            set { data.AddOrUpdateProperty(hyperVServerHosts, value); }
        }

        public const string xdSessions = "XDSessions";
        public int XDSessions
        {
            get { return Convert.ToInt32(record.Properties[xdSessions].Value); }
            set { data.AddOrUpdateProperty(xdSessions, value); }
        }

        public const string horizonSessions = "HorizonSessions";
        public int HorizonSessions
        {
            get { return Convert.ToInt32(record.Properties[horizonSessions].Value); }
            set { data.AddOrUpdateProperty(horizonSessions, value); }
        }

        public const string cloudInstances = "CloudInstances";
        public int CloudInstances
        {
            get { return Convert.ToInt32(record.Properties[cloudInstances].Value); }
            set { data.AddOrUpdateProperty(cloudInstances, value); }
        }

        /// <summary>
        /// The netScalers key is declared next to the grade key, but its property follows the
        /// NetScalerGrade property.
        /// </summary>
        public const string netScalers = "NetScalers";
        public const string netScalerGrade = "NetScalerGrade";
        public string NetScalerGrade
        {
            // Unlike the int properties, a null Value here throws NullReferenceException from
            // ToString instead of giving a default.
            get { return record.Properties[netScalerGrade].Value.ToString(); }
            set { data.AddOrUpdateProperty(netScalerGrade, value); }
        }
        public int NetScalers
        {
            get { return Convert.ToInt32(record.Properties[netScalers].Value); }
            set { data.AddOrUpdateProperty(netScalers, value); }
        }

        public const string unmanagedVMs = "UnmanagedVMs";
        public int UnmanagedVMs
        {
            get { return Convert.ToInt32(record.Properties[unmanagedVMs].Value); }
            set { data.AddOrUpdateProperty(unmanagedVMs, value); }
        }

        public const string clientMetricsSessions = "ClientMetricsSessions";
        public int ClientMetricsSessions
        {
            get { return Convert.ToInt32(record.Properties[clientMetricsSessions].Value); }
            set { data.AddOrUpdateProperty(clientMetricsSessions, value); }
        }

        /// <summary>
        /// Wraps an existing paRecord, so the getters read whatever properties that record already
        /// carries.
        /// </summary>
        public LicenseCacheDataAccessor(paRecord record) : base(record) { }

        /// <summary>
        /// "LicenseCache" appears only here as a literal, with no shared constant to keep other
        /// users of the table in step.
        /// </summary>
        public LicenseCacheDataAccessor(string id, IRecordsDB recordsDb) : base("LicenseCache", id, recordsDb)
        { }
    }
}
