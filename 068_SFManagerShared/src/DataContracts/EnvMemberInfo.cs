/*
 * Extends the environment-member connection request with the same tracking fields that AccountInfo
 * has: a row id, record and retention times, a failure count, and the last status and message.
 * GetEnvMembersResponse returns lists of this type.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class EnvMemberInfo : CreateEnvMemberConnectionRequest
    {
        /// <summary>
        /// An unset RowId serializes as Guid.Empty, not as a missing attribute.
        /// </summary>
        [DataMember, XmlAttribute("RowId")]
        public Guid RowId { get; set; }
        [DataMember, XmlAttribute("RecordTime")]
        public DateTime RecordTime { get; set; }
        [DataMember, XmlAttribute("RetentionTime")]
        public DateTime RetentionTime { get; set; }
        [DataMember, XmlAttribute("FailureCount")]
        public Int32 FailureCount { get; set; }
        [DataMember, XmlAttribute("LastStatus")]
        public String LastStatus { get; set; }
        [DataMember, XmlAttribute("LastMessage")]
        public String LastMessage { get; set; }
    }
}
