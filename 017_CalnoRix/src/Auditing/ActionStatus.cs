namespace Auditing
{
    /// <summary>
    /// The state an audit entry records for the action it tells of, from its start to its outcome.
    /// The names are those the entries' writers and readers use.
    /// </summary>
    public enum ActionStatus
    {
        Init,
        Initialized,
        Completed,
        Done,
        Succeeded,
        Success,
        AuditSuccess,
        Warning,
        HBWithErrors,
        Error,
        Failed,
        Failure
    }
}
