/*
 * Data contract enum of shutdown progress states, numbered by position from Success 0 to Warning
 * 8.
 */
using System.Runtime.Serialization;

namespace paConsole.UI.ActionsUIComponents
{
    [DataContract]
    public enum PsShutdownStatus
    {
        [EnumMember]
        Success,
        [EnumMember]
        Executing,
        [EnumMember]
        CopyingFiles,
        [EnumMember]
        Connecting,
        [EnumMember]
        Waiting,
        [EnumMember]
        StartingAgent,
        [EnumMember]
        Error,
        [EnumMember]
        Aborting,
        /// <summary>
        /// Warning has no EnumMember attribute, so the data contract serializer does not count it
        /// among this enum's contract values.
        /// </summary>
        Warning,
    }
}
