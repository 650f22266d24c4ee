/*
 * Carries a list of connection statistics of any derived type; the list stays null until assigned
 * and is exposed for direct mutation.
 */
namespace CalnoRix.ZalriVio.Client.Monitoring.Monitoring
{
    using System.Collections.Generic;
    using CalnoRix.ZalriVio.Client.AgentsManagement.Monitoring;

    internal class ConnectionsStatsReport
    {
        private List<ConnectionStats> _connectionsStats;

        public ConnectionsStatsReport()
        {
        }

        public List<ConnectionStats> ConnectionsStats
        {
            get => _connectionsStats;
            set => _connectionsStats = value;
        }
    }
}
