/*
 * Describes an account to create: DRID, name, org list, environment id, creation and expiration
 * dates, two licensing flags, usage counters, an SF object id and a CreateNew flag. Each property
 * has both a DataMember and a named XmlAttribute, so both serializers see the same flat set of
 * values. AccountInfo derives from it, so every member here also appears on account records.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class CreateAccountResquest
    {
        [DataMember, XmlAttribute("DRID")]
        public Int32 DRID { get; set; }
        [DataMember, XmlAttribute("AccountName")]
        public String AccountName { get; set; }
        [DataMember, XmlAttribute("OrgsList")]
        public String OrgsList { get; set; }
        /// <summary>
        /// DateTime is a value type, so a date that was never set serializes as DateTime.MinValue
        /// rather than being omitted.
        /// </summary>
        [DataMember, XmlAttribute("WhenCreated")]
        public DateTime WhenCreated { get; set; }
        [DataMember, XmlAttribute("EnvGuid")]
        public Guid EnvGuid { get; set; }
        [DataMember, XmlAttribute("ExpirationDate")]
        public DateTime ExpirationDate { get; set; }
        [DataMember, XmlAttribute("TrialExpirationDate")]
        public DateTime TrialExpirationDate { get; set; }
        [DataMember, XmlAttribute("IsLimitByCUUSers")]
        public Boolean IsLimitByCUUSers { get; set; }
        [DataMember, XmlAttribute("EnforceSingleNTAccountPerUserEnv")]
        public Boolean EnforceSingleNTAccountPerUserEnv { get; set; }
        /// <summary>
        /// These usage counters are plain Int32 values with no unit or bound stated in this type,
        /// and they are zero when not set.
        /// </summary>
        [DataMember, XmlAttribute("LogonCount")]
        public Int32 LogonCount { get; set; }
        [DataMember, XmlAttribute("ApplicationUsageTime")]
        public Int32 ApplicationUsageTime { get; set; }
        [DataMember, XmlAttribute("TotalUsageTime")]
        public Int32 TotalUsageTime { get; set; }
        [DataMember, XmlAttribute("ForegroundUsageTime")]
        public Int32 ForegroundUsageTime { get; set; }
        [DataMember, XmlAttribute("IdleUsageTime")]
        public Int32 IdleUsageTime { get; set; }
        [DataMember, XmlAttribute("SFObjectId")]
        public String SFObjectId { get; set; }
        /// <summary>
        /// Stays false when not set or when the member is missing from the incoming data.
        /// </summary>
        [DataMember, XmlAttribute("CreateNew")]
        public Boolean CreateNew { get; set; }
    }
}
