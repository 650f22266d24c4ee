namespace CalnoRix.ZalriVio.DataContracts
{
    /// <summary>
    /// The outcome of a monitor request; Default is a check that found nothing against it.
    /// </summary>
    public enum MonitorRequestResponseStatus
    {
        Default,
        Success,
        Error,
        Failed,
        Failure
    }
}
