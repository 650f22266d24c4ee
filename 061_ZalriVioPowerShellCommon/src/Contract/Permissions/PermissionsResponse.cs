/*
 * Reports the result of a permissions call as an integer ErrorCode plus ErrorMessage text.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions
{
    [DataContract]
    public class PermissionsResponse
    {
        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
