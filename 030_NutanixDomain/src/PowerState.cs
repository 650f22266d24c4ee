namespace NutanixDomain
{
    /// <summary>
    /// possible value for power state for a vm in Nutanix
    /// </summary>
    public enum PowerState
    {
        /// <summary>
        /// Values start at 1, so the default 0 is not a named state.
        /// </summary>
        OFF=1,
        ON=2,
        SUSPENDED=3,
        PAUSED=4,
        UNKNOWN=5
    }
}
