namespace CalnoRix.ZalriVio.XenDesktop
{
    /// <summary>
    /// A delivery group's or machine's maintenance mode, parsed from the stored text; a missing or
    /// unknown value is Unknown.
    /// </summary>
    public enum MaintenanceModeEnum
    {
        Unknown,
        Off,
        On
    }
}
