/*
 * Connects the client to agents on machines and runs extension calls through those agents. Each
 * public method first gets an agent connection, through ConnectToComputer or ConnectAgentAsync,
 * then passes it to the agents manager's providers. When deployment is enforced and auto-deploy is
 * on, deployment must succeed before a connection is tried. Version checks run only when the
 * connection has a valid agent id, so the provider calls still run for connections without one.
 */
using ZalriVio.Common.Enums;
using ZalriVio.WebSocket.Contracts.V1;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Inbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Machines;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Hypervisors;
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
	public partial class InformationSourceEngine : IInformationSourceEngine
	{
		public async Task EnforceAgentInstallationAndConnect(paMachineRecord machine)
		{
			cuComputerTreeItem computerTreeItem = machine.TreeItemConfiguration as cuComputerTreeItem;
			// Both conditions must hold; enforcement without auto-deploy skips deployment and goes
			// straight to connecting.
			if (agentsManger.DeploymentProvider.EnforceDeployment(computerTreeItem) && agentsManger.DeploymentProvider.IsAutoDeployEnabled)
			{
				log_CAM.Debug("Connect Agent " + (!string.IsNullOrEmpty(machine.FQDN) ? machine.FQDN : machine.sName) + ", inside AutoDeploy condition");
				var deployResult = await DeployAgent(machine);
				// Any state other than Success ends the method without connecting.
				if (deployResult.Success != eTestState.Success)
				{
					return;
				}
			}

			// Awaiting InformationStreamOpenTask means the method completes only once the agent's
			// information stream has opened.
			AgentInformationSource informationSource = await ConnectToComputer(machine).InformationStreamOpenTask;
		}

		public async Task<ExtensionConnectionInfo> ValidateHypervisorConnectionSettings(IExtensionViaSettings se, ExtensionTypes extensionType, Hypervisors.VMConnectionSettings vmConnectionSettings)
		{
			AgentConnection agentConnection = await ConnectAgentAsync(se.ObjectGuid, se.StartAgent);
			if (HasValidAgentId(agentConnection))
			{
				CheckExtensionVersion(agentConnection.AgentVersion, extensionType, vmConnectionSettings);
			}
			// Validation runs whether or not the agent id was valid; only the version checks
			// around it are skipped.
			var validationResult = await agentsManger.ConnectionsProvider.ValidateExtensionConnectionSettings(agentConnection, vmConnectionSettings);
			if (HasValidAgentId(agentConnection))
			{
				validationResult.IsDifferentAgentVersion = IsVersionBetweenMinimumAndConsole(agentConnection.AgentVersion, extensionType);
			}
			return validationResult;
		}

		public async Task<ExtensionConnectionInfo> AzureFetchResourceGroups(string computerDNS, ExtensionTypes extensionType, Hypervisors.VMConnectionSettings vmConnectionSettings, bool startAgent)
		{
			AgentConnection agentConnection = await ConnectAgentAsync(computerDNS, startAgent);
			if (HasValidAgentId(agentConnection))
			{
				CheckExtensionVersion(agentConnection.AgentVersion, ExtensionTypes.Azure, vmConnectionSettings);
			}

			var azureResult = await agentsManger.ConnectionsProvider.GetExtensionConnectionInfoDetails(agentConnection, vmConnectionSettings);

			// A failed result is logged as a warning but still returned, so the caller decides how
			// to handle it.
			if (!azureResult.Success)
			{
				log.Warn($"message=\"Failed to get Azure resource groups.\" error_message=\"{azureResult.ErrorMessage}\", error_code={azureResult.ErrorCode} name={azureResult.Name}");
			}
			return azureResult;
		}
	}
}
