using System;
using System.Collections.ObjectModel;

namespace AzureCloud.API.Settings
{
    /// <summary>
    /// The collecting rules of the connections, in the order resource groups are offered to them,
    /// by connection id (compared without regard to case).
    /// </summary>
    public sealed class AzureCollectingRulesKeyedCollection : KeyedCollection<string, AzureCollectingRulesSettingsItem>
    {
        public AzureCollectingRulesKeyedCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        protected override string GetKeyForItem(AzureCollectingRulesSettingsItem item) => item.ConnectionId;
    }
}
