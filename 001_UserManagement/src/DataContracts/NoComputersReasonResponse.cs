/*
 * Response that adds no members of its own to BaseResponse.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class NoComputersReasonResponse : BaseResponse
    {
        public NoComputersReasonResponse()
            : base()
        {

        }
    }
}
