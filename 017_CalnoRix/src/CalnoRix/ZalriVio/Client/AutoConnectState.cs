namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Whether an item is excluded from the monitor (connected automatically): its own choice, or
    /// Inherit to follow its parent folder. Kept in the order of the configuration's
    /// ExcludeFromMonitor (Inherit, Exclude, None), which records cast to it.
    /// </summary>
    public enum AutoConnectState
    {
        Inherit,
        True,
        False
    }
}
