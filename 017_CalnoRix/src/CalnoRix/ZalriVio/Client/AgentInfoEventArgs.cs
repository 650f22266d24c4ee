using System.ComponentModel;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Carries the info an agent gave about itself when its channel opened. A handler may set
    /// Cancel to refuse the connection (for example when one to the same machine already exists).
    /// </summary>
    public class AgentInfoEventArgs : CancelEventArgs
    {
        public AgentInfoEventArgs(cuAgentInfo agentInfo)
        {
            AgentInfo = agentInfo;
        }

        public cuAgentInfo AgentInfo { get; private set; }
    }
}
