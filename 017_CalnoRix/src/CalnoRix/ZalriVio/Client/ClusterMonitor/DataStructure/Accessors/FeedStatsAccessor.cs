using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// Accessor for the "AssociationFeedStats" diagnostics table. Each row holds the feed buffer
    /// between the local node and one remote node for one association: its queue and its rates.
    /// </summary>
    public class FeedStatsAccessor : BaseAccessor
    {
        public const string LocalNodeProp = "LocalNode";
        public const string RemoteNodeProp = "RemoteNode";
        public const string AssociationNodeProp = "AssociationNode";
        public const string QueueSizeProp = "QueueSize";
        public const string EnqueueRateProp = "EnqueueRate";
        public const string DequeueRateProp = "DequeueRate";
        public const string PeakEnqueueRateProp = "PeakEnqueueRate";
        public const string PeakDequeueRateProp = "PeakDequeueRate";
        public const string TotalUpdatesProp = "TotalUpdates";
        public const string RecordsProp = "Records";

        public FeedStatsAccessor(string id, IRecordsDB recordsDb) : base("AssociationFeedStats", id, recordsDb)
        { }

        public string LocalNode { set => data.AddOrUpdateProperty(LocalNodeProp, value); }

        public string RemoteNode { set => data.AddOrUpdateProperty(RemoteNodeProp, value); }

        public string AssociationNode { set => data.AddOrUpdateProperty(AssociationNodeProp, value); }

        public int QueueSize { set => data.AddOrUpdateProperty(QueueSizeProp, value); }

        public double EnqueueRate { set => data.AddOrUpdateProperty(EnqueueRateProp, value); }

        public double DequeueRate { set => data.AddOrUpdateProperty(DequeueRateProp, value); }

        public double PeakEnqueueRate { set => data.AddOrUpdateProperty(PeakEnqueueRateProp, value); }

        public double PeakDequeueRate { set => data.AddOrUpdateProperty(PeakDequeueRateProp, value); }

        public long TotalUpdates { set => data.AddOrUpdateProperty(TotalUpdatesProp, value); }

        public int Records { set => data.AddOrUpdateProperty(RecordsProp, value); }

        /// <summary>
        /// Table layout for "AssociationFeedStats"; the name must equal the one passed to the base
        /// constructor.
        /// </summary>
        public static ZalriVioTableBuilder CreateTableSchema()
        {
            ZalriVioTableBuilder tableBuilder = new ZalriVioTableBuilder()
            {
                TableName = "AssociationFeedStats"
            };
            tableBuilder.AppendField("ObjectGuid", null, null, null, SchemaRole.Key);
            tableBuilder.
                AppendField(LocalNodeProp).
                AppendField(RemoteNodeProp).
                AppendField(AssociationNodeProp).
                AppendField(QueueSizeProp, typeof(int)).
                AppendField(EnqueueRateProp, typeof(double)).
                AppendField(DequeueRateProp, typeof(double)).
                AppendField(PeakEnqueueRateProp, typeof(double)).
                AppendField(PeakDequeueRateProp, typeof(double)).
                AppendField(TotalUpdatesProp, typeof(long)).
                AppendField(RecordsProp, typeof(int));
            return tableBuilder;
        }
    }
}
