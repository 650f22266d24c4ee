/*
 * Contract for deploying and controlling agents on computers in the tree. Each per-computer
 * operation returns a DeploymentTask for that computer, and HasOnGoingTask lets a caller find one
 * already running before starting another. Prerequisite and ping check toggles and a deployment
 * concurrency setting shape how deployments run. ApplyDeploymentOptions replaces the options that
 * are read back through DeploymentOptions.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface IAgentDeploymentProvider
    {
        bool CheckPrerequisites { get; set; }

        bool CheckPing { get; set; }
        int MaxDeploymentConcurrency { get; set; }

        AgentSettingsModel DeploymentOptions { get; }

        bool IsAutoDeployEnabled { get; }

        void SetServiceMode();

        DeploymentTask StartAgent(cuComputerTreeItem computer);

        DeploymentTask StoptAgent(cuComputerTreeItem computer);

        DeploymentTask RestartAgent(cuComputerTreeItem computer);

        DeploymentTask UninstallAgent(cuComputerTreeItem computer);

        DeploymentTask UpgradeAgent(cuComputerTreeItem computer);

        DeploymentTask InstallAgentAsMasterImage(cuComputerTreeItem computer);

        DeploymentTask ChangeAgentPort(cuComputerTreeItem computer);

        DeploymentTask DeployAgent(cuComputerTreeItem computer);

        DeploymentTask DeployAgentWithDotnet(cuComputerTreeItem computer);

        /// <summary>
        /// Dotnet issues are tracked per computer id: HasDotNetIssues queries the record and
        /// ClearDotNetIssues resets it, while DeployAgentWithDotnet is a separate path from
        /// DeployAgent.
        /// </summary>
        bool HasDotNetIssues(Guid computerId);

        void ClearDotNetIssues(Guid computerId);

        /// <summary>
        /// Try-style lookup: returns whether the computer has a task in progress and, when it does,
        /// hands that task out.
        /// </summary>
        bool HasOnGoingTask(Guid computerId, out DeploymentTask task);

        /// <summary>
        /// The hypervisor kind is passed as a plain int, so callers and implementations must agree
        /// on the numbering themselves.
        /// </summary>
        Task InstallHypervisorExtension(AgentConnection connection, string runtime, int hyervisorType);

        void TryEnforceSecureOrganization(string dnsName, string domainDnsName);
       
        bool EnforceDeployment(cuComputerTreeItem config);

        void ApplyDeploymentOptions(AgentSettingsModel options);
    }
}
