/*
 * One access entry: an operation id and whether that operation is allowed.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions.Data
{
    [DataContract]
    public class PermissionAce
    {
        [DataMember]
        public string OperationId { get; set; }

        [DataMember]
        public bool Allow { get; set; }
    }
}
