using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager
{
    /// <summary>
    /// Permission evaluator for virtual agents; every method returns without throwing, so all
    /// connections, extensions and process control are permitted.
    /// </summary>
    public class VirtualConnectionPermissionEvaluator : IConnectionPermissionEvaluator
    {
        /// <summary>
        /// There is no cache to clear, so this call has no effect.
        /// </summary>
        public void ClearConnectionCache(AgentConnection connection)
        {
        }

        public void EvaluateConnectionPermission(AgentConnection connection)
        {
        }

        public void EvaluateConnectToExtentionPermission(ExtensionInformationSource source)
        {
        }

        public void EvaluateProcessControlPremissions(CalnoRix.ZalriVio.AgentControlState setUp)
        {
        }
    }
}
