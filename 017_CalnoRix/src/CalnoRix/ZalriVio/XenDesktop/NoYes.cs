namespace CalnoRix.ZalriVio.XenDesktop
{
    /// <summary>
    /// A switch as the audit log names it: false is No, true is Yes.
    /// </summary>
    public enum NoYes
    {
        No = 0,
        Yes = 1
    }
}
