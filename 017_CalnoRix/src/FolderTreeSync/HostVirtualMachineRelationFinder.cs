/*
 * Maps a Hosts record to the associations that own its virtual machines, grouped by the cluster
 * node of each owner. The finder applies only when an Association is requested. For every VM of
 * the host, it asks the "ComputerView" observer for the owning association on the local node. It
 * adds the owner's id under the owner's node id.
 */
using System;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.Services;
using System.Collections.Generic;

namespace FolderTreeSync
{



    internal class HostVirtualMachineRelationFinder : RemoteRelationFinderAbs
    {
        public HostVirtualMachineRelationFinder()
        {
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Hosts && atomic == eEntityType.Association)
                {
                    return true;
                }
            }

            return false;
        }
        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic) {
            if (!IsValid(record, atomic))
            {
                return null;
            }

            RemoteRelation remoteRelation = new RemoteRelation();
            Dictionary<string, List<string>> node2ids = new Dictionary<string, List<string>>();

            // The cast relies on a Hosts record being a paHostRecord.
            paHostRecord hostRecord = record as paHostRecord;
            IRecordsDB recordsDB = (ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).RecordsDB;
            foreach (paVirtualMachineRecord vm in hostRecord.VirtualMachines.Values)
            {

                bool x = recordsDB.AssociationManager.TryGetObserver("ComputerView", out IAssociationObserver ao);
                // Looks up the owner of the VM's id as seen from the local node. The answer
                // carries both the owning association's id and its node.
                AssociationIdInfo associationIdInfo = (ao as IAssociationNode).GetMemberOwner(new AssociationIdInfo (vm.ID, 0, LocalID));
                // Groups owner ids by node. Example: VMs owned by a1 on n1, a2 on n2 and a3 on n1
                // give {"n1":["a1","a3"],"n2":["a2"]}.
                if (node2ids.ContainsKey(associationIdInfo.NodeId))
                {
                    node2ids[associationIdInfo.NodeId].Add(associationIdInfo.Id);
                }
                else
                {
                    node2ids.Add(associationIdInfo.NodeId, new List<string> { associationIdInfo.Id });
                }
            }

            // A host with no VMs leaves the map empty, so the relation keeps its default type
            // instead of Association.
            if (node2ids.Count > 0)
            {
                remoteRelation.Nodes2IDs = node2ids;
                remoteRelation.InputEntityType = eEntityType.Association;
            }

            return remoteRelation;
        }
    }
}
