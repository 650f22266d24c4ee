/*
 * Data-contract enum of four operations; without explicit values Shutdown is 0, Reboot 1,
 * Hibernate 2 and Abort 3, and EnumMember serializes each by name.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{

    [DataContractAttribute()]
    public enum shutdownOperation
    {
        [EnumMember()]
        Shutdown,

        [EnumMember()]
        Reboot,

        [EnumMember()]
        Hibernate,

        [EnumMember()]
        Abort,
    }
}
