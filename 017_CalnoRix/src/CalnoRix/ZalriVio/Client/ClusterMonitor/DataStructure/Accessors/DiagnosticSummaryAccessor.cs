using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// Accessor for the diagnostics "Summary" table: how many resources of a type and status a node
    /// held when its diagnostics were last summarised.
    /// </summary>
    public class DiagnosticSummaryAccessor : BaseAccessor
    {
        public const string NodeIdProp = "NodeId";
        public const string ResourceTypeProp = "ResourceType";
        public const string StatusProp = "Status";
        public const string CountProp = "Count";
        public const string UpdateTimeProp = "UpdateTime";

        public DiagnosticSummaryAccessor(paRecord record) : base(record) { }

        public DiagnosticSummaryAccessor(string id, IRecordsDB recordsDb) : base("Summary", id, recordsDb) { }

        public string NodeId
        {
            get => record.Properties[NodeIdProp].GetStringValue();
            set => data.AddOrUpdateProperty(NodeIdProp, value);
        }

        public string ResourceType
        {
            get => record.Properties[ResourceTypeProp].GetStringValue();
            set => data.AddOrUpdateProperty(ResourceTypeProp, value);
        }

        public string Status
        {
            get => record.Properties[StatusProp].GetStringValue();
            set => data.AddOrUpdateProperty(StatusProp, value);
        }

        public int Count
        {
            get => record.Properties[CountProp].GetProeprtyData<int>();
            set => data.AddOrUpdateProperty(CountProp, value);
        }

        public DateTime UpdateTime
        {
            get => record.Properties[UpdateTimeProp].GetProeprtyData<DateTime>();
            set => data.AddOrUpdateProperty(UpdateTimeProp, value);
        }

        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = "Summary"
            };
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);
            tableBuilder.
                AppendField(NodeIdProp).
                AppendField(ResourceTypeProp).
                AppendField(StatusProp).
                AppendField(CountProp, typeof(int)).
                AppendField(UpdateTimeProp, typeof(DateTime));
            return tableBuilder;
        }
    }
}
