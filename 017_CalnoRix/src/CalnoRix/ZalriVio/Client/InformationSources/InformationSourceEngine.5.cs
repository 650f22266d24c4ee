/*
 * Deploys and controls remote agents for machine records through the agent manager's deployment
 * provider. The three public deploy methods pass a selector that chooses the provider operation.
 * Deploy builds a placeholder setup item and a deployment routine and hands both to RunDeployment.
 * The routine marks the machine Deploying, feeds progress into the record and applies the setup
 * result to the tree item. On success it opens an inbound connection; otherwise it records the
 * error. ApplyAgentOperation follows the same path for agent control operations, then completes,
 * reconnects, disconnects or removes the machine depending on the returned AgentControlState.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        private Task<paMachineSetupItem> Deploy(paMachineRecord machine, Func<IAgentDeploymentProvider, cuComputerTreeItem, DeploymentTask> provider)
        {
            // Placeholder result that starts out as Failed with ping skipped, so it reports a
            // failure unless a real setup item replaces it.
            Func<paMachineSetupItem> createSetupItem = () =>
            {
                paMachineSetupItem setupItem = new paMachineSetupItem()
                {
                    ComputerName = machine.GetDispalyName(),
                    FQDN = machine.FQDN,
                    bInstallMode = true,
                    DomainDnsName = machine.DomainDnsName,
                    SkipPreRequisites = true,
                    Port = machine.iPort,
                    Success = eTestState.Failed,
                    CheckPing = false,
                    Ping = eTestState.Skip
                };
                // NetBios reuses the display name chosen above rather than a separate value from
                // the record.
                setupItem.NetBios = setupItem.ComputerName;
                return setupItem;
            };

            Func<Task<paMachineSetupItem>> deployAsync = async () =>
            {
                IAgentDeploymentProvider deploymentProvider = this.agentsManger.DeploymentProvider;
                // A missing provider fails the routine before the machine state is touched.
                if (deploymentProvider == null)
                    throw new InvalidOperationException();
                cuComputerTreeItem target = machine.TreeItemConfiguration as cuComputerTreeItem;
                // The state is set before the provider call, so the machine shows Deploying for
                // the whole job.
                this.UpdateMachineState(machine, eClientState.Deploying, ConnectionType.Inbound);
                DeploymentTask task = provider(deploymentProvider, target);
                task.OnProgress(i => machine.SetInstallProgress(i));
                await task.JobTask;
                // The setup result is applied to the tree item whether or not the job succeeded.
                this.ApplySetupResult(task.SetupItem, (cuComputerTreeItem) machine.TreeItemConfiguration);

                if (task.IsSuccess())
                {
                    // On success the routine returns only after the inbound information stream is
                    // open, so a connection failure surfaces as an exception instead of a setup
                    // item.
                    await this.ConnectToComputer(machine).InformationStreamOpenTask;
                    return task.SetupItem;
                }

                machine.sLastError = task.Description;
                UpdateMachineState(machine, eClientState.Error, ConnectionType.Inbound);
                return task.SetupItem;
            };

            return this.RunDeployment(machine, createSetupItem, deployAsync);
        }

        public async Task<paMachineSetupItem> DeployOnExistingPort(paMachineRecord machine)
        {
            // The port is read once here, and the selector passes this value to ChangeAgentPort.
            int port = machine.iPort;
            return await this.Deploy(machine,
                (c, ct) => c.ChangeAgentPort(GetMachineSetupItem(ct, port))).ConfigureAwait(false);
        }

        public Task<paMachineSetupItem> DeployAgent(paMachineRecord machine)
        {
            return this.Deploy(machine, (c, ct) => c.DeployAgent(ct));
        }

        public Task<paMachineSetupItem> DeployAgentWithDotnet(paMachineRecord machine)
        {
            return this.Deploy(machine, (c, ct) => c.DeployAgentWithDotnet(ct));
        }

        private void SetDeployedStatus(cuComputerTreeItem item)
        {
            // Requests a configuration change that sets the captured item's deployment status to
            // Success.
            this.configAdapter.ApplyConfigurationChangesAsync<cuComputerTreeItem>(item,
                x => item.eDeploymentStatus = MachineDeploymentStatus.Success);
        }

        private Task<paMachineSetupItem> ApplyAgentOperation(paMachineRecord machine, AgentOperations operation, bool disconnect, Func<IAgentDeploymentProvider, cuComputerTreeItem, DeploymentTask> provider, bool reconnect)
        {
            Func<Task<paMachineSetupItem>> reconnectAsync = async () =>
            {
                IAgentDeploymentProvider deploymentProvider = this.agentsManger.DeploymentProvider;
                if (deploymentProvider == null)
                    throw new InvalidOperationException();
                cuComputerTreeItem computerItem = machine.TreeItemConfiguration as cuComputerTreeItem;

                AgentConnectivityState connectivityState;
                // The lookup on the shared connection dictionary is made under a lock on that
                // dictionary.
                lock (this.connectedComputers)
                {
                    this.connectedComputers.TryGetValue(CreateConnectionKey(machine, ConnectionType.Inbound), out connectivityState);
                }
                if (connectivityState != null)
                    connectivityState.LastAgentOperation = operation;

                // Stays empty unless a disconnect is requested, and serves as the fallback error
                // description on failure.
                string disconnectError = "";
                if (disconnect)
                    await this.DisconnectComputer(machine, ConnectionType.Inbound, out disconnectError, null);

                this.UpdateMachineState(machine, eClientState.AgentControl, ConnectionType.Inbound);
                DeploymentTask task = provider(deploymentProvider, computerItem);
                task.OnProgress(machine.SetInstallProgress);
                await task.JobTask;

                // Results that are not AgentControlState are returned at once, with no state
                // completion or error handling.
                AgentControlState agentControlState = task.SetupItem as AgentControlState;
                if (agentControlState == null)
                {
                    return task.SetupItem;
                }

                if (task.IsSuccess())
                {
                    // A new listening port is written both to the stored configuration and to the
                    // record's computer item, so the two stay in step.
                    if (agentControlState.OperationType == AgentOperations.SetListeningPort)
                    {
                        int iPort = task.SetupItem.Port;
                        this.configAdapter.ApplyConfigurationChangesAsync<cuComputerTreeItem>(
                            computerItem,
                            x => x.iPort = iPort);
                        machine.oComputerItem.iPort = iPort;
                    }

                    bool needRestart = agentControlState.NeedRestart;
                    // If no restart is needed and nothing was disconnected, control completes at
                    // once. A restart with reconnect makes it connect again. Otherwise, if
                    // disconnect was requested, it disconnects. With a restart, no reconnect and
                    // no disconnect, none of these runs.
                    if (!needRestart && !disconnect)
                    {
                        this.CompleteAgentControl(machine, agentControlState);
                    }
                    else if (needRestart & reconnect)
                    {
                        var connectTask = this.ConnectToComputer(machine);
                        try
                        {
                            await connectTask.InformationStreamOpenTask;
                        }
                        catch (Exception ex)
                        {
                            // A failed reconnect turns a successful operation into a failed result
                            // with the full exception chain as its description.
                            agentControlState.Connection = eTestState.Failed;
                            agentControlState.Success = eTestState.Failed;
                            agentControlState.Description = sxDebug.GetRecursiveException(ex);
                        }
                        finally
                        {
                            // Completion runs whether or not the reconnect succeeded.
                            this.CompleteAgentControl(machine, agentControlState);
                        }
                    }
                    else if (disconnect)
                    {
                        // The returned task is discarded, so the routine does not wait for this
                        // disconnect.
                        _ = this.DisconnectComputer(machine, ConnectionType.Inbound, out string _, null);
                    }

                    if (agentControlState.OperationType == AgentOperations.Remove)
                    {
                        // A successful Remove also drops the machine from the configuration.
                        await configAdapter.RemoveUninstalledComputer(machine);
                    }
                }
                else
                {
                    machine.sLastError = agentControlState.Description;
                    machine.IsDotNetDeployRequired = agentControlState.IsDotNetDeployRequired;
                    // When the result carries no description, the disconnect error takes its
                    // place.
                    if (agentControlState.Description == null)
                        agentControlState.Description = disconnectError;
                    UpdateMachineState(machine, eClientState.Error, ConnectionType.Inbound);
                    // The machine stays in Error for three seconds before control completes.
                    await Task.Delay(3000);
                    this.CompleteAgentControl(machine, agentControlState);
                }

                return agentControlState;
            };

            return this.RunAgentOperation(machine, reconnectAsync);
        }
    }
}
