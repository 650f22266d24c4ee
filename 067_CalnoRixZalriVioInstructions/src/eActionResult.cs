using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// How an action ended; None (also called Unset) until it has a result.
    /// </summary>
    [DataContract]
    public enum eActionResult
    {
        [EnumMember]
        None = 0,
        Unset = None,
        [EnumMember]
        Success = 1,
        [EnumMember]
        Warning = 2,
        [EnumMember]
        Error = 3,
        [EnumMember]
        CompleteWithError = 4,
        [EnumMember]
        Aborted = 5
    }
}
