/*
 * Extends the base partition factory for continual queries. It turns the partitions the base picks
 * for a query into a list and reports them to subscribers with the query id. It also hands out a
 * continual query service client for a node, looked up by partition id. Subscribing goes through a
 * locked event accessor, and raising the event copies the delegate under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public class ContinualPartitionFactory : PartitionFactory, IContinualPartitionFactory<QueryParams, ZalriVioRecordData>
    {
        public delegate void PartitionsCollectedEventHandler(string queryId,
                                                             ICollection<ClusterGateway.IPartitionQueryProvider<QueryParams, ZalriVioRecordData>> partitions);

        /// <summary>
        /// Guards every read and write of the event delegate, both in the accessors and when
        /// raising.
        /// </summary>
        private readonly Object _lockObj = new Object();
        private event PartitionsCollectedEventHandler PartitionsCollectedEvent;

        public ContinualPartitionFactory(global::ZalriVio.ClusterMonitor.Shared.DataStructure.IMonitorCluster cluster, log4net.ILog log = null)
            : base(cluster, log)
        {
        }

        /// <summary>
        /// Explicit add/remove make subscription changes share one lock with the snapshot taken
        /// when raising.
        /// </summary>
        public event PartitionsCollectedEventHandler PartitionsCollected
        {
            add
            {
                lock (_lockObj)
                    PartitionsCollectedEvent += value;
            }
            remove
            {
                lock (_lockObj)
                    PartitionsCollectedEvent -= value;
            }
        }
      
        public override IEnumerable<ClusterGateway.IPartitionQueryProvider<QueryParams, ZalriVioRecordData>> GetPartitionsForQuery(QueryParams q)
        {
            _log.Debug("function=ContinualPartitionFactory.GetPartitionsForQuery query_id=" + q.Options.ContinualQueryOptions.queryId);
            // ToList runs the base enumeration once, so subscribers and the caller share one list,
            // and the event gets a Count.
            var partitions = base.GetPartitionsForQuery(q).ToList();
            // Handlers run synchronously before the list is returned, so an exception in a handler
            // leaves this method.
            OnPartitionsCollectedEvent(q.Options.ContinualQueryOptions.queryId, partitions);
            return partitions;
        }

        public IContinualQueryDataNodeService<ZalriVioRecordData> GetContinualQueryPartitionClient(string partitionId)
        {
            var node = this._cluster.GetNode(partitionId);
            // A null node means the cluster does not know this id; the method throws instead of
            // returning null.
            if(node == null)
            {
                throw new Exception("function=GetContinualQueryPartitionClient error_info=\"Node " + partitionId + " not found\"");
            }
            _log.Info("Node found: " + partitionId);
            var service = node.GetContinualQueryDataNodeServiceClient<ZalriVioRecordData>();
            _log.Info("Partition created for node: " + partitionId);
            return service;
        }   

        private void OnPartitionsCollectedEvent(string queryId, ICollection<ClusterGateway.IPartitionQueryProvider<QueryParams, ZalriVioRecordData>> partitions)
        {
            _log.Debug(string.Format("function=ContinualPartitionFactory.OnPartitionsCollectedEvent query_id={0} partitions.Count={1}", queryId, partitions.Count));
            PartitionsCollectedEventHandler eventHandler;
            // The handler is copied under the lock and invoked outside it, so handlers never run
            // while the lock is held.
            lock (_lockObj)
                eventHandler = PartitionsCollectedEvent;
            eventHandler?.Invoke(queryId, partitions);
            _log.Debug(string.Format("function=ContinualPartitionFactory.OnPartitionsCollectedEvent query_id={0} partitions.Count={1} eventHandler={2} raised", queryId, partitions.Count, eventHandler));
        }
    }
}
