using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// One Azure connection's entry in the connections report: its subscription and the names of
    /// the resource groups linked to the connection.
    /// </summary>
    public class AzureConnectionStats
    {
        private string _connectionId;
        private string _subscriptionId;
        private string _subscriptionName;
        private List<string> _resourceGroups;

        public string ConnectionId { get => _connectionId; set => _connectionId = value; }
        public string SubscriptionId { get => _subscriptionId; set => _subscriptionId = value; }
        public string SubscriptionName { get => _subscriptionName; set => _subscriptionName = value; }
        public List<string> ResourceGroups { get => _resourceGroups; set => _resourceGroups = value; }
    }
}
