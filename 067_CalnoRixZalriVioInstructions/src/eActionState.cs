using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Where an action is in its run; an action starts Waiting and ends Done, whatever its result.
    /// </summary>
    [DataContract]
    public enum eActionState
    {
        [EnumMember]
        Waiting = 0,
        [EnumMember]
        InProgress = 1,
        [EnumMember]
        Done = 2
    }
}
