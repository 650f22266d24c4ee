using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// What partitions and their contents share: the partition number and the node it is
    /// assigned to.
    /// </summary>
    public abstract class BasePartitionDataAccessor : BaseAccessor
    {
        public const string PartitionIdProp = "PartitionId";
        public const string NodeIdProp = "NodeObjectGuid";
        public const string StatusProp = "Status";

        protected BasePartitionDataAccessor(paRecord record) : base(record) { }

        protected BasePartitionDataAccessor(string tableName, string id, IRecordsDB recordsDb) : base(tableName, id, recordsDb) { }

        public int PartitionId
        {
            get => record.Properties[PartitionIdProp].GetProeprtyData<int>();
            set => data.AddOrUpdateProperty(PartitionIdProp, value);
        }

        public string NodeId
        {
            get => record.Properties[NodeIdProp].GetStringValue();
            set => data.AddOrUpdateProperty(NodeIdProp, value);
        }
    }
}
