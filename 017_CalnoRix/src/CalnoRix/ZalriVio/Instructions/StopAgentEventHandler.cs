/*
 * Agent control handler whose actions carry the Stop operation code in their opCode property.
 */
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StopAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public StopAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.Stop;
        }
    }
}
