/*
 * Agent control handler whose operation code requests the Stop agent operation.
 */
namespace CalnoRix.ZalriVio.Instructions
{
  public class StopAgentEventHandler : ConsoleSideAgentControlActionEventHandler
  {
    public StopAgentEventHandler()
    {
    }

    protected override AgentOperations GetOpCode() => AgentOperations.Stop;
  }
}
