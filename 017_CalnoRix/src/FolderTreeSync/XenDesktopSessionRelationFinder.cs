/*
 * Builds a relation for a XDSession record when Session is requested, and returns null otherwise.
 * The session id is read from the record's "XDSessionUUID" property and placed under the local
 * node id.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.Services;
using System.Collections.Generic;

namespace FolderTreeSync
{

    /// <summary>
    /// Maps a XenDesktop session to its session UUID on the local node, asked for as a
    /// Session.
    /// </summary>
    class XenDesktopSessionRelationFinder : RemoteRelationFinderAbs
    {
        public XenDesktopSessionRelationFinder()
        {
        }

        private bool IsValid(paRecord record, eEntityType atomic)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.XDSession && atomic == eEntityType.Session)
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

            // A record that is not a paXDSessionRecord leaves sessionUUID empty, so the result is
            // empty.
            paXDSessionRecord sessionRecord = record as paXDSessionRecord;
            string sessionUUID = string.Empty;

            if (sessionRecord != null)
            {
                sessionUUID = sessionRecord.GetPropertyData<string>("XDSessionUUID");
            }

            // A null or empty UUID gives an empty relation with the default type, not Session.
            // Example: UUID "u1" with local node "L" gives {"L":["u1"]}.
            if (!string.IsNullOrEmpty(sessionUUID))
            {
                node2ids.Add(this.LocalID, new List<string> { sessionUUID });

                if (node2ids.Count > 0)
                {
                    remoteRelation.Nodes2IDs = node2ids;
                    remoteRelation.InputEntityType = eEntityType.Session;
                }
            }

            return remoteRelation;
        }
    }
}
