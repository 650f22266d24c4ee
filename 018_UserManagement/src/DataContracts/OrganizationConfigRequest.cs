/*
 * Carries an organization id together with a user's e-mail, user name and password as a request
 * data contract. Each property stores and returns its value unchanged. The cuAttributes markers on
 * EMail and UserName are passive metadata and have an effect only where other code reads them.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using UserManagement.DataContracts;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class OrganizationConfigRequest
    {
        private Guid m_guidOrganizationID;
        [DataMember]
        public Guid OrganizationId
        {
            get { return m_guidOrganizationID; }
            set { m_guidOrganizationID = value; }
        }

        private String m_strEMail;
        [DataMember]
        [cuAttributes.LDAPQueryText]
        [cuAttributes.Email]
        public String EMail
        {
            get { return m_strEMail; }
            set { m_strEMail = value; }
        }

        private String m_strUserName;
        [DataMember]
        [cuAttributes.LDAPQueryText]
        public String UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        private SecureString m_secureString;
        /// <summary>
        /// The getter hands back the same SecureString instance it was given, so disposing it
        /// through any reference disposes the request's password.
        /// </summary>
        [DataMember]
        public SecureString Password
        {
            get { return m_secureString; }
            set { m_secureString = value; }
        }
        /// <summary>
        /// Empty Contructor
        /// </summary>
        public OrganizationConfigRequest()
        {
        }


    }
}
