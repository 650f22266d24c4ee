/*
 * Response adding one boolean to BaseResponse: whether the requested account name is free.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class IsAccountNameAvailableResponse : BaseResponse
    {
        [DataMember]
        public bool bIsAccountNameAvailable { get; set; }
    }
}
