namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    /// <summary>
    /// Lower-case member names; renaming them changes their string form.
    /// </summary>
    public enum InstanceState
    {
        pending,
        running,
        rebooting,
        stopping,
        stopped,
        shuttingDown,
        terminated
    }
}
