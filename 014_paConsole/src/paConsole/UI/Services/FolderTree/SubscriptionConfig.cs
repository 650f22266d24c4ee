/*
 * Immutable settings for one subscription: its name, its id and an AVD flag. The name and id must
 * not be null.
 */
using System;

namespace paConsole.UI.Services.FolderTree
{
    class SubscriptionConfig
    {
        private readonly string _subscriptionName;
        private readonly string _subscriptionId;
        /// <summary>
        /// When this is false, AzureResourceGroupTreeDataProvider builds only the subscription
        /// root, with no children.
        /// </summary>
        private readonly bool _isAvdEnabled;

        public SubscriptionConfig(string subscriptionName, string subscriptionId, bool isAvdEnabled)
        {
            _subscriptionName = subscriptionName ?? throw new ArgumentNullException(nameof(subscriptionName));
            _subscriptionId = subscriptionId ?? throw new ArgumentNullException(nameof(subscriptionId));
            _isAvdEnabled = isAvdEnabled;
        }

        public string SubscriptionName => _subscriptionName;

        public string SubscriptionId => _subscriptionId;

        public bool IsAvdEnabled => _isAvdEnabled;
    }
}
