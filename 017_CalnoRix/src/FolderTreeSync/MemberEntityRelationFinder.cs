/*
 * For a Node association record, returns the association's member of the type given to the
 * constructor. The result maps the association's node id to that member's id. The finder applies
 * only when one of six related types is requested, and it returns null otherwise. The requested
 * type gates the call, but the member searched for is always the constructor's type.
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

namespace FolderTreeSync
{
    class MemberEntityRelationFinder : RemoteRelationFinderAbs
    {
        /// <summary>
        /// The member type searched for and reported as InputEntityType, fixed per instance.
        /// </summary>
        private eEntityType MemberInfoEntityType;
        public MemberEntityRelationFinder(eEntityType entityType)
        {
            this.MemberInfoEntityType =entityType;
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Node && (atomic == eEntityType.Machine || atomic == eEntityType.XDAppLib || atomic == eEntityType.XenAppServer ||
                    atomic == eEntityType.XenAppFarm || atomic == eEntityType.XenDesktopComputer || atomic == eEntityType.XenDesktopDeliveryGroup))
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

            paRecord compRecord = null;
            // A Node record that is not an AssociationRecord gives no member, so the result is an
            // empty relation with the default type.
            AssociationRecord associationRecord = record as AssociationRecord;

            if (associationRecord != null)
            {
                foreach (paRecord rec in associationRecord.Records)
                {
                    // The first member whose type matches wins. Later members of the same type are
                    // ignored.
                    if (rec.EntityType == this.MemberInfoEntityType)
                    {
                        compRecord = rec;
                        break;
                    }
                }
            }

            if (compRecord != null)
            {
                // The node id comes from the association's "NodeId" member info. Example: with
                // NodeId "n7" and a matching member "m1", the result is {"n7":["m1"]}.
                string nodeId = associationRecord.GetMemberInfoData("NodeId").ToString();

                node2ids.Add(nodeId, new List<string> { compRecord.ID });

                if (node2ids.Count > 0)
                {
                    remoteRelation.Nodes2IDs = node2ids;
                    remoteRelation.InputEntityType = this.MemberInfoEntityType;
                }

            }
            return remoteRelation;
        }


    }
}
