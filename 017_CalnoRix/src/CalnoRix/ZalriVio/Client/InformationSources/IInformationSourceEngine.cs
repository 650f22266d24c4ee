/*
 * Contract for an engine that starts and stops, connects and disconnects extensions and computers,
 * tracks connection counts and weights, and runs agent lifecycle operations. Extensions are
 * handled as IExtensionConnectionRecord and computers as paMachineRecord. Computer connections are
 * split into inbound and outbound, and outbound ones can also be removed by a connection Guid.
 * Each agent operation returns a Task of paMachineSetupItem, and the weight methods return floats
 * per connection group. It exposes its agents manager, event log controller, repository tree,
 * records DB and location dispatcher, and raises ComputerDisconnected with MachineRecordEventArgs.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ExtensionServicesCommonTypes.Exceptions;
using global::ZalriVio.Common.Enums;
using global::ZalriVio.ConfigurationModels.Models.Extensions;
using global::ZalriVio.WCFConnector;
using global::ZalriVio.WCFConnector.Engines;
using ActionArgs = global::ZalriVio.ClusterMonitor.ActionArgs;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IInformationSourceEngine
    {
        void Start();        
        void Stop();
        /// <summary>
        /// Connect is overloaded: for an extension record it returns void, and for a computer it
        /// returns a Task, so only the computer form can be awaited.
        /// </summary>
        void Connect(IExtensionConnectionRecord hypervisor);
        void Disconnect(IExtensionConnectionRecord hypervisor);
        void ReConnect(IExtensionConnectionRecord extension);
        Task Connect(paMachineRecord computer);
        void Disconnect(paMachineRecord computer);
        InformationSourceTask ConnectToComputer(paMachineRecord computer);
        InformationSourceTask AddOutboundComputerConnection(paMachineRecord computer, IAgentCallback agentCallback);
        Task<AgentConnection> InitializeOutboundExtensionConnection(string extensionId, Guid connectionId, IAgentCallback agentCallback);
        bool TryRemoveInboundComputerConnection(paMachineRecord computer);

        /// <summary>
        /// These two overloads let an outbound connection be removed by its connection Guid or by
        /// its computer record, and both report the outcome with a bool in the Try style.
        /// </summary>
        bool TryRemoveOutboundComputerConnection(Guid connectionId);
        bool TryRemoveOutboundComputerConnection(paMachineRecord computer);
        ExtensionSourceChannelState GetExtensionChannelState(Guid extensionId);
        Task<ActionInvocationContext> StartActionOnExtension(IExtensionConnectionRecord connection, paAction action);

        IReadOnlyCollection<paMachineRecord> GetConnectedComputers();
        void DisconnectExcessiveOutboundComputers(float usageToDisconnect);

        List<paMachineRecord> GetAllComputers();
        /// <summary>
        /// crossedLicense is optional and defaults to null.
        /// </summary>
        void DisconnectAll(CrossedLicense crossedLicense = null);
        IAgentsManager AgentManager { get; }
        IEventLogController EventLogController { get; }
        IRepositoryTree RepositoryTree { get; }
        IRecordsDB RecordsDB { get; }
        ILocationChangesDispatcher LocationDispatcher { get; }

        int ConnectedInboundComputersCount { get; }
        int ConnectedOutboundComputersCount { get; }
        int ConnectedHypervisorsCount { get; }
        int ConnectedXDSitesCount { get; }
        int ConnectedCloudsCount { get; }
        int ConnectedNetScalerCount { get; }
        int ConnectedLinuxComputersCount { get; }

        void ApplyGPUExtensionSettings(IExtensionConnectionRecord connection);
        void ApplyExtensionConnectionSettings(IExtensionConnectionRecord connection, ExtensionConnectionSettingsChangedEventArgs change);
        Task<ExtensionConnectionInfo> ValidateHypervisorConnectionSettings(VMConnectionSettings connectionSettings, IExtensionViaSettings connectionViaSettings, ExtensionTypes ExtensionType);
        Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(VMConnectionSettings connectionSettings, string agentObjectGuid, bool agentIsStarted);
        /// <summary>
        /// Takes a factory for the channel state instead of a ready state, so the implementation
        /// decides when, or whether, to create it.
        /// </summary>
        void ConnectToExtensionRecord(IExtensionConnectionRecord hypervisor, Func<ExtensionSourceChannelState> stateCreator);

        Task<paMachineSetupItem> StartAgent(paMachineRecord computer);
        Task<paMachineSetupItem> StopAgent(paMachineRecord computer);
        Task<paMachineSetupItem> RestartAgent(paMachineRecord computer);
        Task<paMachineSetupItem> UninstallAgent(paMachineRecord computer);
        Task<paMachineSetupItem> UpgradeAgent(paMachineRecord computer);
        Task<paMachineSetupItem> InstallAgentAsMasterImage(paMachineRecord computer);
        Task<paMachineSetupItem> ChangeAgentPort(paMachineRecord computer, int port);
        Task<paMachineSetupItem> DeployAgent(paMachineRecord computer);
        Task<paMachineSetupItem> DeployAgentWithDotnet(paMachineRecord computer);

        bool IsLegitDeploymentDisconnect(AgentConnectivityState state, Exception faultException);
        void RemoveLDC(Guid ldcGuid);
        bool ConnectedLinuxComputersByGuid(string ldcGuid);

        /// <summary>
        /// Four weight totals, each a float: all connected sources, inbound connections, outbound
        /// connections, and inbound computer connections.
        /// </summary>
        float GetTotalWeightForConnectedSources();
        float GetTotalWeightForInboundConnections();
        float GetTotalWeightForOutboundConnections();
        float GetTotalWeightForInboundComputerConnections();
        event EventHandler<MachineRecordEventArgs> ComputerDisconnected;

        /// <summary>
        /// IsMonitor has both a getter and a setter, so the engine's role can be changed after
        /// construction.
        /// </summary>
        bool IsMonitor
        {
            get;
            set;
        }
    }
}
