/*
 * Reply carrying a user group collection along with the inherited error and message fields.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class UserGroupCollectionResponse : BaseResponse
    {
        public UserGroupCollectionResponse()
        {
            
        }
        [DataMember]
        public UserGroupCollection oUserGroupCollection { get; set; }
    }
}
