namespace CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure
{
    /// <summary>
    /// State of an action request as telemetry events and the actions API report it; the name is
    /// what goes out. The callers' several spellings of success and failure are kept as they are
    /// written, each its own state name.
    /// </summary>
    public enum ExecuteActionStatusCodes
    {
        starting,
        completed,
        failed,
        error,
        SUCCESS,
        Ready,
        InPreparation,
        ErrorInPreparation,
        Approved,
        Revoked,
        Succeed,
        Success,
        Fail,
        Failed,
        Failure
    }
}
