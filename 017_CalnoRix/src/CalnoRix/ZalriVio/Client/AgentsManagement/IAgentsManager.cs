/*
 * Top-level agent management contract that bundles the deployment and connection providers with
 * the connection options. It opens and closes process channels per information source. It runs
 * actions, looks up the context of an action already running, and posts messages. Events announce
 * changes to the PoD option and the Linux interval, carrying no data, and connection disruptions,
 * carrying ConnectionDisruptedEventArgs.
 */
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface IAgentsManager
    {
        IAgentDeploymentProvider DeploymentProvider { get; }
       
        IAgentConnectionProvider ConnectionsProvider { get; }
        AgentConnectionOptions ConnectionOptions { get; }
        void ApplyConnectionOptionsChanges(AgentConnectionOptions ConnectionOptions);

        bool ProcessDisabled { get; }
        void OpenProcessChannel(Guid informationSource);

        void CloseProcessChannel(Guid informationSource);
        int PodProcessThreshold { get; }
        bool HasOpenedConnectionToConsole(Guid connectionId);
        Task<ActionInvocationContext> RunAction(paAction action);

        Task<ActionInvocationContext> GetRunningActionContext(paAction action);

        Task PostMessage(paAction action);
        event EventHandler PODOptionChanged;
        event EventHandler<ConnectionDisruptedEventArgs> ConnectionDisrupted;  
        event EventHandler LinuxIntervalChanged;
    }
}
