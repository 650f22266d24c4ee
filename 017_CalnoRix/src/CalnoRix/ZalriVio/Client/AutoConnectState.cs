namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Whether a repository item is excluded from monitoring (auto-connect): Inherit (the
    /// default, stored as 0) takes the parent's state, True and False set it. The item keeps the
    /// value as an int. Propogate and No are the older names of True and False.
    /// </summary>
    public enum AutoConnectState
    {
        Inherit = 0,
        True = 1,
        False = 2,
        Propogate = True,
        No = False
    }
}
