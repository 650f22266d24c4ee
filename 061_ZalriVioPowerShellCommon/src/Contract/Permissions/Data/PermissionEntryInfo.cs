/*
 * Holds the id, name and group of a permission entry, serialized as a data contract by property
 * name.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions.Data
{
    [DataContract]
    public class PermissionEntryInfo
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Group { get; set; }
    }
}
