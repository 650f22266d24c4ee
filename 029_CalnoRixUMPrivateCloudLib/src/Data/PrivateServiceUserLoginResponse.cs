/*
 * Result of a service-user login, holding the account, license, server name, environment id and
 * organization configuration. Two helpers project the account into OrganizationInfo and
 * UserAccount objects. Both helpers read ServiceUserAccount, so it must be set before either is
 * called.
 */
using UserManagement.DataContracts;
using License.WS.Shared.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateServiceUserLoginResponse : PrivateBaseResponse
    {
        [DataMember]
        public ServiceUserAccount ServiceUserAccount { get; set; }

        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string EnvironmentGuid { get; set; }

        [DataMember]
        public OrgConfigInfo OrgConfigInfo { get; set; }

        #region GetOrganization
        /// <summary>
        /// Copies only the organization id and name, and other OrganizationInfo members keep their
        /// defaults. It throws NullReferenceException when ServiceUserAccount is null.
        /// </summary>
        public OrganizationInfo GetOrganizationInfo()
        {
            return new OrganizationInfo
            {
                OrganizationId = this.ServiceUserAccount.OrganizationId,
                OrganizationName = this.ServiceUserAccount.OrgName
            };
        }
        #endregion

        #region GetUserAccount
        /// <summary>
        /// Builds a new UserAccount from only the user name and id, so setting fields on the result
        /// leaves ServiceUserAccount unchanged.
        /// </summary>
        public UserAccount GetUserAccount()
        {
            return new UserAccount
            {
                UserName = this.ServiceUserAccount.UserName,
                UserId = this.ServiceUserAccount.UserId
            };
        }
        #endregion        
    }
}
