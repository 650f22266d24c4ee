using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class defines an Contact Info of SF
    /// </summary>
    [DataContract]
    public class ContactInfo : CreateContactRequest
    {
        /// <summary>
        /// Row ID of this failed contacts
        /// </summary>
        [XmlAttribute("RowId"), DataMember]
        public Guid RowId { get; set; }
        /// <summary>
        /// When the failure has occurred
        /// </summary>
        [DataMember, XmlAttribute("RecordTime")]
        public DateTime RecordTime { get; set; }
        /// <summary>
        /// Until when, we need to retry for this failure
        /// </summary>
        [DataMember, XmlAttribute("RetentionTime")]
        public DateTime RetentionTime { get; set; }
        /// <summary>
        /// Failure count so far
        /// </summary>
        [DataMember, XmlAttribute("FailureCount")]
        public int FailureCount { get; set; }
        /// <summary>
        /// Last failure status
        /// </summary>
        [XmlAttribute("LastStatus"), DataMember]
        public string LastStatus { get; set; }
        /// <summary>
        /// Last failure message
        /// </summary>
        [XmlAttribute("LastMessage"), DataMember]
        public string LastMessage { get; set; }
        /// <summary>
        /// Contact Snapshot at time
        /// </summary>
        [DataMember, XmlAttribute("SnapshotDate")]
        public DateTime SnapshotDate { get; set; }
        /// <summary>
        /// Contact type
        /// </summary>
        [XmlAttribute("CheckInType"), DataMember]
        public string CheckInType { get; set; }
    }
}
