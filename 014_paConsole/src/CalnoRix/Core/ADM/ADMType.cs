namespace CalnoRix.Core.ADM
{
    /// <summary>
    /// What a lockdown restriction does to the control it names: hides it or disables it.
    /// </summary>
    public enum ADMType
    {
        Hide,
        Disable
    }
}
