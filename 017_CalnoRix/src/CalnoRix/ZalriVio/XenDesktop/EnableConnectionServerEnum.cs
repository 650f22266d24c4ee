namespace CalnoRix.ZalriVio.XenDesktop
{
    /// <summary>
    /// Whether a Horizon connection server is enabled, named as the stored flag's text; a missing
    /// value is False.
    /// </summary>
    public enum EnableConnectionServerEnum
    {
        False,
        True
    }
}
