/*
 * Adds record-keeping fields to CreateLicenseRequest: record and retention times, plus the last
 * status, message and failure count.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// This class holds one license that may be created
    /// </summary>
    [DataContract]
    public class LicenseInfo : CreateLicenseRequest
    {
        /// <summary>
        /// These use the same names as on LeadInfo, so both record types carry matching tracking
        /// fields.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public DateTime RecordTime { get; set; }
        [DataMember()]
        [XmlAttribute()]
        public DateTime RetentionTime { get; set; }
        
        /// <summary>
        /// This count is zero until it is set.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        public int FailureCount { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string LastStatus { get; set; }

        [DataMember()]
        [XmlAttribute()]
        public string LastMessage { get; set; }
    }
}
