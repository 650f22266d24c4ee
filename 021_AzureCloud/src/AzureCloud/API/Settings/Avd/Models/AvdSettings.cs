/*
 * Mutable model of on/off flags that all start as true, so a new instance has every feature
 * enabled until a setter changes one.
 */
namespace AzureCloud.API.Settings.Avd.Models
{
    public class AvdSettings
    {
        public AvdSettings() { }

        /// <summary>
        /// Enablement by configuration and by registry are separate flags.
        /// </summary>
        public bool IsAvdEnabledByConfiguration { get; set; } = true;
        public bool IsAvdEnabledByRegistry { get; set; } = true;
        public bool IsWorkspacesEnabled { get; set; } = true;
        public bool IsApplicationGroupsEnabled { get; set; } = true;
        public bool IsRemoteAppsEnabled { get; set; } = true;
        public bool IsHostPoolsEnabled { get; set; } = true;
        public bool IsSessionHostsEnabled { get; set; } = true;
        public bool IsUserSessionsEnabled { get; set; } = true;
    }
}
