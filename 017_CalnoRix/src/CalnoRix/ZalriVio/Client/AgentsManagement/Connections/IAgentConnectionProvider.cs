/*
 * Contracts for managing agent connections. IAgentConnectionProvider is the main one: it looks up,
 * opens and closes connections, starts and stops computer and extension information sources, and
 * dispatches agent messages. It also holds active-mode and interval settings and applies
 * configuration changes handed to it, and it is a repetitive job that must be disposed. The
 * logger, version stats and deferred action interfaces each describe a subset of these duties. The
 * provider restates their signatures instead of inheriting them.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using log4net.Config;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    /// <summary>
    /// Receives timing spans for information events as TimeSpan values: execution time, total
    /// execution time and waiting time.
    /// </summary>
    public interface IAgentConnectionLogger
    {
        void LogInformationEventsExecutionTime(TimeSpan span);
        void LogInformationEventsTotalExecutionTime(TimeSpan span);
        void LogInformationEventsWaitingTime(TimeSpan span);
    }

    /// <summary>
    /// Updates version statistics from a connection and the agent version it reports; isOnConnect
    /// tells the implementation whether the call is made at connect time.
    /// </summary>
    public interface IAgentConnectionsVersionStatsManager
    {
        void UpdateAgentStatsFromInfo(AgentConnection connection, Version agentVersion, bool isOnConnect);
    }

    public interface IAgentConnectionProvider : IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Try pattern: returns false when no connection matches both the id and the connection
        /// type, and the out value is then not to be relied on.
        /// </summary>
        bool TryGetConnection(Guid id, ConnectionType connectionType, out AgentConnection connection);
        Task<AgentConnection> Connect(AgentConnectionBuilder builder);
        /// <summary>
        /// C# async methods cannot have out parameters, so an implementation returning this Task
        /// must set failedReason synchronously, before the Task is handed back.
        /// </summary>
        Task Disconnect(Guid connectionId, ConnectionType connectionType, out string failedReason);
        /// <summary>
        /// Both outbound methods take an Outbound.IAgentCallback. CreateOutboundAgentConnection
        /// starts from a builder, while InitializeOutboundConnection starts from an already created
        /// connection.
        /// </summary>
        Task<AgentConnection> CreateOutboundAgentConnection(AgentConnectionBuilder connectionBuilder, Outbound.IAgentCallback agentCallback);
        Task<AgentConnection> InitializeOutboundConnection(AgentConnection connection, Outbound.IAgentCallback agentCallback);
        /// <summary>
        /// Starting a computer source is asynchronous but stopping it is synchronous, unlike the
        /// extension pair below, where both return Task.
        /// </summary>
        Task InitiateComputerInformationSource(ZalriVioInformationSource informationSource);
        void TerminateComputerInformationSource(ZalriVioInformationSource informationSource);
        /// <summary>
        /// These five extension members repeat IExtensionConnectionProvider signature for
        /// signature. This interface does not inherit it, so an implementation of one is not usable
        /// as the other without declaring both.
        /// </summary>
        Task InitiateExtensionInformationSource(ExtensionInformationSource informationSource);
        Task TerminateExtensionInformationSource(ExtensionInformationSource informationSource);
        Task ChangeExtensionSourceSettings(ExtensionInformationSource informationSource);
        Task<ExtensionConnectionInfo> ValidateExtensionConnectionSettings(AgentConnection connection, VMConnectionSettings settings);
        Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(AgentConnection connection, VMConnectionSettings settings);
        void ProcessAgentMessage(ConnectionMessageEventArgs e);
        /// <summary>
        /// Opening the local connection is synchronous while closing it is asynchronous; the opened
        /// connection is read back through LocalConnection.
        /// </summary>
        void OpenLocalConnection();
        Task CloseLocalConnection();
        
        /// <summary>
        /// Mutable tuning settings for active collection and Linux polling, set from outside while
        /// the provider runs.
        /// </summary>
        bool IsActiveMode { get; set; }
        int ActiveModeConcurrency { get; set; }
        int ActiveModeInterval { get; set; }
        int LinuxInterval { get; set; }
        bool ProcessDisabled { get; set; }
        AgentEventLogSettingsModel AgentConfiguration { get; }
        IPartitionedTaskFactory<Guid> InformationSourceTaskFactory { get; }
        LocalAgentConnection LocalConnection { get; }

        Task ApplyNewSessionBranchSettings(BranchMappingModel settings);
        Task ApplyNewAgentConfiguration(AgentEventLogSettingsModel agentConfig);
        Task ApplyNewAppLoadTimeConfig(AppLoadTimeMonitoringConfig config);
        Task ApplyNewClientMetricsSettings(ClientMetricsConfig config);

        /// <summary>
        /// Raised for messages arriving on a connection; ProcessAgentMessage takes the same
        /// ConnectionMessageEventArgs type.
        /// </summary>
        event EventHandler<ConnectionMessageEventArgs> ConnectionMessageReceived;
        IConnectionsMetricsLogger MetricsLogger { get; }
        IAgentsStateRepository AgentsStateRepository { get; }
        List<AuthorizedClaim> GenerateClaim(string claim, AgentChannelInfo agentInfo,string policy);
        X509Certificate2 ClientCertificate { get; }

        IAuthKeyPairProvider OrgKeyPairProvider { get; }

        /// <summary>
        /// Active collection cycle length held as a double in seconds, so fractional cycles can be
        /// expressed.
        /// </summary>
        double ActiveCollectionCycleInSec { get; set; }

        /// <summary>
        /// Schedules cleanUpAction to run after postponeTime for the computer named by dnsName and
        /// connection type; CancelCleanUpAction takes the same key and returns a bool outcome.
        /// </summary>
        void PostponeCleanUpAction(string dnsName, ConnectionType connectionType, Action cleanUpAction, TimeSpan postponeTime);
        bool CancelCleanUpAction(string dnsName, ConnectionType connectionType);
        void UpdateAgentStatsFromInfo(AgentConnection connection, Version agentVersion, bool isOnConnect);
        Task<string> ConnectOutboundExtension(string extensionId, string monitorAddress, string connectionId);
    }

    /// <summary>
    /// Same postpone and cancel pair as on the provider, plus FinalizeAllActions acting on all
    /// pending actions in one call.
    /// </summary>
    public interface IComputerDeferredActionHandler
    {
        void PostponeCleanUpAction(string dnsName, ConnectionType connectionType, Action cleanUpAction, TimeSpan postponeTime);
        bool CancelCleanUpAction(string dnsName, ConnectionType connectionType);
        void FinalizeAllActions();
    }
}
