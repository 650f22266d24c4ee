/*
 * Presents a "Nodes" record as typed node properties: name, address, state, role, template,
 * version, last-seen time, capacity and usage figures, site, maintenance mode, and whether the
 * outbound agent server is running. Getters read the inherited record's Properties through
 * GetStringValue or GetProeprtyData<T>. Setters pass the typed value to data.AddOrUpdateProperty,
 * so reads and writes go to different inherited members. No table schema is built here.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class NodeDataAccessor : BaseAccessor
    {
        #region Properties names

        /// <summary>
        /// Each constant is both the record key and the name used by its property.
        /// </summary>
        public const string StatusProp = "Status";
        public const string AddressProp = "Address";
        public const string TemplateProp = "Template";
        public const string VersionProp = "Version";
        public const string NameProp = "Name";
        public const string LastSeenProp = "LastSeen";
        public const string CapacityProp = "Capacity";
        public const string CurrentUsageProp = "CurrentUsage";
        public const string ActualUsageProp = "ActualUsage";
        public const string SiteIdProp = "SiteId";
        public const string RoleProp = "Role";
        public const string IsInMaintananceModeProp = "IsInMaintananceMode";
        public const string OutboundAgentServerIsRunningProp = "OutboundAgentServerIsRunning";
        #endregion

        #region Ctor

        /// <summary>
        /// Wraps an existing node record; the getters read its current properties.
        /// </summary>
        public NodeDataAccessor(paRecord node) : base(node)
        {
        }

        /// <summary>
        /// Opens a record with this ID in the "Nodes" table through the base class.
        /// </summary>
        public NodeDataAccessor(string id, IRecordsDB recordsDb) : base("Nodes", id, recordsDb)
        {
        }

        #endregion
        #region properties

        public string Name
        {
            get => record.Properties[NameProp].GetStringValue();
            set => data.AddOrUpdateProperty(NameProp, value);
        }

        public string Address
        {
            get => record.Properties[AddressProp].GetStringValue();
            set => data.AddOrUpdateProperty(AddressProp, value);
        }
        public eNodeState Status
        {
            // Status and Role are read back as eNodeState and eRole through GetProeprtyData, and
            // the setters pass the enum value itself, not text.
            get => record.Properties[StatusProp].GetProeprtyData<eNodeState>();
            set => data.AddOrUpdateProperty(StatusProp, value);
        }

        public eRole Role
        {
            get => record.Properties[RoleProp].GetProeprtyData<eRole>();
            set => data.AddOrUpdateProperty(RoleProp, value);
        }

        public string Template
        {
            get => record.Properties[TemplateProp].GetStringValue();
            set => data.AddOrUpdateProperty(TemplateProp, value);
        }

        public string Version
        {
            get => record.Properties[VersionProp].GetStringValue();
            set => data.AddOrUpdateProperty(VersionProp, value);
        }

        public DateTime LastSeen
        {
            // LastSeen is stored as a DateTime value and read back through
            // GetProeprtyData<DateTime>.
            get => record.Properties[LastSeenProp].GetProeprtyData<DateTime>();
            set => data.AddOrUpdateProperty(LastSeenProp, value);
        }

        public float Capacity
        {
            // Capacity, CurrentUsage and ActualUsage are separate floats; this class enforces no
            // relation between them.
            get => record.Properties[CapacityProp].GetProeprtyData<float>();
            set => data.AddOrUpdateProperty(CapacityProp, value);
        }

        public float CurrentUsage
        {
            get => record.Properties[CurrentUsageProp].GetProeprtyData<float>();
            set => data.AddOrUpdateProperty(CurrentUsageProp, value);
        }

        public float ActualUsage
        {
            get => record.Properties[ActualUsageProp].GetProeprtyData<float>();
            set => data.AddOrUpdateProperty(ActualUsageProp, value);
        }

        public string SiteId
        {
            get => record.Properties[SiteIdProp].GetStringValue();
            set => data.AddOrUpdateProperty(SiteIdProp, value);
        }

        public bool IsInMaintananceMode
        {
            // The only getter that unboxes Value directly. A null value throws
            // NullReferenceException, and any non-bool value, such as the string "true", throws
            // InvalidCastException. OutboundAgentServerIsRunning reads its value through
            // GetProeprtyData<bool> instead.
            get => (bool)record.Properties[IsInMaintananceModeProp].Value;
            set => data.AddOrUpdateProperty(IsInMaintananceModeProp, value);
        }

        public bool OutboundAgentServerIsRunning
        {
            get => record.Properties[OutboundAgentServerIsRunningProp].GetProeprtyData<bool>();
            set => data.AddOrUpdateProperty(OutboundAgentServerIsRunningProp, value);
        }
        #endregion
    }
}
