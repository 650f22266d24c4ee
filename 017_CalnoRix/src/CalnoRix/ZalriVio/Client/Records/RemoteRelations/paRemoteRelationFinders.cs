/*
 * Finders that, given a record and a requested entity type, work out which cluster nodes hold the
 * related entities and which ids to ask each node for. All but the folder aggregation finder
 * return null for a record and type pair they do not handle. Otherwise they return a
 * RemoteRelation whose Nodes2IDs maps a node id to entity ids and whose InputEntityType names the
 * type of those ids. Some query the coordinator scheme through the data node service, some answer
 * with LocalID, one delegates to the base class InternalFindRemoteRelation, and one asks the
 * association manager for a member's owner.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.Records.RemoteRelations
{
    /// <summary>
    /// Finds the nodes holding the computers of a folder.
    /// </summary>
    internal class FolderToComputerRelationFinder : RemoteRelationFinderAbs
    {
        public FolderToComputerRelationFinder()
        {
        }

        /// <summary>
        /// Handles only a folder record asked for machine entities.
        /// </summary>
        private bool IsSupported(paRecord record, eEntityType atomic)
        {
            return record != null && record.EntityType == eEntityType.Folder && atomic == eEntityType.Machine;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsSupported(record, atomic))
            {
                return null;
            }

            var relation = new RemoteRelation();
            var nodesToIds = new Dictionary<string, List<string>>();
            var folder = record as paFolderRecord;
            ServiceDirector.GetService<IServiceProvider>();
            IDataNodeService dataNodeService = GetIDataNodeService();
            // Without a data node service the relation comes back with an empty map, but
            // InputEntityType is still set to Machine.
            if (dataNodeService != null)
            {
                // Reads the coordinator's PartitionToRecord resource, whose rows carry an
                // ObjectGuid and the guid of the node holding that record.
                var descriptor = new ResourceDescriptor
                {
                    IndexProperty = null,
                    Key = null,
                    QueryType = RecordsDBQueryType.Records,
                    ResourceName = "PartitionToRecord",
                    Scheme = "coordinator"
                };
                var request = new RemoteQueryRequest { ResourceDescriptor = descriptor, Offset = 0, PageSize = 0, Projection = null };
                RemoteQueryResponse response = dataNodeService.RemoteQuery(request, false);

                // The folder's machine guids are the filter; List.Exists makes each row check
                // linear, so 200 machines against 10,000 rows cost up to two million comparisons.
                var machineGuids = new List<string>();
                foreach (paMachineRecord machine in folder.Machines)
                {
                    machineGuids.Add(machine.ObjectGuid);
                }

                if (response != null && response.Result != null)
                {
                    foreach (ZalriVioRecordData recordData in response.Result)
                    {
                        // Rows for machines outside this folder are skipped, using ordinal,
                        // case-sensitive string equality.
                        if (!machineGuids.Exists(guid => guid == recordData.Properties["ObjectGuid"].Value.ToString()))
                        {
                            continue;
                        }

                        string nodeGuid = recordData.Properties[NodeObjectGuid].Value.ToString();
                        // Machines on the local node are skipped, so the map names only remote
                        // nodes.
                        if (LocalID.CompareTo(nodeGuid) == 0)
                        {
                            continue;
                        }

                        // Groups ids by node: rows (m1, nodeA), (m2, nodeA) and (m3, nodeB) give
                        // nodeA the list [m1, m2] and nodeB the list [m3].
                        List<string> ids;
                        if (!nodesToIds.TryGetValue(nodeGuid, out ids))
                        {
                            ids = new List<string>();
                            nodesToIds.Add(nodeGuid, ids);
                        }
                        ids.Add(recordData.Properties[ObjectGuid].Value.ToString());
                    }
                }
            }

            relation.Nodes2IDs = nodesToIds;
            relation.InputEntityType = eEntityType.Machine;
            return relation;
        }
    }

    /// <summary>
    /// Finds the machine entities related to a computer.
    /// </summary>
    internal class ComputerToMachineRelationFinder : RemoteRelationFinderAbs
    {
        /// <summary>
        /// Fixed per instance and passed to the base lookup in place of the requested atomic type.
        /// </summary>
        private eEntityType outputEntityType;

        public ComputerToMachineRelationFinder(eEntityType outputEntityType)
        {
            this.outputEntityType = outputEntityType;
        }

        private bool IsSupported(paRecord record, eEntityType atomic)
        {
            if (record == null || record.EntityType != eEntityType.Machine)
            {
                return false;
            }

            // A plain machine record qualifies when any of these four machine-like types is
            // requested.
            return atomic == eEntityType.XDMachine
                || atomic == eEntityType.VirtualMachine
                || atomic == eEntityType.HorizonMachine
                || atomic == eEntityType.CloudInstance;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsSupported(record, atomic))
            {
                return null;
            }

            // The base class does the lookup with the configured type rather than atomic, so an
            // instance built for VirtualMachine still resolves VirtualMachine when asked for
            // XDMachine.
            return InternalFindRemoteRelation(record, outputEntityType);
        }
    }

    /// <summary>
    /// Finds the host of a virtual machine.
    /// </summary>
    internal class VirtualMachineToHostRelationFinder : RemoteRelationFinderAbs
    {
        /// <summary>
        /// Serves both as the only accepted atomic type and as the InputEntityType of the result.
        /// </summary>
        private const eEntityType outputEntityType = eEntityType.Hosts;

        public VirtualMachineToHostRelationFinder()
        {
        }

        private bool IsSupported(paRecord record, eEntityType atomic)
        {
            return record != null && record.EntityType == eEntityType.VirtualMachine && atomic == outputEntityType;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsSupported(record, atomic))
            {
                return null;
            }

            var relation = new RemoteRelation();
            var nodesToIds = new Dictionary<string, List<string>>();
            // A VirtualMachine record that is not a paVirtualMachineRecord yields a relation with
            // neither map nor input type set.
            var virtualMachine = record as paVirtualMachineRecord;
            if (virtualMachine != null)
            {
                // The host id is placed under the local node, giving a single map entry.
                nodesToIds.Add(LocalID, new List<string>());
                nodesToIds[LocalID].Add(virtualMachine.Host.ID);
            }

            // Count is positive only when the cast succeeded, so this guard keeps both fields
            // unset in the other case.
            if (nodesToIds.Count > 0)
            {
                relation.Nodes2IDs = nodesToIds;
                relation.InputEntityType = outputEntityType;
            }
            return relation;
        }
    }

    /// <summary>
    /// Finds the node that accepted the folder aggregation role.
    /// </summary>
    internal class FolderAggregationRelationFinder : RemoteRelationFinderAbs
    {
        public FolderAggregationRelationFinder()
        {
        }

        /// <summary>
        /// Runs for any record and type, with no support check. Scans the coordinator's
        /// RoleAssignment rows for the first whose Role is FolderAggregation and whose Status is
        /// Accepted, then maps that node to the record's own ID as a Folder. The loop breaks at the
        /// first match, so with two accepted nodes the later one is ignored. With no match or no
        /// data node service, the relation has neither map nor input type set.
        /// </summary>
        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            ServiceDirector.GetService<IServiceProvider>();
            var relation = new RemoteRelation();
            var nodesToIds = new Dictionary<string, List<string>>();
            IDataNodeService dataNodeService = GetIDataNodeService();
            if (dataNodeService != null)
            {
                var descriptor = new ResourceDescriptor
                {
                    IndexProperty = null,
                    Key = null,
                    QueryType = RecordsDBQueryType.Records,
                    ResourceName = "RoleAssignment",
                    Scheme = "coordinator"
                };
                var request = new RemoteQueryRequest { ResourceDescriptor = descriptor, Offset = 0, PageSize = 0, Projection = null };
                RemoteQueryResponse response = dataNodeService.RemoteQuery(request, false);
                if (response != null && response.Result != null)
                {
                    foreach (ZalriVioRecordData roleAssignment in response.Result)
                    {
                        // Both values are matched with ordinal, case-sensitive equality.
                        if (roleAssignment.Properties["Role"].Value.ToString() == "FolderAggregation"
                            && roleAssignment.Properties["Status"].Value.ToString() == "Accepted")
                        {
                            string nodeGuid = roleAssignment.Properties[NodeObjectGuid].Value.ToString();
                            nodesToIds.Add(nodeGuid, new List<string>());
                            nodesToIds[nodeGuid].Add(record.ID);
                            relation.InputEntityType = eEntityType.Folder;
                            relation.Nodes2IDs = nodesToIds;
                            break;
                        }
                    }
                }
            }
            return relation;
        }
    }

    /// <summary>
    /// Finds the session related to a XenDesktop session.
    /// </summary>
    internal class XDSessionRelationFinder : RemoteRelationFinderAbs
    {
        public XDSessionRelationFinder()
        {
        }

        private bool IsSupported(paRecord record, eEntityType atomic)
        {
            return record != null && record.EntityType == eEntityType.XDSession && atomic == eEntityType.Session;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsSupported(record, atomic))
            {
                return null;
            }

            var relation = new RemoteRelation();
            var nodesToIds = new Dictionary<string, List<string>>();
            var xdSession = record as paXDSessionRecord;
            // Starts empty so that a failed cast and a missing property both fall through to the
            // check below.
            string sessionUuid = string.Empty;
            if (xdSession != null)
            {
                sessionUuid = xdSession.GetPropertyData<string>("XDSessionUUID");
            }

            // Without a UUID the relation has neither map nor input type; with one, the UUID
            // itself is the Session id asked of the local node.
            if (!string.IsNullOrEmpty(sessionUuid))
            {
                nodesToIds.Add(LocalID, new List<string>());
                nodesToIds[LocalID].Add(sessionUuid);
                relation.Nodes2IDs = nodesToIds;
                relation.InputEntityType = eEntityType.Session;
            }
            return relation;
        }
    }

    /// <summary>
    /// Finds the computer view that owns a machine entity.
    /// </summary>
    internal class ComputerViewRelationFinder : RemoteRelationFinderAbs
    {
        public ComputerViewRelationFinder()
        {
        }

        private bool IsSupported(paRecord record, eEntityType atomic)
        {
            if (record == null)
            {
                return false;
            }

            // Any of these five machine-like record types qualifies, but only for a ComputerView
            // request.
            bool isMachine = record.EntityType == eEntityType.VirtualMachine
                || record.EntityType == eEntityType.XDMachine
                || record.EntityType == eEntityType.HorizonMachine
                || record.EntityType == eEntityType.CloudInstance
                || record.EntityType == eEntityType.Machine;

            return isMachine && atomic == eEntityType.ComputerView;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsSupported(record, atomic))
            {
                return null;
            }

            var relation = new RemoteRelation();
            var nodesToIds = new Dictionary<string, List<string>>();
            IAssociationObserver observer;
            // The service provider must be a paConsoleEngine and the ComputerView observer must
            // implement IAssociationNode, since a null from either 'as' cast reaches the calls
            // below.
            var consoleEngine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
            consoleEngine.RecordsDB.AssociationManager.TryGetObserver("ComputerView", out observer);
            // The record is described as a member on the local node, and the observer returns its
            // owner, whose NodeId and Id form the single map entry; that node may be a remote one.
            AssociationIdInfo owner = (observer as IAssociationNode).GetMemberOwner(new AssociationIdInfo(record.ID, 0, LocalID));
            nodesToIds.Add(owner.NodeId, new List<string> { owner.Id });
            relation.Nodes2IDs = nodesToIds;
            relation.InputEntityType = eEntityType.ComputerView;
            return relation;
        }
    }
}
