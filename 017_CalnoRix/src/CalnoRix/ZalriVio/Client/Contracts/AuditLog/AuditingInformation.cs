using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Contracts.AuditLog
{
    /// <summary>
    /// What an action is audited against: the target record, the activity and its details. A record
    /// fills it when it builds an action; the auditing manager adds the executing computer and the
    /// audit entry is made from it.
    /// </summary>
    [DataContract]
    public class AuditingInformation
    {
        [DataMember]
        public string RecordId { get; set; }

        [DataMember]
        public string RecordTable { get; set; }

        [DataMember]
        public string TargetObjectGuid { get; set; }

        [DataMember]
        public string TargetFolderpath { get; set; }

        [DataMember]
        public string TargetName { get; set; }

        [DataMember]
        public string TargetType { get; set; }

        [DataMember]
        public string Activity { get; set; }

        [DataMember]
        public bool IsShouldAudit { get; set; }

        [DataMember]
        public string SAgentId { get; set; }

        [DataMember]
        public string ExecutingComputer { get; set; }

        [DataMember]
        public Dictionary<string, string> Details { get; set; }

        [DataMember]
        public List<string> Arguments { get; set; }
    }
}
