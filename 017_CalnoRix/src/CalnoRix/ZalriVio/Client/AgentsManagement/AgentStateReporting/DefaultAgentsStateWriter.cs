/*
 * Sends agent state updates and agent error reports to the agent state service, passing a newly
 * generated Guid with each call. The service client factory is resolved on first use from the
 * current session through the cloud director, then kept in a property so later calls reuse it.
 * Resolution throws InvalidOperationException when there is no current session, and
 * AgentStateServiceIsNotConfiguredException when the director returns no factory. In both cases
 * nothing is stored, so the next call tries to resolve the factory again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Client;
using ZalriVio.AgentState.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    internal class DefaultAgentsStateWriter : AbstractAgentsStateWriter
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("AgentsStateWriter");

        /// <summary>
        /// Null until the first report call, then holds the resolved factory for the life of the
        /// writer.
        /// </summary>
        private CalnoRix.Configuration.Services.IServiceClientFactory<IAgentStateServiceClient> AgentStateServiceClientFactory { get; set;}

        public DefaultAgentsStateWriter()
        {
        }

        public async Task ReportAgentsState(UpdateAgentsStateRequest request, CancellationToken cancellationToken)
        {
            // A fresh Guid is created per call, so two calls carrying the same request still pass
            // different values.
            await GetAgentStateServiceClient().UpdateAgentsState(request, Guid.NewGuid(), cancellationToken);
        }

        public async Task ReportAgentErrors(ReportAgentErrorsRequest request, CancellationToken cancellationToken)
        {
            await GetAgentStateServiceClient().ReportAgentErrors(request, Guid.NewGuid(), cancellationToken);
        }

        private IAgentStateServiceClient GetAgentStateServiceClient()
        {
            // The assignment runs only if resolution returns, so a thrown exception leaves the
            // property null for the next attempt.
            AgentStateServiceClientFactory = AgentStateServiceClientFactory ?? GetDefaultAgentStateServiceClientFactory();
            // A client is requested from the cached factory on every report.
            return AgentStateServiceClientFactory.GetServiceClient();
        }

        private static CalnoRix.Configuration.Services.IServiceClientFactory<IAgentStateServiceClient> GetDefaultAgentStateServiceClientFactory()
        {
            // Reads the session at resolution time, so the first report call must come after a
            // session is set up.
            var zalriVioSession = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
            if (zalriVioSession == null)
            {
                throw new InvalidOperationException("ZalriVio Session is not initialized");
            }

            var agentStateServiceClient = CloudDirector.Director.GetAgentStateServiceClientFactory(zalriVioSession);
            if (agentStateServiceClient == null)
            {
                throw new AgentStateServiceIsNotConfiguredException();
            }

            return agentStateServiceClient;
        }
    }
}
