/*
 * Handles the connection lifecycle steps of the agent connection provider. It binds a callback
 * channel to a connection and undoes the binding if that fails. It runs the registration
 * handshake, which pushes configuration to an agent one step at a time. It opens channels through
 * a shared semaphore, and it runs an operation over every known connection with at most 20 in
 * flight.
 */
using FolderTreeSync;
using Grpc.Core;
using libCalnoRixCommonGUI;
using LibUserManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Configuration.Utilities;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Client.AgentProtocol;
using CalnoRix.ZalriVio.CoreComponents.Utilities;
using CalnoRix.ZalriVio.Models;
using CalnoRix.ZalriVio.Network;
using CalnoRix.ZalriVio.Tenant.Common;
using CalnoRix.ZalriVio.Utilities;
using SyslogNet.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Logic;
using paClient.Core;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Wraps the callback in an outbound channel and configures it on the connection; on
        /// success the same connection instance is returned.
        /// </summary>
        private async Task<AgentConnection> BindCallbackAsync(AgentConnection connection, IAgentCallback callback)
        {
            OutboundAgentChannel channel = new OutboundAgentChannel(callback);
            try
            {
                await this.ConfigureChannelAsync(connection, channel);
            }
            catch
            {
                // On any configuration failure the connection is released and its key unregistered
                // before rethrowing, so callers never receive a half-bound connection.
                this.ReleaseConnection(connection);
                UnregisterConnectionKey(channel, connection.ConnectionKey);
                throw;
            }
            return connection;
        }

        /// <summary>
        /// Each step awaits the previous one on the same connection, so an exception at any step
        /// skips every later step and propagates to the caller.
        /// </summary>
        private async Task InitConnectionAsync(ZalriVioInformationSource informationSource)
        {
            AgentConnection connection = informationSource.Connection;
            CalnoRix.ZalriVio.Communication.DataContracts.RegisterRequest request = new CalnoRix.ZalriVio.Communication.DataContracts.RegisterRequest();
            // The request carries the provider's current settings version, and the agent's
            // response decides whether the new branch name config must be pushed.
            request.BranchNameVerison = this.branchMappingModel.SettingsVersion;
            request.CustomFields = new CustomFieldsCollection();
            request.StartMonitoring = true;

            log.Debug($"Connection Id '{connection.Id}' Before register snapshot.");
            Stopwatch stopWatch = Stopwatch.StartNew();
            CalnoRix.ZalriVio.Communication.DataContracts.RegisterResponse response = await connection.RegisterAsync(request);
            stopWatch.Stop();
            long elapsed_time = stopWatch.ElapsedMilliseconds;
            log.Debug($"Connection Id '{connection.Id}' After register snapshot. Elapsed time: {elapsed_time}ms");

            // Permissions are evaluated only after registration has completed, and only when an
            // evaluator is set.
            if (this.permissionEvaluator != null)
            {
                this.permissionEvaluator.EvaluateConnectionPermission(connection);
            }

            // The branch name version is sent only when the agent's response is exactly true.
            if (response.SendNewBranchNameConfig == true)
            {
                log.Debug($"Connection Id '{connection.Id}' Before set Branch Name.");
                stopWatch = Stopwatch.StartNew();
                CalnoRix.ZalriVio.Communication.DataContracts.SetNewBranchNameVersionRequest setNewVersionMessage = this.CreateBranchNameRequest();
                await connection.Channel.SendNewBranchNameVersion(setNewVersionMessage);
                stopWatch.Stop();
                elapsed_time = stopWatch.ElapsedMilliseconds;
                log.Debug($"Connection Id '{connection.Id}' After set Branch Name. Elapsed time: {elapsed_time}ms");
            }

            AgentEventLogSettings agentEventLogSettings = new AgentEventLogSettings();
            // Copies the provider's agentEventLogSettings model into the newly created settings
            // object before it is sent to the agent.
            AgentEventLogSettingsLegacyExtension.FillFromModel(this.agentEventLogSettings, agentEventLogSettings);
            if (agentEventLogSettings != null)
            {
                log.Debug($"Connection Id '{connection.Id}' Before set Agent Config.");
                stopWatch = Stopwatch.StartNew();
                await connection.Channel.SetAgentConfig(agentEventLogSettings);
                stopWatch.Stop();
                elapsed_time = stopWatch.ElapsedMilliseconds;
                log.Debug($"Connection Id '{connection.Id}' After set Agent Config. Elapsed time: {elapsed_time}ms");
            }

            // Load time monitoring config is pushed only when the provider holds one.
            AppLoadTimeMonitoringConfig clientMonitoringSettings = this.appLoadTimeMonitoringConfig;
            if (clientMonitoringSettings != null)
            {
                log.Debug($"Connection Id '{connection.Id}' Before set ALT Config.");
                stopWatch = Stopwatch.StartNew();
                await connection.Channel.SetLoadTimeMonitoringConfig(clientMonitoringSettings);
                stopWatch.Stop();
                elapsed_time = stopWatch.ElapsedMilliseconds;
                log.Debug($"Connection Id '{connection.Id}' After set ALT Config. Elapsed time: {elapsed_time}ms");
            }

            // Client metrics settings are sent only to agents whose version supports them, and
            // only when a metrics config exists.
            if (CalnoRix.ZalriVio.Utils.IsClientMetricSupported(connection.AgentVersion))
            {
                var clientMetricsConfig = this.clientMetricsConfig;

                if (clientMetricsConfig != null)
                {
                    log.Debug($"Connection Id '{connection.Id}' Before set client metrics Config.");
                    var stopWatch2 = Stopwatch.StartNew();
                    var desired = new ClientMetrics.ClientMetricsSettings()
                    {
                        Enabled = clientMetricsConfig.Enabled == true
                    };

                    await connection.Channel.SetClientMetricsSettings(desired);
                    stopWatch2.Stop();
                    var elapsed_time2 = stopWatch2.ElapsedMilliseconds;
                    log.Debug($"Connection Id '{connection.Id}' After set client metrics Config. Elapsed time: {elapsed_time2}ms");
                }
            }
        }

        /// <summary>
        /// Channel opening is serialized through connectionSemaphore, shared by every caller of
        /// this method.
        /// </summary>
        private async Task<IAgentChannel> ConnectWithRetryAsync(AgentConnection connection)
        {
            await this.connectionSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                // A gRPC factory opens the channel with the connection's DNS name, port and open
                // options; any other factory falls back to CreateDefaultChannel.
                if (this.channelFactory is AgentChannelFactory grpcFactory)
                {
                    return await grpcFactory.OpenChannelAsync(
                        connection.DnsName,
                        connection.Port,
                        connection,
                        connection.OpenOptions
                    ).ConfigureAwait(false);
                }
                return this.CreateDefaultChannel(connection);
            }
            finally
            {
                // Released in finally so a failed open cannot leave the semaphore held and block
                // later connections.
                this.connectionSemaphore.Release();
            }
        }

        /// <summary>
        /// Runs initOperation2 over a snapshot of GetConnections, allowing at most 20 operations to
        /// run at the same time.
        /// </summary>
        private async Task ConnectAllAccessiableAgents(System.Func<AgentConnection, Task> initOperation2)
        {
            List<AgentConnection> agents = this.GetConnections();

            using (System.Threading.SemaphoreSlim ss = new System.Threading.SemaphoreSlim(20, 20))
            {
                // ToArray starts every task at once, and each one waits for a slot; with 50
                // connections, 20 run and the other 30 start as slots free.
                var conns = agents.Select(async a =>
                {
                    await ss.WaitAsync();
                    try
                    {
                        await initOperation2(a);
                    }
                    finally
                    {
                        ss.Release();
                    }
                }).ToArray();
                // WhenAll waits for every operation and then rethrows a failure, and the semaphore
                // is disposed only after that wait, while no task still uses it.
                await Task.WhenAll(conns).ConfigureAwait(false);
            }
        }
    }
}
