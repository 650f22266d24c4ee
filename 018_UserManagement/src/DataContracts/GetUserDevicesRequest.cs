/*
 * Marks an empty request type for data-contract serialization; it adds no members to BaseRequest.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetUserDevicesRequest : BaseRequest
    {
    }
}
