using System;
using System.Collections.Generic;

namespace AzureCloud.API.Settings
{
    /// <summary>
    /// What one Azure connection needs to be collected: the tenant and the identity it signs in
    /// with (one or more app registrations, or a managed identity), the cloud it lives in, the
    /// subscription filter and the collecting rules.
    /// </summary>
    public sealed class AzureConnectionSettings
    {
        public string ConnectionId { get; set; }

        public string TenantId { get; set; }

        /// <summary>
        /// Empty or null collects every subscription the identity can read.
        /// </summary>
        public string SubscriptionId { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public IdentityType IdentityType { get; set; }

        public IReadOnlyCollection<ClientInfo> Clients { get; set; }

        public AzureCollectingRulesSettings CollectingRulesSettings { get; set; }

        /// <summary>
        /// Source item types collected on top of the standard set.
        /// </summary>
        public IReadOnlyCollection<Type> AdditionalAzureSourceItems { get; set; }

        public bool IsAvdCollectionDisabled { get; set; }
    }
}
