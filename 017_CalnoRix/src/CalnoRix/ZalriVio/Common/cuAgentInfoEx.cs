using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// The agent information that a running agent gives on its own short-lived channel (the
    /// extended query), beside the channel's regular agent information.
    /// </summary>
    [DataContract]
    public class cuAgentInfoEx : cuAgentInfo
    {
    }
}
