/*
 * Wraps one "RoleAssignment" record, giving its node, site, role, status and update time as typed
 * properties. Getters read the record's Properties, and setters write through
 * data.AddOrUpdateProperty. IsActiveState turns the status into a yes-or-no answer about whether
 * the role assignment is currently in effect.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class RoleDataAccessor : BaseAccessor
    {
        public const string RoleProp = "Role";
        /// <summary>
        /// The NodeId property maps to the column "NodeObjectGuid", not "NodeId", so code that
        /// queries this table by column name must use this constant.
        /// </summary>
        public const string NodeIdProp = "NodeObjectGuid";
        public const string SiteIdProp = "SiteId";
        public const string StatusProp = "Status";
        public const string UpdateTimeProp = "UpdateTime";

        public RoleDataAccessor(paRecord record) : base(record) { }

        public RoleDataAccessor(string id, IRecordsDB recordsDb) : base("RoleAssignment", id, recordsDb) { }

        public string NodeId
        {
            get => this.record.Properties[NodeIdProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(NodeIdProp, value);
        }

        public string SiteId
        {
            get => this.record.Properties[SiteIdProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(SiteIdProp, value);
        }

        public eRole Role
        {
            // Role and Status are stored as enum values and read back with GetProeprtyData.
            get => this.record.Properties[RoleProp].GetProeprtyData<eRole>();
            set => this.data.AddOrUpdateProperty(RoleProp, value);
        }

        public eRoleStatus Status
        {
            get => this.record.Properties[StatusProp].GetProeprtyData<eRoleStatus>();
            set => this.data.AddOrUpdateProperty(StatusProp, value);
        }

        public DateTime UpdateTime
        {
            get => this.record.Properties[UpdateTimeProp].GetProeprtyData<DateTime>();
            set => this.data.AddOrUpdateProperty(UpdateTimeProp, value);
        }

        public bool IsActiveState
        {
            get
            {
                // Status is read once into a local so that both comparisons test the same value
                // instead of fetching the property twice.
                var status = this.Status;
                // Only the Accepted and Assigned statuses count as active, and every other
                // eRoleStatus value returns false.
                return status == eRoleStatus.Accepted || status == eRoleStatus.Assigned;
            }
        }
    }
}
