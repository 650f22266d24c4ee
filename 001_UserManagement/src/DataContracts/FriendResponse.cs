/*
 * Adds no members, so only the base response's error and message fields are serialized.
 */
using System.ServiceModel;
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class FriendResponse : BaseResponse
    {
        public FriendResponse()
        {
            
        }
    }
}
