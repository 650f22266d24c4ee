/*
 * Agent control handler whose operation code requests the Start agent operation.
 */
namespace CalnoRix.ZalriVio.Instructions
{
  public class StartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
  {
    public StartAgentEventHandler()
    {
    }

    protected override AgentOperations GetOpCode() => AgentOperations.Start;
  }
}
