/*
 * Marks an empty response type for data-contract serialization, adding no members to BaseResponse.
 */
using System.Runtime.Serialization;
namespace UserManagement.DataContracts
{
    [DataContract]
    public class InviteColleaguesResponse:BaseResponse
    {
    }
}
