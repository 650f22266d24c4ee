namespace CalnoRix.Threading
{
    /// <summary>
    /// Where a job stands: created, waiting in its runspace (queued or timed), running, done
    /// with its last run, or aborted.
    /// </summary>
    public enum JobState
    {
        Created,
        Queued,
        Running,
        Completed,
        Aborted
    }
}
