/*
 * Maps a VDisk record to the associations that own the virtual machines of the disk's host,
 * grouped by each owner's cluster node. The finder applies only when an Association is requested
 * and returns null otherwise. For each VM on the host, it asks the "ComputerView" observer for the
 * owning association as seen from the local node. It collects the owner ids under their node ids.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records.Storage;

namespace FolderTreeSync
{
    class VirtualDiskMachineRelationFinder : RemoteRelationFinderAbs
    {
        public VirtualDiskMachineRelationFinder()
        {
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.VDisk && atomic == eEntityType.Association)
                {
                    return true;
                }
            }

            return false;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsValid(record, atomic))
            {
                return null;
            }

            RemoteRelation remoteRelation = new RemoteRelation();
            Dictionary<string, List<string>> node2ids = new Dictionary<string, List<string>>();

            // The cast relies on a VDisk record being a paVDiskRecord. The VMs come from its Host,
            // not from the disk itself.
            paVDiskRecord vdiskRecord = record as paVDiskRecord;

            IRecordsDB recordsDB = (ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).RecordsDB;
            foreach (paVirtualMachineRecord vm in vdiskRecord.Host.VirtualMachines.Values)
            {
                bool x = recordsDB.AssociationManager.TryGetObserver("ComputerView", out IAssociationObserver ao);
                // Gives the owning association's id and node for this VM.
                AssociationIdInfo associationIdInfo = (ao as IAssociationNode).GetMemberOwner(new AssociationIdInfo(vm.ID, 0, LocalID));
                // Example: owners a1 on n1 and a2 on n1 give {"n1":["a1","a2"]}.
                if (node2ids.ContainsKey(associationIdInfo.NodeId))
                {
                    node2ids[associationIdInfo.NodeId].Add(associationIdInfo.Id);
                }
                else
                {
                    node2ids.Add(associationIdInfo.NodeId, new List<string> { associationIdInfo.Id });
                }
            }

            // A host with no VMs leaves the relation empty, with its default type.
            if (node2ids.Count > 0)
            {
                remoteRelation.Nodes2IDs = node2ids;
                remoteRelation.InputEntityType = eEntityType.Association;
            }

            return remoteRelation;
        }
    }
}
