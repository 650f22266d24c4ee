using CalnoRix.ZalriVio.Config.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Auditing
{
    /// <summary>
    /// Describes one audit failure for a module; IgnoreAuditFailure stays null until the user
    /// chooses true or false.
    /// </summary>
    public class CoreAuditFailure
    {
        /// <summary>
        /// The updated module name
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// The updated module icon
        /// </summary>
        public ConfigurationItemIconType ModuleIcon { get; set; }

        /// <summary>
        /// Reflecting on the failure (e.g. Failed to update the X config item with latest configuration due ...)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The failure handling as requested by the user (null (initial), true or false)
        /// </summary>
        public bool? IgnoreAuditFailure { get; set; }
    }
}
