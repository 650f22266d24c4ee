namespace CalnoRix.ZalriVio.XenDesktop
{
    /// <summary>
    /// A Horizon machine's maintenance flag, named as the stored flag's text; a missing value is
    /// False.
    /// </summary>
    public enum HorizonMaintenanceModeEnum
    {
        False,
        True
    }
}
