/*
 * Wraps one record of the "Resources" table as typed properties, and builds that table's schema.
 * Each getter reads the named property from the record's Properties, while each setter writes
 * through data.AddOrUpdateProperty. The Prop constants serve as both property keys and schema
 * column names, so renaming one changes both. CanBeRemoved combines ResourceType, Status and
 * UpdateTime to decide whether a resource row may be dropped.
 */
using System;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class NodeResourceDataAccessor : BaseAccessor
    {
        public const string NodeIdProp = "NodeId";
        public const string ResourceTypeProp = "ResourceType";
        public const string RemoteNodeProp = "RemoteNode";
        public const string StatusProp = "Status";
        public const string UpdateTimeProp = "UpdateTime";
        public const string ResourceNameProp = "ResourceName";

        public NodeResourceDataAccessor(paRecord record) : base(record) { }

        /// <summary>
        /// The table name must match the TableName set in CreateTableSchema, or rows would be
        /// addressed in a different table from the one the schema describes.
        /// </summary>
        public NodeResourceDataAccessor(string id, IRecordsDB recordsDb) : base("Resources", id, recordsDb) { }

        public string NodeId
        {
            get => this.record.Properties[NodeIdProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(NodeIdProp, value);
        }

        public string Status
        {
            get => this.record.Properties[StatusProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(StatusProp, value);
        }

        public string ResourceType
        {
            get => this.record.Properties[ResourceTypeProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(ResourceTypeProp, value);
        }

        public string ResourceName
        {
            get => this.record.Properties[ResourceNameProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(ResourceNameProp, value);
        }

        public string RemoteNode
        {
            get => this.record.Properties[RemoteNodeProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(RemoteNodeProp, value);
        }

        public DateTime UpdateTime
        {
            get => this.record.Properties[UpdateTimeProp].GetProeprtyData<DateTime>();
            set => this.data.AddOrUpdateProperty(UpdateTimeProp, value);
        }

        public static CalnoRix.ZalriVio.Schema.ZalriVioTableBuilder CreateTableSchema()
        {
            // The cast on null picks which constructor overload is called.
            var schema = new ZalriVioTableBuilder((ZalriVioTableSchema)null)
            {
                TableName = "Resources"
            };

            // ObjectGuid is the primary key, the plain fields use the default arguments, and only
            // UpdateTime is typed as DateTime, which matches the UpdateTime getter that reads it
            // as a DateTime.
            schema.AppendField("ObjectGuid", null, null, null, SchemaRole.PrimaryKey)
                .AppendField(NodeIdProp)
                .AppendField(ResourceNameProp)
                .AppendField(ResourceTypeProp)
                .AppendField(RemoteNodeProp)
                .AppendField(StatusProp)
                .AppendField(UpdateTimeProp, typeof(DateTime));

            return schema;
        }

        /// <summary>
        /// The checks run in order: a non-Service resource is always removable, and a Service still
        /// in the Created state never is. After that, extraDueDays 0 means no grace period, -1
        /// means the row is kept indefinitely, and any other value sets the cutoff to dueTime minus
        /// that many days. For example, with dueTime at day 10 and extraDueDays 3, the cutoff is
        /// day 7, so an UpdateTime of day 7 or earlier is removable. A negative value such as -2
        /// moves the cutoff two days after dueTime.
        /// </summary>
        public bool CanBeRemoved(DateTime dueTime, int extraDueDays)
        {
            if (this.ResourceType != "Service") {
                return true;
            }

            if (this.Status == global::FolderTreeSync.StateNames.Created) {
                return false;
            }

            if (extraDueDays == 0) {
                return true;
            }

            if (extraDueDays == -1) {
                return false;
            }

            return this.UpdateTime <= dueTime.AddDays(extraDueDays * -1);
        }
    }
}
