using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// Connections report state whose list is cleared and refilled on each job run.
    /// </summary>
    public class AzureConnectionsStats
    {
        private List<AzureConnectionStats> _connectionsStats;

        public List<AzureConnectionStats> ConnectionsStats { get => _connectionsStats; set => _connectionsStats = value; }
    }
}
