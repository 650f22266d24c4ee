/*
 * Serializable response with no members of its own; it carries only what BaseResponse defines.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ChangeStatusResponse : BaseResponse
    {
    }
}
