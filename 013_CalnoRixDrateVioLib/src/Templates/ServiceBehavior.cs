namespace CalnoRix.DrateVio.Lib.Templates
{
    /// <summary>
    /// Service Status Options
    /// </summary>
    public enum eServiceStatus
    {
        /// <summary>
        /// Service is stopped
        /// </summary>
        Stopped,
        /// <summary>
        /// Service is stopping
        /// </summary>
        Stopping,
        /// <summary>
        /// Service is started
        /// </summary>
        Started,
        /// <summary>
        /// Service is starting
        /// </summary>
        Starting,
        /// <summary>
        /// Serivce is paused
        /// </summary>
        Paused,
        /// <summary>
        /// Service is pausing
        /// </summary>
        Pausing
    }
    /// <summary>
    /// Service Startup Options
    /// </summary>
    public enum eServiceStartupType
    {
        /// <summary>
        /// Manual
        /// </summary>
        Manual,
        /// <summary>
        /// Automatic
        /// </summary>
        Automatic,
        /// <summary>
        /// Automatic (Delayed Start)
        /// </summary>
        [System.ComponentModel.Description("Automatic (Delayed Start)")]
        AutomaticDelayedStart,
        /// <summary>
        /// Disabled
        /// </summary>
        Disabled
    }
}
