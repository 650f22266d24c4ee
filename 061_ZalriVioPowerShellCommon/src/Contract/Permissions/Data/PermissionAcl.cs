/*
 * Groups PermissionAce entries under one folder id, forming the per-folder rules in
 * PolicyRoleDescriptor.Acls.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions.Data
{
    [DataContract]
    public class PermissionAcl
    {
        [DataMember]
        public string FolderId { get; set; }

        [DataMember]
        public PermissionAce[] Entries { get; set; }
    }
}
