/*
 * Names three kinds of change, add, update and delete, each marked for data-contract
 * serialization.
 */
using System.Runtime.Serialization;

namespace AwsAccessor.Collectors.Base
{
    public enum AwsChangesType
    {
        [EnumMember]
        Add,
        [EnumMember]
        Update,
        [EnumMember]
        Delete
    }
}
