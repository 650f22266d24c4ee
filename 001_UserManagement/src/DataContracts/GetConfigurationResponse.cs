/*
 * Response carrying an OrgConfigInfo on top of what BaseResponse defines.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetConfigurationResponse : BaseResponse
    {
        /// <summary>
        /// DataContractSerializer skips constructors, so this non-null default holds only for
        /// locally created instances.
        /// </summary>
        public GetConfigurationResponse()
        {
            OrgConfigInfo = new UserManagement.DataContracts.Organization.OrgConfigInfo();
        }

        [DataMember]
        public DataContracts.Organization.OrgConfigInfo OrgConfigInfo { get; set; }
    }
}
