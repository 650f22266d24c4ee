/*
 * Defines the serializable records exchanged with the SF sync code: GetUsageResponse carries a
 * list of UsageInfo rows, ADGuidAndSFId pairs a Guid with an SF object id, and the two
 * LeadConvertTo types hold the result of a lead conversion. Each class is marked for
 * DataContractSerializer through DataContract and DataMember, and for XmlSerializer through
 * XmlAttribute, so the same object can travel as a data contract or as flat XML attributes. In
 * SalesForceManager, GetUsageForSF returns the response, and WriteUsageResults, UpdateSFEnvIds,
 * UpdateSFUsersIds and the WriteConvertLeads methods take lists of these records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Envelope returned by SalesForceManager.GetUsageForSF.
    /// </summary>
    [DataContract]
    public class GetUsageResponse
    {
        public GetUsageResponse( )
        {
            // The list starts empty so code that builds a response can add rows at once.
            // DataContractSerializer does not run constructors, so after deserialization the list
            // is null if the payload has no UsageList member.
            UsageList = new List<UsageInfo>();
        }

        [DataMember]
        public List<UsageInfo> UsageList { get; set; }
    }

    /// <summary>
    /// Every member is both a DataMember and an XML attribute with the same name. The data contract
    /// name follows the property name, while the XML name is fixed by the attribute string, so
    /// renaming a property changes only the data contract name.
    /// </summary>
    [DataContract]
    public class UsageInfo
    {
        [DataMember]
        [XmlAttribute("SFEnvUserId")]
        public string SFEnvUserId { get; set; }

        [DataMember]
        [XmlAttribute("SFUserId")]
        public string SFUserId { get; set; }

        [DataMember]
        [XmlAttribute("SFEnvId")]
        public string SFEnvId { get; set; }

        [DataMember]
        [XmlAttribute("sAMAccountName")]
        public string sAMAccountName { get; set; }

        /// <summary>
        /// Value-type members such as this Guid, the DateTimes, the bool and the int counters
        /// cannot be null. An unset one serializes as its default: Guid.Empty, DateTime.MinValue,
        /// false or 0.
        /// </summary>
        [DataMember]
        [XmlAttribute("Org_guid")]
        public Guid Org_guid { get; set; }

        [DataMember]
        [XmlAttribute("User_guid")]
        public Guid User_guid { get; set; }

        [DataMember]
        [XmlAttribute("SnapshotDate")]
        public DateTime SnapshotDate { get; set; }

        [DataMember]
        [XmlAttribute("CheckInType")]
        public string CheckInType { get; set; }

        [DataMember]
        [XmlAttribute("TableVersion")]
        public string TableVersion { get; set; }

        [DataMember]
        [XmlAttribute("LogonCount")]
        public int LogonCount { get; set; }

        [DataMember]
        [XmlAttribute("MaxCountGPServers")]
        public int MaxCountGPServers { get; set; }

        [DataMember]
        [XmlAttribute("LastCountGPServers")]
        public int LastCountGPServers { get; set; }

        [DataMember]
        [XmlAttribute("MaxCountSessions")]
        public int MaxCountSessions { get; set; }

        [DataMember]
        [XmlAttribute("LastCountSessions")]
        public int LastCountSessions { get; set; }

        [DataMember]
        [XmlAttribute("MaxCountTerminalServers")]
        public int MaxCountTerminalServers { get; set; }

        [DataMember]
        [XmlAttribute("LastCountTerminalServers")]
        public int LastCountTerminalServers { get; set; }

        [DataMember]
        [XmlAttribute("MaxCountWokStations")]
        public int MaxCountWokStations { get; set; }

        [DataMember]
        [XmlAttribute("LastCountWokStations")]
        public int LastCountWokStations { get; set; }

        [DataMember]
        [XmlAttribute("CrossedLicenseRestrictionCount")]
        public int CrossedLicenseRestrictionCount { get; set; }

        [DataMember]
        [XmlAttribute("UsedActionsCount")]
        public int UsedActionsCount { get; set; }

        [DataMember]
        [XmlAttribute("UsedControllersCount")]
        public int UsedControllersCount { get; set; }

        [DataMember]
        [XmlAttribute("Env_guid")]
        public Guid Env_guid { get; set; }

        [DataMember]
        [XmlAttribute("ApplicationUsageTime")]
        public int ApplicationUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("TotalUsageTime")]
        public int TotalUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("ForegroundUsageTime")]
        public int ForegroundUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("IdleUsageTime")]
        public int IdleUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("UserApplicationUsageTime")]
        public int UserApplicationUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("UserTotalUsageTime")]
        public int UserTotalUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("UserForegroundUsageTime")]
        public int UserForegroundUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("UserIdleUsageTime")]
        public int UserIdleUsageTime { get; set; }

        [DataMember]
        [XmlAttribute("IsUserLicenced")]
        public bool IsUserLicenced { get; set; }

        [DataMember]
        [XmlAttribute("EnvLicenseType")]
        public string EnvLicenseType { get; set; }

        [DataMember]
        [XmlAttribute("ActiveFormCount")]
        public int ActiveFormCount { get; set; }

        [DataMember]
        [XmlAttribute("RetentionTime")]
        public DateTime RetentionTime { get; set; }

        [DataMember]
        [XmlAttribute("FailureCount")]
        public int FailureCount { get; set; }


        [DataMember]
        [XmlAttribute("LastStatus")]
        public string LastStatus { get; set; }

        [DataMember]
        [XmlAttribute("LastMessage")]
        public string LastMessage { get; set; }

    }

    /// <summary>
    /// Pairs a Guid with an SF object id. Lists of these are what UpdateSFEnvIds and
    /// UpdateSFUsersIds hand to the database helper.
    /// </summary>
    [DataContract]
    public class ADGuidAndSFId
    {
        [DataMember]
        [XmlAttribute("ADGuid")]
        public Guid ADGuid { get; set; }

        [DataMember]
        [XmlAttribute("SFObjectId")]
        public string SFObjectId { get; set; }


    }
/// <summary>
/// Lead conversion record, passed in lists to WriteConvertLeadsFailed, holding a message alongside
/// the two ids.
/// </summary>
[DataContract]
    public class LeadConvertToAccount
    {
        [DataMember]
        [XmlAttribute("SFAccountId")]
        public string SFAccountId { get; set; }

        [DataMember]
        [XmlAttribute("SFLeadId")]
        public string SFLeadId { get; set; }

        [DataMember]
        [XmlAttribute("LastMessage")]
        public string LastMessage { get; set; }
    }
    /// <summary>
    /// Same shape as LeadConvertToAccount but with a contact id; lists of it go to
    /// WriteConvertLeadsToContactFailed.
    /// </summary>
    [DataContract]
    public class LeadConvertToContact
    {
        [DataMember]
        [XmlAttribute("SFContactId")]
        public string SFContactId { get; set; }

        [DataMember]
        [XmlAttribute("SFLeadId")]
        public string SFLeadId { get; set; }

        [DataMember]
        [XmlAttribute("LastMessage")]
        public string LastMessage { get; set; }
    }
}
