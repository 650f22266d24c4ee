using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public partial class ConfigurationManager
    {
        /// <summary>
        /// The user's own (custom) trigger entries by trigger id, as the public configuration holds
        /// them; false while that configuration is not loaded.
        /// </summary>
        public bool TryGetCustomTriggers(out KeyedConfigurationCollection<IncidentTriggerConfig> customTriggers)
        {
            customTriggers = HasLegacyPublicConfiguration ? publicConfigurationManager.PublicConfig?.IncidentsCustomConfiguration?.Triggers : null;
            return customTriggers != null;
        }
    }
}
