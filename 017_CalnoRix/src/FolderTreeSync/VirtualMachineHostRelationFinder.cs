/*
 * Maps a Machine record to the id of the host it runs on. The host is always placed under the
 * local node id. The finder applies only when Hosts is requested, and it returns null otherwise. A
 * Machine record that is not a paVirtualMachineRecord yields an empty relation with the default
 * type.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records.XenApp;

namespace FolderTreeSync
{
    class VirtualMachineHostRelationFinder : RemoteRelationFinderAbs
    {
        /// <summary>
        /// The type reported for the host id in the result.
        /// </summary>
        private const eEntityType MemberEntityType = eEntityType.Hosts;
        public VirtualMachineHostRelationFinder()
        {
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Machine && atomic == eEntityType.Hosts)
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

            paVirtualMachineRecord vmRecord = record as paVirtualMachineRecord;
            if (vmRecord != null)
            {
                // No cluster lookup is made: the host is taken to be on the local node. Example: a
                // VM on host "h1" with local node "L" gives {"L":["h1"]}.
                node2ids.Add(this.LocalID, new List<string> { vmRecord.Host.ID });
            }

            if (node2ids.Count > 0)
            {
                remoteRelation.Nodes2IDs = node2ids;
                remoteRelation.InputEntityType = VirtualMachineHostRelationFinder.MemberEntityType;
            }

            return remoteRelation;
        }
    }
}
