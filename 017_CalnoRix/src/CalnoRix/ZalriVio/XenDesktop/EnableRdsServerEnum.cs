namespace CalnoRix.ZalriVio.XenDesktop
{
    /// <summary>
    /// Whether a Horizon RDS server is enabled, named as the stored flag's text; a missing value
    /// is False.
    /// </summary>
    public enum EnableRdsServerEnum
    {
        False,
        True
    }
}
