using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{

    /// <summary>
    /// Numbering starts at 1, so a default of zero matches no named member.
    /// </summary>
    [DataContract]
    public enum AgentConfigurationType
    {
        /// <summary>
        /// Each value is an explicit integer; renumbering would change how an existing stored or
        /// exchanged value is read.
        /// </summary>
        [EnumMember]
        ProcessReductionConfiguration = 1,
        [EnumMember]
        ServiceConfiguration = 2,
        [EnumMember]
        OutboundConnectionConfiguration = 3,
        [EnumMember]
        ChromiumDataCollectionConfiguration = 4
    }
}
