/*
 * Sends agent state updates and agent error reports to the agent state service through a client
 * taken from a lazily created factory. Both public methods get a client, tag the call with a fresh
 * correlation id in their debug and error log lines, and rethrow protobuf client failures after
 * logging the status code. The factory is built on first use from the current session and then
 * cached in a field for later calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Client;
using ZalriVio.AgentState.Contracts;
using log4net;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.SystemDirector;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration.Services;
using CalnoRix.Services;

namespace FolderTreeSync
{
    internal class AgentStateWriter : IAgentStateReporter
    {
        public AgentStateWriter()
        {
        }

        private static readonly ILog Logger = LogManager.GetLogger("AgentsStateWriter");

        /// <summary>
        /// Null until the first call; filled by GetServiceClient and reused afterwards.
        /// </summary>
        private IServiceClientFactory<IAgentStateServiceClient> _agentStateServiceClientFactory;
        
        private IServiceClientFactory<IAgentStateServiceClient> AgentStateServiceClientFactory
        {
            get => _agentStateServiceClientFactory;
            set => _agentStateServiceClientFactory = value;
        }
        
        public async Task UpdateAgentsState(UpdateAgentsStateRequest request, CancellationToken cancellationToken)
        {
            var client = GetServiceClient();
            // A new id per call lets the start, end and failure log lines of one request be
            // matched.
            var correlationId = Guid.NewGuid();
            
            try
            {
                Logger.Debug($"event_name=UpdatingAgentsState correlation_id={correlationId}");
                await client.UpdateAgentsState(request, correlationId, cancellationToken);
                Logger.Debug($"event_name=UpdatedAgentsState correlation_id={correlationId}");
            }
            catch (ZalriVio.Client.Base.BaseProtobufClientException e)
            {
                Logger.Error($"event_name=UpdateAgentsStateFailed status_code={e.StatusCode} correlation_id={correlationId}", e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public async Task ReportAgentErrors(ReportAgentErrorsRequest request, CancellationToken cancellationToken)
        {
            var client = GetServiceClient();
            var correlationId = Guid.NewGuid();
            
            try
            {
                Logger.Debug($"event_name=ReportingAgentErrors correlation_id={correlationId}");
                await client.ReportAgentErrors(request, correlationId, cancellationToken);
                Logger.Debug($"event_name=ReportedAgentErrors correlation_id={correlationId}");
            }
            catch (ZalriVio.Client.Base.BaseProtobufClientException e)
            {
                Logger.Error($"event_name=ReportAgentErrorsFailed status_code={e.StatusCode} correlation_id={correlationId}", e);
                throw;
            }
        }

        private IAgentStateServiceClient GetServiceClient()
        {
            // If creating the factory throws, nothing is stored and the next call tries again.
            AgentStateServiceClientFactory = AgentStateServiceClientFactory ?? CreateAgentStateServiceClientFactory();
            
            return AgentStateServiceClientFactory.GetServiceClient();
        }
        
        private static IServiceClientFactory<IAgentStateServiceClient> CreateAgentStateServiceClientFactory()
        {
            var session = ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession;
            // Without a current session no factory can be requested, so the call fails here.
            if (session == null)
            {
                throw new InvalidOperationException("ZalriVio Session is not initialized");
            }

            var serviceClientFactory = Director.GetAgentStateServiceClientFactory(session);
            // A null factory from the director is turned into its own exception rather than
            // returned.
            return serviceClientFactory ?? throw new CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting.AgentStateServiceIsNotConfiguredException();
        }

    }
}
