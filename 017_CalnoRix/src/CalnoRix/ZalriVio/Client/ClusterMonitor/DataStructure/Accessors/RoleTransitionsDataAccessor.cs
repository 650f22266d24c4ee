/*
 * Records one role change of a node in "RoleTransitions": the node's ID, its role and status as
 * strings, and when the change happened. Properties read from the inherited record and write into
 * data. CreateTableSchema declares the same four columns after a hidden ObjectGuid key, and the
 * shared constants name both the columns and the record keys.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class RoleTransitionsDataAccessor : BaseAccessor
    {
        public const string NodeIdProp = "NodeId";
        public const string RoleProp = "Role";
        public const string UpdateTimeProp = "UpdateTime";
        public const string StatusProp = "Status";

        public RoleTransitionsDataAccessor(paRecord record) : base(record) { }

        public RoleTransitionsDataAccessor(string id, IRecordsDB recordsDb) : base("RoleTransitions", id, recordsDb)
        { }

        /// <summary>
        /// NodeId is stored as plain text; nothing here checks it against the Nodes table.
        /// </summary>
        public string NodeId
        {
            get => record.Properties[NodeIdProp].GetStringValue();
            set => data.AddOrUpdateProperty(NodeIdProp, value);
        }

        /// <summary>
        /// Role is kept as text here, whereas NodeDataAccessor exposes a node's role as eRole. Any
        /// conversion between the two is left to callers.
        /// </summary>
        public string Role
        {
            get => record.Properties[RoleProp].GetStringValue();
            set => data.AddOrUpdateProperty(RoleProp, value);
        }
        public string Status
        {
            get => record.Properties[StatusProp].GetStringValue();
            set => data.AddOrUpdateProperty(StatusProp, value);
        }

        public DateTime UpdateTime
        {
            // UpdateTime is read back as a DateTime, matching the DateTime column in the schema.
            get => record.Properties[UpdateTimeProp].GetProeprtyData<DateTime>();
            set => data.AddOrUpdateProperty(UpdateTimeProp, value);
        }

        /// <summary>
        /// Only UpdateTime gets an explicit type; NodeId, Role and Status are appended by name
        /// alone. The "RoleTransitions" literal here must match the one passed by the second
        /// constructor.
        /// </summary>
        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = "RoleTransitions"
            };
            // Column for Record KEY name on DB (This is an hidden column)
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);

            // Append all the columns of the table
            tableBuilder.
                AppendField(NodeIdProp).
                AppendField(RoleProp).
                AppendField(StatusProp).
                AppendField(UpdateTimeProp, typeof(DateTime));

            return tableBuilder;
        }


    }
}
