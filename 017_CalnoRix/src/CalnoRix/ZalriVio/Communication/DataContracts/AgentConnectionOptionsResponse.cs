using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The agent took the new connection options; the answer carries nothing else.
    /// </summary>
    [DataContract]
    public class AgentConnectionOptionsResponse
    {
    }
}
