using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// Typed view over one record of the "IndexPartitions" table: the agent index partitions that
    /// one node of a site owns. The record's id is the node's id.
    /// </summary>
    public class IndexPartitionsAccessor : BaseAccessor
    {
        public const string TableName = "IndexPartitions";
        public const string NodeIdProp = "ObjectGuid";
        public const string SiteIdProp = "SiteId";
        public const string PartitionsProp = "Partitions";

        public IndexPartitionsAccessor(paRecord record) : base(record) { }

        public IndexPartitionsAccessor(string nodeId, IRecordsDB recordsDb) : base(TableName, nodeId, recordsDb) { }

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

        /// <summary>
        /// The partition numbers, in the order they were given; none when the record holds none.
        /// </summary>
        public IEnumerable<int> Partitions
        {
            get => this.record.Properties[PartitionsProp].GetProeprtyData<int[]>() ?? new int[0];
            set => this.data.AddOrUpdateProperty(PartitionsProp, value?.ToArray() ?? new int[0]);
        }
    }
}
