/*
 * Describes a role member by security identifier, with a display name alongside.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Permissions.Data
{
    [DataContract]
    public class PrincipleDescriptor
    {
        [DataMember]
        public string SecurityIdentifier { get; set; }

        [DataMember]
        public string DisplayName { get; set; }
    }
}
