using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The agent's answer to a status query on its channel.
    /// </summary>
    [DataContract]
    public class AgentStatusResponse
    {
    }
}
