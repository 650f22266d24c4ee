using System.Threading;
using System.Threading.Tasks;

namespace paClient.Core.Agents.AgentsStateReporting
{
    /// <summary>
    /// Sends the agents' states and errors to the agent-state service: the full state, the states
    /// changed since the last report, and the pending errors. A service that is not configured
    /// fails with AgentStateServiceIsNotConfiguredException.
    /// </summary>
    public interface IAgentsStateReporter
    {
        Task ReportFullAgentsState(CancellationToken cancellationToken);

        Task ReportModifiedAgentsState(CancellationToken cancellationToken);

        Task ReportAgentErrors(CancellationToken cancellationToken);
    }
}
