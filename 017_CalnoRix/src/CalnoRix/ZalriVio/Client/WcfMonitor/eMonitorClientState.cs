namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    /// <summary>
    /// How the console's client of one monitor stands, as its status icon shows it: connected and
    /// ready, pending (warning), or not connected (error).
    /// </summary>
    public enum eMonitorClientState
    {
        Ready,
        Warning,
        Error
    }
}
