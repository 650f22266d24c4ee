/*
 * Finds the folder that sits under a Node association record and reports it against that
 * association's node. The finder applies only to a Node record with Hosts requested, and it
 * returns null in every other case. It returns an empty relation when the record is not an
 * AssociationRecord or has no fitting member.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace FolderTreeSync
{
    internal class FolderRelationFinder : RemoteRelationFinderAbs
    {
        public FolderRelationFinder()
        {
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null && record.EntityType == eEntityType.Node && atomic == eEntityType.Hosts)
            {
                return true;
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

            // A Node record that is not an AssociationRecord leaves folderRecord null, so the
            // result is empty.
            AssociationRecord associationRecord = record as AssociationRecord;
            paFolderRecord folderRecord = null;

            if (associationRecord != null)
            {
                foreach (paRecord rec in associationRecord.Records)
                {
                    // Only the first Hosts member is looked at. If that member is not a
                    // paFolderRecord, the loop still stops and the result is empty.
                    if (rec.EntityType == eEntityType.Hosts)
                    {
                        folderRecord = rec as paFolderRecord;
                        break;
                    }
                }
            }

            if (folderRecord != null)
            {
                // The node id comes from the association's own "NodeId" member info, not from the
                // folder record.
                string nodeId = associationRecord.GetMemberInfoData("NodeId").ToString();

                node2ids.Add(nodeId, new List<string> { folderRecord.ID });

                if (node2ids.Count > 0)
                {
                    remoteRelation.Nodes2IDs = node2ids;
                    remoteRelation.InputEntityType = eEntityType.Hosts;
                }
            }

            return remoteRelation;
        }
    }
}
