/*
 * Helpers for an agent connection: start the remote agent through a deployment provider, shut down
 * an extension information source, and open an agent channel with retries. AssureAgentIsRunning
 * copies the connection's fields into a computer tree item, waits for the deployment job, and
 * raises an error when the returned state is not success. OpenChannel calls GetAgentChannel until
 * it succeeds or the retry count runs out, waiting between attempts.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Mime;
using System.Threading.Tasks;
using ZalriVio.AgentProbing.Common;
using ZalriVio.AgentProbing.Common.Channel;
using ZalriVio.AgentProbing.Common.Channel.Service;
using ZalriVio.AgentsManagement;
using ZalriVio.AgentsManagement.Common;
using ZalriVio.AgentsManagement.Common.ExtensionsInformation.Implementation;
using ZalriVio.AgentsManagement.ScriptsExecution.Implementations;
using ZalriVio.AgentsManagement.ScriptsExecution.Implementations.ParameterValuesProviders;
using ZalriVio.Client.Common;
using ZalriVio.Client.Common.Helpers;
using ZalriVio.Common;
using ZalriVio.Contract;
using ZalriVio.Contract.ProtoBuf.Messages.Channel;
using ZalriVio.Contract.ProtoBuf.Messages.Channel.Client;
using ZalriVio.Contract.ProtoBuf.Messages.Channel.Server;
using ZalriVio.Contract.ProtoBuf.Messages.Common;
using ZalriVio.GenericHosts.ScriptParameters;
using ZalriVio.SecurityUtils.Models.UserRights;
using ZalriVio.UserManagement.Client;
using ZalriVioGenericHosts.Filters;
using log4net;
using Newtonsoft.Json;
using paClient.Core;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Settings;
using CalnoRix.ZalriVio.Client.AgentsManagement.ScriptsExecution;
using CalnoRix.ZalriVio.Client.AgentsManagement.ScriptsExecution.Implementations;
using CalnoRix.ZalriVio.Policy;
using CalnoRix.ZalriVio.ScriptHosts.Plugin.Common;
using Generic = ZalriVio.AgentProbing.Common.Deployment.Agent.Generic;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
    {
        private static async Task AssureAgentIsRunning(AgentConnection agent, IAgentDeploymentProvider deploymentProvider)
        {
            // The DNS name fills both the short name and the FQDN, and the framework version enum
            // is stored as its integer code.
            var computerTreeItem = new cuComputerTreeItem
            {
                ObjectGuid = agent.Id.ToString(),
                sName = agent.DnsName,
                sFQDN = agent.DnsName,
                DomainDnsName = agent.DomainDnsName,
                NetBios = agent.NetBios,
                iPort = agent.Port,
                FrameworkTypeCode = (int)agent.KnownFrameworkVersion,
                bInstallMode = agent.InstallMode
            };


            try
            {
                var deploymentTask = deploymentProvider.StartAgent(computerTreeItem);

                // The control state is only read after the job task finishes, so SetupItem holds
                // the final outcome.
                await deploymentTask.JobTask;

                // If SetupItem is not an AgentControlState, the cast throws, and the general catch
                // below logs it.
                var result = (AgentControlState)deploymentTask.SetupItem;
                if (result.Success != eTestState.Success)
                    throw new Exception(result.Description);
            }
            catch (AggregateException ex)
            {
                // Flatten merges nested inner exceptions, so the log shows each underlying
                // failure.
                log.Error("An error occurred while trying to start remote agent.", ex.Flatten());
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while trying to start remote agent.", ex);
                throw ex;
            }
        }

        private async Task TerminateExtensionSource(ExtensionInformationSource extensionSource)
        {
            // With no extension provider this does nothing and completes at once.
            if (extensionProvider != null)
                await extensionProvider.TerminateExtensionInformationSource(extensionSource);
        }

        private async Task<IAgentChannel> OpenChannel(AgentConnection agent, int retriesLeft, int retryDelay, bool throwException)
        {
            Exception lastException = null;
            // If retriesLeft starts at zero or below, no attempt is made, and the method returns
            // null even when throwException is set.
            while (retriesLeft > 0)
            {
                try
                {
                    IAgentChannel channel = await GetAgentChannel(agent);

                    log.Debug($"Connection Id '{agent.Id}' after open channel.");
                    return channel;
                }
                catch (Exception ex)
                {
                    lastException = ex;
                }

                // Decrementing before the check skips the delay after the last failure. For
                // example, retriesLeft 3 and retryDelay 500 give three attempts with two 500 ms
                // waits.
                if (--retriesLeft > 0 && retryDelay > 0)
                    await Task.Delay(retryDelay);
            }

            // Only the last failure is rethrown; earlier ones are dropped.
            if(throwException && lastException != null)
                throw lastException;

            return null;
        }
    }
}
