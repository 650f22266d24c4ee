namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Finds the interaction handler of an instruction: the console's or the monitor's, as the
    /// engine that starts registers it with the service director.
    /// </summary>
    public interface IActionInteractionActivityManager
    {
        IActionInteractionHandler GetActionInteractionHandler(string instructionId);
    }
}
