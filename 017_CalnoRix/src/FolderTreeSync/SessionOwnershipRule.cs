/*
 * Remote-relation rule that handles only association records queried for the Machine entity type,
 * returning null otherwise. On a match it takes the first linked Machine record and maps the
 * association's NodeId property to that machine's ID, with Machine as input type.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace FolderTreeSync
{
    class SessionOwnershipRule : RemoteRelationFinderAbs
    {
        public SessionOwnershipRule()
        {
        }

        /// <summary>
        /// True only for a non-null Association record with Machine requested; nothing else is
        /// checked.
        /// </summary>
        private bool IsLinuxAssociationRecord(paRecord record, eEntityType entityType)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Association && entityType == eEntityType.Machine)
                {
                    return true;
                }
            }

            return false;
        }

        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsLinuxAssociationRecord(record, atomic))
            {
                return null;
            }
            RemoteRelation remoteRelation = new RemoteRelation();
            Dictionary<string, List<String>> nodes2IDs = new Dictionary<string, List<string>>();
            AssociationRecord assRecord = record as AssociationRecord;
            paMachineRecord machine = null;
            if (assRecord != null)
            {
                // Stops at the first Machine among the linked records; later ones are ignored.
                foreach (paRecord linkedRecord in assRecord.Records)
                {
                    if (linkedRecord.EntityType == eEntityType.Machine)
                    {
                        machine = linkedRecord as paMachineRecord;
                        break;
                    }
                }
            }
            // Example: NodeId "n1" and a machine with ID "m7" give Nodes2IDs {"n1": ["m7"]}.
            string nodeIp = assRecord.GetPropertyValue("NodeId").ToString();
            nodes2IDs.Add(nodeIp, new List<string> { machine.ID });

            if (nodes2IDs.Count > 0)
            {
                remoteRelation.Nodes2IDs = nodes2IDs;
                remoteRelation.InputEntityType = eEntityType.Machine;
            }
            return remoteRelation;
        }
    }
}
