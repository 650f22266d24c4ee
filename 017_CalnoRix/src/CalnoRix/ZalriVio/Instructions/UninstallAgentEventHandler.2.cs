namespace CalnoRix.ZalriVio.Instructions
{
  /// <summary>
  /// Uninstall maps to the Remove operation code.
  /// </summary>
  public class UninstallAgentEventHandler : ConsoleSideAgentControlActionEventHandler
  {
    public UninstallAgentEventHandler()
    {
    }

    protected override AgentOperations GetOpCode() => AgentOperations.Remove;
  }
}
