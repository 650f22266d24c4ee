using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records.XenApp;

namespace FolderTreeSync
{


    /// <summary>
    /// Resolves the machines of a Folder record to the cluster nodes that own them, for the
    /// Machine type.
    /// </summary>
    class PartitionNodeRelationFinder : RemoteRelationFinderAbs
    {
        private readonly IEntityToNodeQueryExecutor _entityToNodeQueryExecutor;

        /// <summary>
        /// Reading Controller here resolves the cluster controller at construction time, so that
        /// service needs to be registered before this finder is created.
        /// </summary>
        public PartitionNodeRelationFinder()
        {
           this._entityToNodeQueryExecutor = new PartitionToNodeQueryExecutor(this.Controller);
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Folder && atomic == eEntityType.Machine)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null unless the record is a Folder and Machine is requested. Otherwise it asks
        /// the query executor which node each machine is allocated to.
        /// </summary>
        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsValid(record, atomic))
            {
                return null;
            }
            
            // InputEntityType is set up front, so even an empty result reports Machine.
            RemoteRelation remoteRelation = new RemoteRelation
            {
                InputEntityType = eEntityType.Machine,
                Nodes2IDs = new Dictionary<string, List<string>>()
            };

            var hostRecord = record as paFolderRecord;
            // Collects the ObjectGuid of each machine in the folder. A record that is not a
            // paFolderRecord passes null to the query.
            List<string> ipList = hostRecord is null ? null : hostRecord.Machines.Values.Select(it => it.ObjectGuid).ToList();


            // Each pair maps an id (Key) to its node id (Value).
            foreach (var x in _entityToNodeQueryExecutor.QueryEntityToNodeAllocation(ipList , isMachineQuery: true))
            {
                // Machines on the local node are left out. The check ignores case, while the
                // grouping below uses the dictionary's default, case-sensitive keys. Example:
                // {g1:"N1", g2:local, g3:"N1"} gives {"N1":["g1","g3"]}.
                if (string.Equals(this.LocalID, x.Value, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                if (remoteRelation.Nodes2IDs.ContainsKey(x.Value))
                {
                    remoteRelation.Nodes2IDs[x.Value].Add(x.Key);
                }
                else
                {
                    remoteRelation.Nodes2IDs.Add(x.Value, new List<string> { x.Key });
                }

            }

            return remoteRelation;
        }
    }
}
