/*
 * Agent control handler whose actions carry the Start operation code in their opCode property.
 */
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public StartAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.Start;
        }
    }
}
