/*
 * Returned by UMPrivateCloudClient.UpdateUserDetails; declares nothing beyond what
 * PrivateBaseResponse already provides.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{

    [DataContract]
    public class PrivateUpdateUserDetailsResponse : PrivateBaseResponse
    {
        public PrivateUpdateUserDetailsResponse()
        {
        }

    }

}
