namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Gives the checks run on an action request's subjects and on each atomic action.
    /// </summary>
    public interface IActionApiValidationHandlerFactory
    {
        IActionApiValidationHandler GetSubjectValidationHandler();

        IActionApiValidationHandler GetAtomicEntityPermissionHandler();
    }
}
