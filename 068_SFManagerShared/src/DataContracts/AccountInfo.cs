/*
 * Extends the account-creation request with per-record tracking data: a row id, record and
 * retention times, a failure count, and the last status and message. It also adds a snapshot date,
 * a check-in type and a lead object id. Every property carries both a DataMember and a named
 * XmlAttribute, so the same flat shape works with data contract serialization and with
 * XmlSerializer.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Inherits every DataMember of CreateAccountResquest, so a serialized instance carries the
    /// request fields and these tracking fields together.
    /// </summary>
    [DataContract]
    public class AccountInfo : CreateAccountResquest
    {
       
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
        [DataMember, XmlAttribute("SnapshotDate")]
        public DateTime SnapshotDate { get; set; }
        [DataMember, XmlAttribute("CheckInType")]
        public String CheckInType { get; set; }
        [DataMember, XmlAttribute("SFLeadToConvertObjectId")]
        public String SFLeadToConvertObjectId { get; set; }
    }
}
