/*
 * Response to a report publish; it adds no members beyond PrivateBaseResponse.
 */
using UserManagement.DataContracts;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivatePublishReportResponse : PrivateBaseResponse
    {
    }
}
