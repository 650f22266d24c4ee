/*
 * Agent control handler whose actions carry the Restart operation code in their opCode property.
 */
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RestartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public RestartAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.Restart;
        }
    }
}
