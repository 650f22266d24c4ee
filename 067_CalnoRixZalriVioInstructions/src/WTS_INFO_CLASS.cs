namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The session details that SessionInfo asks WTSQuerySessionInformation for; the values are
    /// the ones the call expects.
    /// </summary>
    public enum WTS_INFO_CLASS : int
    {
        WTSUserName = 5,
        WTSConnectState = 8,
        WTSClientName = 10
    }
}
