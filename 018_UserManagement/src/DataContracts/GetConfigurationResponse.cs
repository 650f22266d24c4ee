/*
 * Holds the answer to a configuration request as a data contract. It carries organization
 * settings, key bytes, the owner and user list, reporting permissions, upload statistics, two URLs
 * and several authentication results. Each member is a plain get/set pair over a field or an
 * auto-property, with no checks or conversions, so whatever the producer assigns is exactly what
 * gets serialized. The constructor is the only code that gives a member a non-default value.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// [DataContract] makes serialization opt-in: only members marked [DataMember] are sent, so the
    /// private fields travel only through their properties.
    /// </summary>
    [DataContract]
    public class GetConfigurationResponse : BaseResponse
    {
        /// <summary>
        /// Backs OrgConfigInfo, which the constructor sets to a new instance, so a response built
        /// locally never starts with it null.
        /// </summary>
        private OrgConfigInfo m_config;
        //InfraVerified Keys
        private byte[] m_InfraVerifiedKeys;
        private UserMonitorInfo m_OrganizationOwnerInfo;
        private OrgUsersCollection m_OrgUsers;
        private HistoricalReportingPermissions m_HRPermissions;
        /// <summary>
        /// The type is fully qualified because this file has no using directive for the
        /// LibUserManagement namespace.
        /// </summary>
        private LibUserManagement.DataContracts.Organization.DataUploadStatistics m_DataUploadStatistics;
        /// <summary>
        /// This initializer and the two below match the CLR defaults, so an unset flag reads false,
        /// the count zero and the URL null.
        /// </summary>
        private bool m_bWasDataImported = false;

        /// <summary>
        /// Number of reports available for this organization
        /// </summary>
        private int m_iAvailableReportsCount = 0;

        private string m_strRealTimeStatsUrl = null;

        /// <summary>
        /// Centralized audit URL
        /// </summary>
        private String m_strCentralizedAuditURL;
		/// <summary>
        /// Constructor
        /// </summary>
        public GetConfigurationResponse()
        {
            // DataContractSerializer does not run this constructor when it deserializes, so on the
            // receiving side OrgConfigInfo holds whatever the payload carried, which can be null.
            this.OrgConfigInfo = new OrgConfigInfo();
        }
        
        /// <summary>
        /// Getter/Setter for Configuration Information
        /// </summary>
        [DataMember]
        public OrgConfigInfo OrgConfigInfo
        {
            get { return m_config; }
            set { m_config = value; }
        }

        /// <summary>
        /// Getter/Setter for UserKey
        /// </summary>
        [DataMember]
        public byte[] UserKey
        {
            // The member is serialized as UserKey, the property name, not under its field's name.
            // The getter returns the stored array itself, so a caller that changes its bytes
            // changes the response's data too.
            get { return m_InfraVerifiedKeys; }
            set { m_InfraVerifiedKeys = value; }
        }

        [DataMember]
        public UserMonitorInfo OrganizationOwner
        {
            get { return m_OrganizationOwnerInfo; }
            set { m_OrganizationOwnerInfo = value; }
        }

        [DataMember]
        public OrgUsersCollection OrgUsers
        {
            get { return m_OrgUsers; }
            set { m_OrgUsers = value; }
        }

        [DataMember]
        public HistoricalReportingPermissions HRPermissions
        {
            get { return m_HRPermissions; }
            set { m_HRPermissions = value; }
        }

        [DataMember]
        public LibUserManagement.DataContracts.Organization.DataUploadStatistics DataUploadStatistics
        {
            get { return m_DataUploadStatistics; }
            set { m_DataUploadStatistics = value; }
        }

        [DataMember]
        public bool WasDataImported
        {
            get { return m_bWasDataImported; }
            set { m_bWasDataImported = value; }
        }

        /// <summary>
        /// Getter/Setter for Number of Reports Available
        /// </summary>
        [DataMember]
        public int ReportsAvailableCount
        {
            get { return m_iAvailableReportsCount; }
            set { m_iAvailableReportsCount = value; }
        }
        /// <summary>
        /// Sets/Gets RealTimeStatus Url
        /// </summary>
        [DataMember]
        public string RealTimeStatsUrl
        {
            get { return m_strRealTimeStatsUrl; }
            set { m_strRealTimeStatsUrl = value; }
        }
		/// <summary>
        /// Sets/Gets CentralizedAudit Url
        /// </summary>
        [DataMember]
        public String CentralizedAuditURL
        {
            get
            {
               return  m_strCentralizedAuditURL;
            }
            set
            {
                m_strCentralizedAuditURL = value;
            }
        }
        /// <summary>
        /// Gets/Sets SAML Flag
        /// </summary>
        [DataMember]
        public bool IsSAML { get; set; }
        /// <summary>
        /// JwtToken and the auto-properties after it have no initializer, so they hold null, false
        /// or zero until the producer sets them.
        /// </summary>
        [DataMember]
        /// <summary>
        /// Gets/Sets JwtAuthenticationToken
        /// </summary>
        public string JwtToken { get; set; }
        /// <summary>
        /// Gets/Sets TrustSuccessProperty
        /// </summary>
        [DataMember]
        public bool TrustSuccess { get; set; }

        /// <summary>
        /// The organization permissions for the agent.
        /// </summary>
        [DataMember]
        public MultiOrgPermissions OrganizationPermissions { get; set; }

        /// <summary>
        /// Machine Authentication Key
        /// </summary>
        [DataMember]
        public byte[] Mak { get; set; }

        /// <summary>
        /// New Organization Id
        /// </summary>
        [DataMember]
        public string OrganizationId { get; set; }


        /// <summary>
        /// Organization GUID from InfraManager
        /// </summary>
        [DataMember]
        public string OrgInfraGuid { get; set; }


        /// <summary>
        /// The nested log-in response is serialized along with the rest of this object, or as a nil
        /// element when it is left unset.
        /// </summary>
        [DataMember]
        public ApplicationLogInResponse ApplicationLogInResponse { get; set; }
    }
}
