/*
 * Service states valued 1 to 7, as the Win32 service state codes are, each with a Description
 * attribute holding its display text.
 */
using System.ComponentModel;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Service Status Enumeration
    /// </summary>
    public enum SERVICE_STATUS_PROCESS
    {
        #region Service Status Enumeration

        [Description("Stopped")]
        SERVICE_STOPPED = 0x00000001,
        [Description("Start Pending")]
        SERVICE_START_PENDING = 0x00000002,
        [Description("Stop Pending")]
        SERVICE_STOP_PENDING = 0x00000003,
        [Description("Running")]
        SERVICE_RUNNING = 0x00000004,
        [Description("Continue Pending")]
        SERVICE_CONTINUE_PENDING = 0x00000005,
        [Description("Pause Pending")]
        SERVICE_PAUSE_PENDING = 0x00000006,
        [Description("Paused")]
        SERVICE_PAUSED = 0x00000007,
        /// <summary>
        /// NA takes 8, a value that no Win32 service state code uses.
        /// </summary>
        [Description("NA")]
        SERVICE_NA = 0x00000008,
        #endregion
    }
}
