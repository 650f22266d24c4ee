/*
 * Holds one Azure subscription's ID, its display name and the per-client stats parsed from its
 * stored JSON.
 */
using System.Collections.Generic;
using AzureCommon.AzureObjects;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// The job sets all three properties together, and only after the client JSON parsed to a
    /// non-null list.
    /// </summary>
    public class AzureSubscriptionStats
    {
        private string _subscriptionId;
        private string subscriptionName;
        private List<ClientStats> _clientStats;

        public string SubscriptionId { get => _subscriptionId; set => _subscriptionId = value; }
        public string SubscriptionName { get => subscriptionName; set => subscriptionName = value; }
        public List<ClientStats> ClientStats { get => _clientStats; set => _clientStats = value; }
    }
}
