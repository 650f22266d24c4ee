/*
 * Wraps the list of per-subscription entries that the job's subscription stat model reports as its
 * state.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class AzureSubscriptionsStats
    {
        private List<AzureSubscriptionStats> _subscriptionsStats;

        public List<AzureSubscriptionStats> SubscriptionsStats { get => _subscriptionsStats; set => _subscriptionsStats = value; }
    }
}
