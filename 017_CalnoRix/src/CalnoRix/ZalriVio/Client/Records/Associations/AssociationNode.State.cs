namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using log4net;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.Records.DB.Observers;

    /// <summary>
    /// The node's state, as its parts use it: the local records and the external feeds, the
    /// association buffer, the feed state, the transactions and the local and remote matches.
    /// </summary>
    public partial class AssociationNode
    {
        private static readonly ILog log = LogManager.GetLogger("Cluster.Associations.AssociationNode");

        private readonly object lockObject = new object();

        private IAssociationNodeManager nodeManager;
        private IRecordsDB recordsDB;
        private IRecordsDB extenralFeedsDBs;
        private UpdatesBuffer updatesBuffer;
        private AssociationFeedState feedState;
        private AssociationTransactionManager transactionManager;
        private AssociationStats stats;
        private string localNodeId;

        /// <summary>The one empty id list, shared by every caller that needs none.</summary>
        private static readonly AssociationIdInfo[] emptyIdInfos = new AssociationIdInfo[0];

        /// <summary>Local record id to its association's id info.</summary>
        private readonly ConcurrentDictionary<string, AssociationIdInfo> recordsToAssoications =
            new ConcurrentDictionary<string, AssociationIdInfo>();

        /// <summary>Local record id to the remote matches found for it.</summary>
        private readonly ConcurrentDictionary<string, HashSet<ExternalMatchInfo>> recordsMatchs =
            new ConcurrentDictionary<string, HashSet<ExternalMatchInfo>>();

        /// <summary>The local link indexes by link id, and by the table they index.</summary>
        private readonly Dictionary<string, ILocalAssociationIndex> links = new Dictionary<string, ILocalAssociationIndex>();
        private readonly Dictionary<string, HashSet<ILocalAssociationIndex>> tableLinks =
            new Dictionary<string, HashSet<ILocalAssociationIndex>>();
    }
}
