/*
 * Checks agent connections, extension sources and process-control setup against permissions, and
 * clears cached results for a connection.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
    using CalnoRix.ZalriVio.ConfigurationModels.Models;

    public interface IConnectionPermissionEvaluator
    {
        void EvaluateConnectionPermission(AgentConnection connection);
        void EvaluateConnectToExtentionPermission(AgentsManagement.ExtensionInformationSource source);
        void EvaluateProcessControlPremissions(AgentControlState setUp);
        void ClearConnectionCache(AgentConnection connection);
    }
}
