/*
 * Keeps the cluster's nodes in an in-memory map keyed by node record ID and mirrors every add,
 * update and removal into the records database taken from the owning MonitorCluster. Most members
 * take mLock around map access, and most queries return a list or array copy so callers can
 * enumerate it after the lock is released. Updates can go straight to the database, either as a
 * node's dirty data or as a full record, without touching the map.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// This class holds the cluster nodes and implements query and update methods to update node data
    /// </summary>
    public class ClusterNodesCollection
    {
        #region members

        /// <summary>
        /// Node record ID to the cached node instance; AddOrUpdateNode keeps the first instance
        /// stored for an ID.
        /// </summary>
        private Dictionary<string, ClusterNode> mNodes;
        private IRecordsDB mDB;
        private MonitorCluster mCluster;
        private object mLock = new object();

        #endregion members

        #region public methods

        public ClusterNodesCollection(MonitorCluster cluster)
        {
            // The records database is read from the cluster once, here, and used for every later
            // insert, update and delete.
            mDB = cluster.GetRecordsDB();
            mNodes = new Dictionary<string, ClusterNode>();
            mCluster = cluster;
        }

        public ClusterNode GetNode(string nodeId)
        {
            lock (mLock)
            {
                ClusterNode node = null;
                // A null ID is looked up as an empty string, because Dictionary throws on a null
                // key; a missing ID returns null.
                mNodes.TryGetValue(nodeId ?? string.Empty, out node);
                return node;
            }
        }

        public ClusterNode AddOrUpdateNode(ClusterNode node)
        {
            lock (mLock)
            {
                // For a new ID, the given node itself is cached and its record inserted. For a
                // known ID, the record data is written to the database and then read back from the
                // "Nodes" table into the cached node. That cached instance is returned, not the
                // argument.
                if (!mNodes.ContainsKey(node.NodeRecord.ID))
                {

                    mNodes.Add(node.NodeRecord.ID, node);
                    mDB.Insert(node.NodeRecord);
                    return node;
                }

                mDB.Update(node.NodeRecord.GetRecordData());
                mNodes[node.ID].NodeRecord = mDB.GetRecord("Nodes", node.ID);
                return mNodes[node.NodeRecord.ID];

            }
        }

        public void UpdateNode(NodeDataAccessor node)
        {
            lock (mLock)
            {
                // Only the accessor's dirty fields are sent to the database; the cached node is
                // not touched.
                mDB.Update(node.GetDirtyData());
            }
        }

        public void UpdateNode(ZalriVioRecordData node)
        {
            lock (mLock)
            {
                mDB.Update(node);
            }
        }

        public ClusterNode[] ToArray()
        {
            lock (mLock)
            {
                return mNodes.Values.ToArray<ClusterNode>();
            }
        }

        public IEnumerable<ClusterNode> GetNodes()
        {
            lock (mLock)
            {
                return mNodes.Values.ToList<ClusterNode>();
            }
        }

        public IEnumerable<ClusterNode> GetNodesForSite(string siteId)
        {

            lock (mLock)
            {
                return mNodes.Values.Where<ClusterNode>(x => string.Equals(x.SiteId, siteId, System.StringComparison.OrdinalIgnoreCase)).ToList<ClusterNode>();
            }
        }

        public IEnumerable<ClusterNode> GetNodesForSite()
        {

            lock (mLock)
            {
                // Unlike the overload above, this filters by SiteMap's in-scope check and returns
                // an array.
                return mNodes.Values.Where(x => SiteMap.IsInScope(x.SiteId, true)).ToArray();
            }
        }

        public bool IsNodeExists(string nodeId)
        {
            lock (mLock)
            {
                return mNodes.ContainsKey(nodeId);
            }
        }

        public IEnumerable<ClusterNode> GetNodes(string template)
        {
            lock (mLock)
            {
                return mNodes.Values.Where<ClusterNode>(x => x.Template == template);
            }
        }

        public void RemoveNode(string nodeId)
        {
            // GetNode takes the lock on its own, so the lookup and the removal below are two
            // separate locked steps.
            var node = GetNode(nodeId);
            if (node == null) return;

            lock (mLock)
            {
                var result = mNodes.Remove(nodeId);
            }

            // The database delete and Dispose act on the instance found earlier and run after the
            // lock is released.
            mDB.Delete(node.NodeRecord);
            node.Dispose();
        }

        public int GetNumOfNodesInStatus(eNodeState state)
        {
            return mNodes.Values.Count<ClusterNode>(x => x.State == state);
        }

        #endregion public methods

    }
}
