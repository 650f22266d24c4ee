/*
 * Sends a domain collection, environment hash information and a user id as a request data
 * contract, each stored and returned unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationRequest
    {

        private DomainInfoCollection m_domains;
        [DataMember]
        public DomainInfoCollection Domains
        {
            get { return m_domains; }
            set { m_domains = value; }
        }

        private EnvironmentHashInfo m_environmentHashInfo;
        /// <summary>
        /// The member travels under the name oEnvironmentHashInfo, so renaming the property changes
        /// the wire contract.
        /// </summary>
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return m_environmentHashInfo; }
            set { m_environmentHashInfo = value; }
        }

        private Guid m_userId;
        [DataMember]
        public Guid UserId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

    }
}
