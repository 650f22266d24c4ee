/*
 * Sends agent state updates and agent error reports to the agent state service, running each call
 * through the base class Execute with the cancellation token. The service client factory is looked
 * up from the current session on first use and cached. If the session yields no factory,
 * AgentStateServiceIsNotConfiguredException is thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Client;
using ZalriVio.AgentState.Contracts;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;

namespace ZalriVio.Client.Infra.AgentsReporting
{
    internal class AgentsStateWriter : RemoteServiceWriter
    {
        private static readonly ILog Logger = LogManager.GetLogger("AgentsStateWriter");

        private CalnoRix.Configuration.Services.IServiceClientFactory<IAgentStateServiceClient> AgentStateServiceClientFactory { get; set; }

        public async Task UpdateAgentsState(UpdateAgentsStateRequest request, CancellationToken token)
        {
            // GetClient runs inside the lambda, so a failed factory lookup is raised from within
            // Execute rather than before it is called.
            await Execute(() => GetClient().UpdateAgentsStateAsync(request, token), token).ConfigureAwait(false);
        }

        public async Task ReportAgentErrors(ReportAgentErrorsRequest request, CancellationToken token)
        {
            await Execute(() => GetClient().ReportAgentErrorsAsync(request, token), token).ConfigureAwait(false);
        }

        private IAgentStateServiceClient GetClient()
        {
            // Only a non-null factory is ever cached, because the lookup throws instead of
            // returning null; a failed lookup is repeated on the next call.
            AgentStateServiceClientFactory = AgentStateServiceClientFactory ?? GetAgentStateServiceClientFactory();
            return AgentStateServiceClientFactory.GetServiceClient();
        }

        private static CalnoRix.Configuration.Services.IServiceClientFactory<IAgentStateServiceClient> GetAgentStateServiceClientFactory()
        {
            // A missing session throws InvalidOperationException, which is a different exception
            // from the not-configured one thrown below.
            var session = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession ?? throw new InvalidOperationException("ZalriVio Session is not initialized");
            return CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.GetAgentStateServiceClientFactory(session) ?? throw new AgentStateServiceIsNotConfiguredException();
        }
    }
}
