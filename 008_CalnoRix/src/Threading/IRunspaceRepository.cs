namespace CalnoRix.Threading
{
    /// <summary>
    /// The runspaces that RunspaceFactory made and that are not yet disposed.
    /// </summary>
    public interface IRunspaceRepository
    {
        Runspace[] GetRunspaces();
    }
}
