/*
 * Returned by UMPrivateCloudClient.SetOrganizationConfiguration; adds no members beyond those
 * inherited from PrivateBaseResponse.
 */
using UserManagement.DataContracts.Organization;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateSetOrgConfigResponse : PrivateBaseResponse
    {
        public PrivateSetOrgConfigResponse()
        {
        }
    }


}
