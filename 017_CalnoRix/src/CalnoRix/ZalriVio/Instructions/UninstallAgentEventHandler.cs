/*
 * Agent control handler whose actions carry the Remove operation code in their opCode property.
 */
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class UninstallAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public UninstallAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.Remove;
        }
    }
}
