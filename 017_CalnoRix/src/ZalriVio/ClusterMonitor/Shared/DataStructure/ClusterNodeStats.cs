/*
 * Holds a responder count and a failed-responder count for a cluster node, both starting at zero.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Schema;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    public class ClusterNodeStats
    {
        private int _responderCount;
        private int _failResponderCount;
        public ClusterNodeStats()
        {

        }
    }

}
