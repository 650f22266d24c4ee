/*
 * Reports the outcome of an organization configuration request as a data contract: whether
 * authentication passed, a message and the organization's configuration. Unlike the other
 * responses here, it does not derive from BaseResponse, so it carries only these three members.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationConfigResponse 
    {
        private bool m_bIsAuthenticated;
        [DataMember]
        public bool IsAuthenticated
        {
            get { return m_bIsAuthenticated; }
            set { m_bIsAuthenticated = value; }
        }

        private string m_strAuthMessage;
        [DataMember]
        public string AuthMessage
        {
            get { return m_strAuthMessage; }
            set { m_strAuthMessage = value; }
        }


        private OrganizationConfig m_orgConfig;
        [DataMember]
        public OrganizationConfig OrganizationConfig
        {
            get { return m_orgConfig; }
            set { m_orgConfig = value; }
        }
    }
}
