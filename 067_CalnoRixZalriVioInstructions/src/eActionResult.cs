using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// How an action ended; None until it has a result, Unset when its handler gave none.
    /// </summary>
    [DataContract]
    public enum eActionResult
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Unset = 1,
        [EnumMember]
        Success = 2,
        [EnumMember]
        Warning = 3,
        [EnumMember]
        Error = 4,
        [EnumMember]
        CompleteWithError = 5,
        [EnumMember]
        Aborted = 6
    }
}
