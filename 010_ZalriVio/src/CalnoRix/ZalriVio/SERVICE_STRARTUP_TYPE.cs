/*
 * Service startup types valued 0 to 4, as the Win32 service start types are, each with a
 * Description holding display text; SERVICE_MANUAL is 3 and SERVICE_DISABLE 4.
 */
using System.ComponentModel;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Startup type Enumeration
    /// </summary>
    public enum SERVICE_STRARTUP_TYPE
    {
        #region Startup Type Enumeration

        [Description("Boot")]
        SERVICE_BOOT = 0x00000000,
        [Description("System")]
        SERVICE_SYSTEM = 0x00000001,
        [Description("Automatic")]
        SERVICE_AUTOMATIC = 0x00000002,
        [Description("Manual")]
        SERVICE_MANUAL = 0x00000003,
        [Description("Disabled")]
        SERVICE_DISABLE = 0x00000004,
        #endregion
    }
}
