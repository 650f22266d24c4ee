/*
 * Declares the three asynchronous reporting passes, for full agent states, state changes and agent
 * errors, each cancellable by a token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal interface IAgentsStateReporter
    {
        Task ReportAgentStatesAsync(CancellationToken cancellationToken);

        Task ReportAgentStateChangesAsync(CancellationToken cancellationToken);

        Task ReportAgentErrorsAsync(CancellationToken cancellationToken);
    }
}
