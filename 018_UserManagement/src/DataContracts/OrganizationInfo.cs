/*
 * Describes one organization as a data contract: its ids, name, owner, screenshot restriction,
 * SAML flag, certificate thumbprint and an integer exposed as Lmr. Every property passes straight
 * through to a private field with no validation, so any member that is not set keeps its type's
 * default. A static StandAlone instance gives callers a ready-made organization named Standalone.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationInfo
    {
        /// <summary>
        /// Standalone Organization
        /// </summary>
        public static readonly OrganizationInfo StandAlone = new OrganizationInfo { OrganizationId = Guid.Empty, OrganizationName = "Standalone" };

        private Guid m_guidOrganizationID;
        [DataMember]
        public Guid OrganizationId
        {
            get { return m_guidOrganizationID; }
            set { m_guidOrganizationID = value; }
        }

        private Guid m_guidEnvironmentId;
        [DataMember]
        public Guid EnvironmentId
        {
            get { return m_guidEnvironmentId; }
            set { m_guidEnvironmentId = value; }
        }

        private string m_strOrganizaionName;
        [DataMember]
        public string OrganizationName
        {
            get { return m_strOrganizaionName; }
            set { m_strOrganizaionName = value; }
        }

        private ScreenshotRestriction m_screenshotRestriction;
        [DataMember]
        public ScreenshotRestriction ScreenshotRestriction
        {
            get { return m_screenshotRestriction; }
            set { m_screenshotRestriction = value; }
        }

        private string m_strOrganizationOwner;
        [DataMember]
        public string OrganizationOwner
        {
            get { return m_strOrganizationOwner; }
            set { m_strOrganizationOwner = value; }
        }

        private bool m_bIsSAML;
        [DataMember]
        public bool IsSAML
        {
            get { return m_bIsSAML; }
            set { m_bIsSAML = value; }
        }

        private string m_strCertificateThumbprint;
        [DataMember]
        public string CertificateThumbprint
        {
            get { return m_strCertificateThumbprint; }
            set { m_strCertificateThumbprint = value; }
        }

        private int m_iLogoutMessageRetentionInDays;
        /// <summary>
        /// This member is serialized under the property name Lmr. When it is unset, it reads zero.
        /// </summary>
        [DataMember]
        public int Lmr
        {
            get { return m_iLogoutMessageRetentionInDays; }
            set { m_iLogoutMessageRetentionInDays = value; }
        }
    }
}
