using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>
    /// What one change to an association's members did: the association, its local and remote
    /// member records, the incoming members counted per node, and the member counts added or
    /// removed, so that the change can be committed or undone.
    /// </summary>
    public class AssociationChanges
    {
        public AssociationRecord Association { get; set; }

        public List<paRecord> LocalRecords { get; set; }

        public List<paRecord> RemoteRecords { get; set; }

        public List<AssociationIdInfo> MemberIds { get; set; }

        public List<AssociationIdInfo> DetachedMembers { get; set; }

        /// <summary>
        /// Remote members per node ID.
        /// </summary>
        public Dictionary<string, int> IncomingPerNode { get; set; }

        public int LocalMembersCount { get; set; }

        public int RemoteMembersCount { get; set; }

        public int LocalRemovedCount { get; set; }

        public int RemoteRemovedCount { get; set; }
    }
}
