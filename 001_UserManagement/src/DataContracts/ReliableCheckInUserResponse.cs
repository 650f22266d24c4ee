/*
 * Adds no members, so callers read only the inherited error and message fields.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ReliableCheckInUserResponse : BaseResponse
    {
        public ReliableCheckInUserResponse()
        {
            
        }
    }
}
