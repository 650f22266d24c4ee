/*
 * Runs agent lifecycle work for monitored computers: deploying an agent and then connecting
 * through it, running control jobs such as restart, port change and removal, and opening agent
 * information sources over established connections. The deploy and control paths first set the
 * computer's inbound client state, then await a job from the deployment provider. Depending on the
 * job result, they reconnect, disconnect or record an error. Connectivity lookups read the shared
 * connectedComputers dictionary under a lock. Extension helpers and action dispatch resolve agent
 * connections through the connections provider.
 */
using ZalriVio.Common.Enums;
using ZalriVioEvents.Lib;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using paClient.Actions.NoActions;
using paClient.CamCore;
using paClient.Common;
using paClient.Core.Artifactory;
using paCommon.Core;
using ProtosMessages;
using CalnoRix.ActionHandling;
using CalnoRix.ActionHandling.ActionDelegates;
using CalnoRix.ActionHandling.Actions;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections.Security;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.MetricsTransferring;
using CalnoRix.ZalriVio.Client.Triggers;
using CalnoRix.ZalriVio.ClientConnection;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.General;
using CalnoRix.HorizonAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        /// <summary>
        /// Deploys an agent with the deployment provider, forwarding job progress to the
        /// connect-progress monitor, and writes the job's setup item back into the computer's tree
        /// configuration. On success it waits until an information stream is open through the new
        /// agent. On failure it stores the job description as the last error and marks the computer
        /// as Error. The setup item is returned in both cases, and a missing provider throws
        /// InvalidOperationException.
        /// </summary>
        public async Task<paMachineSetupItem> ConnectAgent(paMachineSetupItem computer)
        {
            var provider = agentsManger.DeploymentProvider;
            if (provider == null)
                throw new InvalidOperationException();

            var monitorItem = computer.TreeItemConfiguration as cuComputerTreeItem;

            SetComputerState(
                   computer,
                   eClientState.Deploying,
                   ConnectionType.Inbound);

            var deployJob = provider.Deploy(monitorItem);
            deployJob.OnProgress(d =>
            {
                // Send deploy progress to UI
                ConnectProgressMonitor(computer.ID, AgentPhysicalConnectionState.Connecting, d);
            });

            // ApplyDeploymentResult runs after the job finishes whether it succeeded or not, so
            // failed deployments also update the tree configuration.
            await deployJob.JobTask;
            ApplyDeploymentResult(deployJob.SetupItem, (cuComputerTreeItem)computer.TreeItemConfiguration);

            if (deployJob.IsSuccess())
            {
                // Connect through now installed agent
                await ConnectToComputer(computer).InformationStreamOpenTask;

                return deployJob.SetupItem;
            }

            computer.sLastError = deployJob.Description;
            SetComputerState(
                  computer,
                  eClientState.Error,
                  ConnectionType.Inbound);

            return deployJob.SetupItem;
        }

        /// <summary>
        /// Runs a control operation on an installed agent and returns the resulting
        /// AgentControlState. Depending on the operation and on whether the agent needs a restart,
        /// it then collects the agent version, reconnects or disconnects. A missing deployment
        /// provider throws InvalidOperationException.
        /// </summary>
        public async Task<paMachineSetupItem> ControlAgentLogic(paMachineSetupItem computer, AgentOperations operationType, bool restartAgent)
        {
            var provider = agentsManger.DeploymentProvider;
            if (provider == null)
                throw new InvalidOperationException();

            var monitorItem = computer.TreeItemConfiguration as cuComputerTreeItem;

            AgentConnectivityState connInfo;
            // connectedComputers is shared, so the lookup is locked. When no inbound entry exists,
            // the operation is simply not recorded.
            lock (connectedComputers)
            {
                connectedComputers.TryGetValue(CreateConnectionKey(computer, ConnectionType.Inbound), out connInfo);
            }
            if (connInfo != null)
            {
                connInfo.LastAgentOperation = operationType;
            }

            string error = "";
            // For these three operations the inbound connection is dropped before the job runs.
            // Any error text from that disconnect is kept in error and later used as a fallback
            // description if the job fails.
            var disconnectBeforeControl = operationType == AgentOperations.SetListeningPort || operationType == AgentOperations.Restart || operationType == AgentOperations.Remove;
            if (disconnectBeforeControl)
            {
                await this.DisconnectComputer(computer, ConnectionType.Inbound, out error);
            }

            SetComputerState(
              computer,
              eClientState.AgentControl,
              ConnectionType.Inbound);
            var controlJob = provider.Control(monitorItem, operationType, restartAgent);
            controlJob.OnProgress(computer.ReportProgress);

            await controlJob.JobTask;

            var controlState = controlJob.SetupItem as AgentControlState;
            // A result that is not an AgentControlState is returned as is, with no state update,
            // reconnect or version collection.
            if (controlState == null)
                return controlJob.SetupItem;

            if (controlJob.IsSuccess())
            {
                if (controlState.OperationType == AgentOperations.SetListeningPort)
                {
                    var newPort = controlJob.SetupItem.Port;
                    // The new port is written into configuration without awaiting and is also set
                    // on the in-memory computer item right away.
                    configAdapter.ApplyConfigurationChangesAsync(monitorItem, (changedComputer) =>
                    {
                        changedComputer.iPort = newPort;
                    });

                    computer.oComputerItem.iPort = newPort;
                }

                // Example: Restart (disconnected first) with NeedRestart true and restartAgent
                // true reconnects. The same Restart with restartAgent false skips both earlier
                // branches and disconnects again. An operation that needs no restart and did not
                // disconnect only refreshes the version.
                var needRestart = controlState.NeedRestart;
                if (!needRestart && !disconnectBeforeControl)
                {
                    CollectAgentVersion(computer, controlState);
                }
                else if (needRestart && restartAgent)
                {
                    var monitorComputerProxy = ConnectToComputer(computer);
                    try
                    {
                        await monitorComputerProxy.InformationStreamOpenTask;
                    }
                    catch (Exception ex)
                    {
                        controlState.Connection = eTestState.Failed;
                        controlState.Success = eTestState.Failed;
                        controlState.Description = sxDebug.GetRecursiveException(ex);
                    }
                    finally
                    {
                        CollectAgentVersion(computer, controlState);
                    }
                }
                else if (disconnectBeforeControl)
                {
                    this.DisconnectComputer(computer, ConnectionType.Inbound, out _);
                }

                // A successful Remove also deletes the computer from configuration, after the
                // branch above has run.
                if (controlState.OperationType == AgentOperations.Remove)
                {
                    // Also remove computer from configuration
                    await configAdapter.RemoveUninstalledComputer(computer);
                }
            }
            else
            {
                computer.sLastError = controlState.Description;
                computer.IsDotNetDeployRequired = controlState.IsDotNetDeployRequired; // this represents if we need to deploy the agent again or if the agent supports .net deploy (Ex. when uninstalling)
                // When the job gave no description, the error text from the earlier disconnect is
                // used, which is empty if no disconnect happened.
                if (controlState.Description == null)
                    controlState.Description = error;

                SetComputerState(
                  computer,
                  eClientState.Error,
                  ConnectionType.Inbound);

                // On the failure path, version collection waits a fixed 3000 ms after the Error
                // state is set.
                await Task.Delay(3000);
                CollectAgentVersion(computer, controlState);
            }

            return controlState;
        }


        /// <summary>
        /// Connects a computer through its agent. When the provider enforces deployment for this
        /// item and auto-deploy is enabled, it deploys first and returns without connecting unless
        /// the deploy result is Success.
        /// </summary>
        public async Task ExtendedMonitorAgentConnected(InformationSourceEngine engine, paMachineSetupItem computer)
        {
            var monitorItem = computer.TreeItemConfiguration as cuComputerTreeItem;

            if (agentsManger.DeploymentProvider.EnforceDeployment(monitorItem) && agentsManger.DeploymentProvider.IsAutoDeployEnabled)
            {
                log_CAM.Debug($"Connect Agent {(string.IsNullOrEmpty(computer.FQDN) ? computer.sName : computer.FQDN)}, inside AutoDeploy condition");
                var isSuccess = await DeployAgent(computer);
                if (isSuccess.Success != eTestState.Success)
                {
                    return;
                }
            }

            await ConnectToComputer(computer).InformationStreamOpenTask;
        }

        /// <summary>
        /// Resolves the agent connection and, if it is valid, raises a version alert for the
        /// extension type. It then has the connections provider validate the extension settings.
        /// IsDifferentAgentVersion is set on the result only for a valid connection; otherwise it
        /// keeps the provider's value.
        /// </summary>
        private async Task<ExtensionConnectionInfo> GetExtensionConnectionInfoAsync(paMachineSetupItem computer, ExtensionTypes extensionType, bool forceLocalPortForward)
        {
            var connection = await GetAgentConnectionAsync(computer.ObjectGuid, computer.StartAgent);
            if (IsValidConnection(connection))
            {
                this.Alert(connection.AgentVersion, extensionType, forceLocalPortForward);
            }
            var res = await agentsManger.ConnectionsProvider.ValidateExtensionConnectionSettings(connection, forceLocalPortForward);
            if (IsValidConnection(connection))
            {
                res.IsDifferentAgentVersion = this.HasDifferentAgentVersion(connection.AgentVersion, extensionType);
            }
            return res;
        }

        /// <summary>
        /// Works like the extension lookup above for the agent monitor extension, but asks the
        /// provider for connection details. An unsuccessful result is logged as a warning and still
        /// returned.
        /// </summary>
        private async Task<ExtensionConnectionInfo> GetUpdatedMonitorVersion(Guid computerId, bool startAgent, bool forceLocalPortForward)
        {
            var connection = await GetAgentConnectionAsync(computerId, startAgent);
            if (IsValidConnection(connection))
            {
                this.Alert(connection.AgentVersion, ExtensionTypes.AgentMonitor, forceLocalPortForward);
            }
            var res = await agentsManger.ConnectionsProvider.GetExtensionConnectionInfoDetails(connection, forceLocalPortForward);
            if (!res.Success)
                log.Warn($"message=\"Failed to get Azure resource groups.\" error_message=\"{res.ErrorMessage}\", error_code={res.ErrorCode} name={res.Name}");
            return res;
        }

        #region Private Members

        /// <summary>
        /// Waits for the connection task, creates an agent source on it and opens it. There are
        /// three early exits: no connection, an existing source for this agent, or a refusal by
        /// defensive mode. Each marks sourceTask as failed and throws OperationCanceledException. A
        /// source that faults while opening is still returned after the computer is moved to
        /// disconnected.
        /// </summary>
        private async Task<AgentInformationSource> OpenAgentSourceAsync(InformationSourceTask sourceTask, AgentConnectivityState connectivityState)
        {
            var agent = connectivityState.Computer;
            var agentConnection = await sourceTask.EstablishConnectionTask;
            log.Debug($"event_name=OpenAgentSourceAsync connectionKey={agentConnection?.ConnectionKey}");
            AgentInformationSource source = null;
            if (agentConnection == null)
            {
                // The stored connection exception is preferred as the failure reason. Without one,
                // only a connect-progress failure is reported.
                if (connectivityState.ConnectionException != null)
                    sourceTask.SetFailed(connectivityState.ConnectionException);
                else
                    sourceTask.InvokeConnectProgressFailure();

                // Thrown if agent was disconnected while I was trying to get in. Let upper layer throw an appropriate exception.
                throw new OperationCanceledException();
            }

            if (!agentConnection.TryCreateNewAgentSource(agent, out source))
            {
                sourceTask.SetFailed(new InformationSourceAlreayConnectedException(source));
                throw new OperationCanceledException();
            }

            UpdateAgentMetaData(agent, agentConnection.AgentInfo);
            ConnectProgressMonitor(sourceTask, connectivityState, agent, source);

            // With no defensive mode manager, the null result coalesces to false and the connect
            // proceeds. If AddAgent returns false, the negation is true and the agent is rejected.
            // Progress monitoring is already wired up at this point.
            if (!_defensiveModeManager?.AddAgent(agent) ?? false)
            {
                log.Warn("message=\"can't connect to agent due to defensive mode\" agent_id=" + agent.ObjectName);
                sourceTask.SetFailed(new ApplicationException("Monitor is in defensive mode, can't connect to agent " + agent.ObjectName));
                throw new OperationCanceledException();
            }

            await source.OpenAsync();

            if (source.IsFaulted)
            {
                // Errors from the disconnect are only logged, so the caller still receives the
                // faulted source.
                try
                {
                    await DisconnectComputer(agent, connectivityState.ConnectionType, out _, source.FaultException);
                }
                catch (Exception ex)
                {
                    log.Warn($"Error transitioning a failed source ({agent.ID}) to disconnected state: {ex}");
                }
            }

            return source;
        }

        /// <summary>
        /// Dispatches an action over the inbound connection of the extension's currently selected
        /// alternative. It throws a generic Exception when the extension has no channel state or no
        /// connection exists for that alternative. Constructing the Guid throws if the
        /// alternative's ObjectGuid is not a valid Guid string.
        /// </summary>
        private async Task<ActionInvocationContext> ExecuteActionAsync(cuTreeItem extensionItem, IAction action)
        {
            var extensionChannelState = GetExtensionChannelState(extensionItem.oGuid)
                                        ?? throw new Exception("No state found for the provided extension");

            var selectedAlternativeGuid = extensionChannelState.CurrentAlternative.ObjectGuid;
            if (!agentsManger.ConnectionsProvider.TryGetConnection(new Guid(selectedAlternativeGuid), ConnectionType.Inbound, out var agentConnection))
                throw new Exception("Agent connection not found");

            return await agentConnection.StartActionAsync(action);
        }

        #endregion
    }
}
