/*
 * Reply to a status change; it adds no members to BaseResponse.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ChangeStatusResponse : BaseResponse
    {
        public ChangeStatusResponse() : base() { }
    }
}
