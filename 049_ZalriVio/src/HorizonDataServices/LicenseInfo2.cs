/*
 * Holds one license's state: whether it is licensed, when it expires, which features are on, and
 * the usage model, mode and health as strings.
 */
namespace HorizonDataServices
{
    internal class LicenseInfo2
    {
        public bool Licensed { get; set; }
        public long ExpirationTime { get; set; }
        public bool DesktopPoolLaunchEnabled { get; set; }
        public bool ApplicationPoolLaunchEnabled { get; set; }
        public bool InstantCloneEnabled { get; set; }
        public bool HelpDeskEnabled { get; set; }
        public string UsageModel { get; set; }
        public string LicenseMode { get; set; }
        public string LicenseHealth { get; set; }
    }
}
