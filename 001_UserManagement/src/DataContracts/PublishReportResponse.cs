/*
 * Serializable response with no members of its own beyond those BaseResponse defines.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class PublishReportResponse : BaseResponse
    {
    }
}
