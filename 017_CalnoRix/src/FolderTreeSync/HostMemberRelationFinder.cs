/*
 * Finds the related member for a XenDesktopComputer record. The requested type only has to be one
 * of five accepted types. The member actually looked up is the fixed type given to the
 * constructor, through the base class's association lookup.
 */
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
    class HostMemberRelationFinder: RemoteRelationFinderAbs
    {
        /// <summary>
        /// The entity type to look up, fixed per instance. It also becomes the result's
        /// InputEntityType.
        /// </summary>
        private eEntityType MemberInfoEntityType;
        public HostMemberRelationFinder(eEntityType entityType)
        {
            this.MemberInfoEntityType =entityType;
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.XenDesktopComputer && ( atomic == eEntityType.XDAppLib || atomic == eEntityType.Machine || atomic == eEntityType.XenAppServer ||
                    atomic == eEntityType.XenAppFarm || atomic == eEntityType.XenDesktopDeliveryGroup))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the record or requested type is not accepted. Otherwise the lookup
        /// uses MemberInfoEntityType, not atomic.
        /// </summary>
        public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
        {
            if (!IsValid(record, atomic))
            {
                return null;
            }
            return InternalFindRemoteRelation(record, this.MemberInfoEntityType);
        }


    }
}
