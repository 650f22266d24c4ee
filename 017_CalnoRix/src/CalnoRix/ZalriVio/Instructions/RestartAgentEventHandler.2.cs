/*
 * Agent control handler whose operation code requests the Restart agent operation.
 */
namespace CalnoRix.ZalriVio.Instructions
{
  public class RestartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
  {
    public RestartAgentEventHandler()
    {
    }

    protected override AgentOperations GetOpCode() => AgentOperations.Restart;
  }
}
