/*
 * Wraps a settable collection of per-connection collecting rule items, exposed through one
 * property with no checks.
 */
using System.Collections.Generic;

namespace AzureCloud.API.Settings
{
    public class AzureCollectingRulesSettings
    {
        /// <summary>
        /// Stays null until CollectingRules is assigned.
        /// </summary>
        private ICollection<AzureCollectingRulesSettingsItem> _collectingRules;

        public AzureCollectingRulesSettings()
        {
        }

        public ICollection<AzureCollectingRulesSettingsItem> CollectingRules
        {
            get { return _collectingRules; }
            set { _collectingRules = value; }
        }
    }
}
