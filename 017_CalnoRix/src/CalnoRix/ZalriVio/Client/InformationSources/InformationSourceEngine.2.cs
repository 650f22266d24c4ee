/*
 * Handles the disconnect side of the engine, checks that a hypervisor connection can be reached
 * through an agent, and reports how many sources of each kind are connected. Two shared
 * dictionaries hold the live sources: connectedComputers for agent machines and
 * connectedExtensions for extension sources. Each LINQ query over them runs inside a lock on that
 * dictionary and is materialized before the lock is released. Callers then act on that fixed list
 * outside the lock. Validation runs in a set order: resolve the connection info, connect to the
 * agent if the route is not direct, then check the agent's version and whether it is offline.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Windows;
using log4net;
using CalnoRix;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Connectivity;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Citrix;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.HorizonView;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Connectivity.Secured;
using CalnoRix.ZalriVio.Connectivity.Secured.Contracts.WCF;
using CalnoRix.ZalriVio.Connectivity.Secured.Exceptions;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors.GPU;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ClientShell;
using ZalriVio.Auditing.Svc.Model;
using ZalriVio.ServiceDiscovery;
using ZalriVio.WCFConnector;
using ZalriVio.WCFConnector.Contracts.NonWCF;
using ZalriVio.WCFConnector.Contracts.NonWCF.Machines;
using ZalriVio.WCFConnector.Credentials;
using ZalriVio.WCFConnector.Credentials.LocalDB;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WCFConnector.PinningIssues;
using Newtonsoft.Json;
using OperativeSystem;
using OutboundConnectivity;
using Setting;
using Common.Services;
using ZalriVio.Client.Base;
using ZalriVio.Common.Notifications;
using ZalriVio.Configuration.Client.Authentication;
using ZalriVio.Configuration.Client.HttpSynchronization;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.WCFConnector.TempConfiguration;
using License.WS.Shared.License.ClassicLicense;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Extensions.Events;
using CalnoRix.ZalriVio.Connectivity.CrossConnectNetwork;
using ZalriVio.Users;
using ZalriVio.Core.Users;

namespace CalnoRix.ZalriVio.Client.InformationSources;

public partial class InformationSourceEngine : IInformationSourceEngine
{
    /// <summary>
    /// Removes outbound connections, largest estimated usage first, until the released usage
    /// reaches usageToDisconnect. Example: usages 5, 3 and 2 with a target of 6 remove 5 (total 5),
    /// then 3 (total 8), and stop before 2. A target of zero or less removes nothing, because the
    /// check runs before the first removal.
    /// </summary>
    public void DisconnectExcessiveOutboundComputers(float usageToDisconnect)
    {
        // Running total of usage released so far, compared with the target before each removal.
        float usageToRelease = 0f;
        IReadOnlyCollection<Tuple<Guid, float>> connectedOutboundMachineConnectionProtocolUsage = GetConnectedComputerUsage();
        //sort computers in decreasing usage order
        List<Tuple<Guid, float>> sortedMachineUsageList = connectedOutboundMachineConnectionProtocolUsage.OrderByDescending(x => x.Item2).ToList();
        log.Info($"event_name=DisconnectExcessiveOutboundComputersStarting connectedOutboundMachinesCount={sortedMachineUsageList.Count} usageToRelease={usageToDisconnect}");
        foreach (var machineUsageConnectionId in sortedMachineUsageList)
        {
            if (usageToRelease >= usageToDisconnect)
                break;
            if (!TryRemoveOutboundComputerConnection(machineUsageConnectionId.Item1))
                log.Warn($"event_name=RemoveComputerConnectionFailed connectionId={machineUsageConnectionId.Item1} usage={machineUsageConnectionId.Item2}");
            else
                log.Info($"event_name=RemoveComputerConnectionSucceeded connectionId={machineUsageConnectionId.Item1} usage={machineUsageConnectionId.Item2}");
            // Added whether or not the removal succeeded, so a failed removal still counts toward
            // the target and ends the loop just as early.
            usageToRelease += machineUsageConnectionId.Item2;
        }
        log.Info($"event_name=DisconnectExcessiveOutboundComputersFinished releasedUsage={usageToRelease}");
    }

    /// <summary>
    /// Returns (ConnectionId, estimated protocol usage) pairs for outbound connections only. The
    /// list is built with ToList inside the lock, so the caller can remove connections while
    /// iterating without holding the lock.
    /// </summary>
    private IReadOnlyCollection<Tuple<Guid, float>> GetConnectedComputerUsage()
    {
        lock (connectedComputers)
            return connectedComputers.Values.Where(x => x.Connection.IsOutbound)
                .Select(x => new Tuple<Guid, float>(x.ConnectionId, x.Connection.ProtocolConnectivityEstimatedUsage))
                .ToList();
    }

    /// <summary>
    /// Counts entries whose connection has the given ConnectionType; feeds the inbound and outbound
    /// count properties.
    /// </summary>
    private int CountConnectedComputers(ConnectionType connectionType)
    {
        lock (connectedComputers) // NOTE: linq throws an exception for iterating changed collection
            return connectedComputers.Values.Count((c) => c.Connection.ConnectionType == connectionType);
    }

    /// <summary>
    /// A null license disconnects every category. Otherwise the sessions flag covers agent
    /// computers, hypervisor, AWS, Azure and XD site connections, while NetScaler and Linux
    /// connections each follow their own flag.
    /// </summary>
    public void DisconnectAll(CrossedLicense crossedLicense = null)
    {
        {
            log.Debug($"DisconnectAll, stacktrace is:{sxDebug.GetStackTraceWithDeclaringType()}");
            IEnumerable<IExtensionConnectionRecord> connections;
            // Snapshot of the extension connections, taken once under the lock, so the Disconnect
            // calls below run outside the lock on a fixed list.
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                connections = connectedExtensions.Values.Select(x => x.InformationSource.Connection).ToList();
            if (crossedLicense == null || crossedLicense.IsSessionsCrossedLicense)
            {
                foreach (var connectedComputer in GetConnectedComputers())
                    Disconnect(connectedComputer);
                foreach (var connection in connections.OfType<paHypervisorConnection>())
                    Disconnect(connection);
                foreach (var connection in connections.OfType<paAwsConnection>())
                    Disconnect(connection);
                foreach (var connection in connections.OfType<paAzureConnection>())
                    Disconnect(connection);
                foreach (var connection in connections.OfType<paXDSiteConnection>())
                    Disconnect(connection);
            }

            if (crossedLicense == null || crossedLicense.IsCrossedNetScaler)
                DisconnectNetScalerConnections(connections);

            if (crossedLicense == null || crossedLicense.IsCrossedLinux)
                DisconnectLinuxConnections(connections);
        }
    }

    /// <summary>
    /// Filters by runtime type and casts, so each item reaches Disconnect with the static type
    /// paNetScalerConnection.
    /// </summary>
    private void DisconnectNetScalerConnections(IEnumerable<IExtensionConnectionRecord> connections)
    {
        foreach (var nsConnection in connections.Where(c => c is paNetScalerConnection).Select(c => (paNetScalerConnection)c))
            Disconnect(nsConnection);
    }

    /// <summary>
    /// Unlike the NetScaler variant, items are passed on with their IExtensionConnectionRecord
    /// static type.
    /// </summary>
    private void DisconnectLinuxConnections(IEnumerable<IExtensionConnectionRecord> connections)
    {
        foreach (var linuxConnection in connections.Where(x => x is paLinuxComputerConnection))
            Disconnect(linuxConnection);
    }

    /// <summary>
    /// Acts only when the record is currently in connectedExtensions and is a hypervisor
    /// connection; other record types match no case and nothing happens. The whole call, including
    /// the GPU manager update, runs while holding the connectedExtensions lock.
    /// </summary>
    public void ApplyGPUExtensionSettings(IExtensionConnectionRecord connection)
    {
        lock (connectedExtensions)
        {
            if (connectedExtensions.TryGetValue(connection.oGuid, out ExtensionSourceChannelState state))
            {
                switch (connection)
                {
                    case paHypervisorConnection hypConn:
                        {
                            var spec = hypConn.CreateConnectionSpec();
                            // A null manager from the factory is skipped by the null-conditional
                            // call below.
                            IGpuHostConnectionManager mgr = HypervisorFactory.Instance.GetGpuHostConnectionManager(spec, true);
                            mgr?.ChangeConfiguration(spec);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Chooses a reaction to a settings change: ignore it, refresh an alternative source, refresh
    /// the current source, reconnect a repository branch, or connect a record that is not yet
    /// connected.
    /// </summary>
    public void ApplyExtensionConnectionSettings(IExtensionConnectionRecord connection, ExtensionConnectionSettingsChangedEventArgs change)
    {
        // Ignore if only state changed
        if (change.IsGpuConnectionChanged
            && !change.ConnectionDetailsChanged
            && !change.ViaSettinsChanged
            && !change.InvalidateSettingsRequired
            && !change.IsIntervalChanged
            )
            return;

        // Only the lookup runs under the lock; the reactions below run without it.
        ExtensionSourceChannelState state;
        bool found;
        lock (connectedExtensions)
            found = connectedExtensions.TryGetValue(connection.oGuid, out state);

        if (found)
        {
            // If an alternative source exists and the connection details also changed, only the
            // alternative is refreshed. If an alternative exists but the details did not change,
            // nothing further happens. With no alternative, the repository branch is reconnected.
            if (change.ViaSettinsChanged)
            {
                // We might have something to fix first.
                ExtensionInformationSource alternativeInformationSource;
                var hasAlternative = state.InvalidateAlternatives(out alternativeInformationSource);
                if (hasAlternative)
                {
                    if (change.ConnectionDetailsChanged)
                    {
                        alternativeInformationSource.InvalidateSettingsAsync();
                        return;
                    }
                }
                else
                {
                    InvalidateRepositoryBranch(connection);
                    return;
                }
            }
            else if (change.InvalidateSettingsRequired || change.IsIntervalChanged)
            {
                // Starts the refresh without awaiting it, so this method returns before the new
                // settings take effect.
                state.InformationSource.InvalidateSettingsAsync();
                return;
            }
        }
        else
        {
            // The record was changed, but we were not connected. Initiate connection.
            if (change.IsResponse)
            {
                Connect(connection);
            }
        }
    }

    /// <summary>
    /// Only repository records are handled: ReconnectExtensionRecord is called on the record and
    /// each descendant in pre-order. Other record types are ignored.
    /// </summary>
    private void InvalidateRepositoryBranch(IExtensionConnectionRecord connection)
    {
        paRepositoryRecord repRecord = connection as paRepositoryRecord;
        if (repRecord != null)
        {
            RepositoryTree.PreOrder(repRecord, ReconnectExtensionRecord);
            return;
        }
    }

    /// <summary>
    /// Runs on the thread pool. A direct route returns at once without touching an agent. Otherwise
    /// it makes an outbound connection to the agent named by AgentConnectionKey and throws
    /// AgentNotFound if that fails. It then applies the version and offline checks, whose
    /// exceptions surface through the returned task.
    /// </summary>
    public virtual Task<ExtensionConnectionInfo> ValidateHypervisorConnectionSettings(VMConnectionSettings connectionSettings,
        IExtensionViaSettings connectionViaSettings, ExtensionTypes ExtensionType)
    {
        return Task.Run<ExtensionConnectionInfo>(async () =>
        {
            ExtensionConnectionInfo connectionInfo = await connectionViaSettings.GetConnectionInfoDetailsAsync(connectionSettings, null, false);
            if (connectionInfo.IsDirect)
                return connectionInfo;

            AgentConnection agentConnection = await ConnectToMachineAsync(connectionInfo.AgentConnectionKey, ConnectionType.Outbound);
            if (agentConnection == null)
                throw new ExtensionConnectionException("Agent not found", ExtensionErrorReason.AgentNotFound);

            ValidateAgentConnection(agentConnection, ExtensionType, connectionSettings);

            return connectionInfo;
        });
    }

    public Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(VMConnectionSettings connectionSettings,
        string agentObjectGuid, bool agentIsStarted)
    {
        // Moves GetConnectionInfoDetailsAsync onto the thread pool so the caller gets a task
        // without running its synchronous start on the calling thread.
        return Task.Run(async () => await GetConnectionInfoDetailsAsync(connectionSettings, agentObjectGuid, agentIsStarted));
    }

    /// <summary>
    /// Returns null for an empty or whitespace guid. An existing Connected entry for the agent is
    /// reused first. If the agent is started, an inbound connection is tried before falling back to
    /// outbound. Returns null when both attempts fail.
    /// </summary>
    private async Task<AgentConnection> ConnectAgentAsync(string agentObjectGuid, bool agentIsStarted)
    {
        AgentConnection agentConnection = null;
        if (!string.IsNullOrWhiteSpace(agentObjectGuid))
        {
            var agentConnectionKey = new AgentLocation() { AgentObjectGuid = agentObjectGuid };
            // Enumerates connectedComputers without taking its lock, unlike the other queries
            // here.
            var existingComputerConnection = this.connectedComputers.Values.FirstOrDefault(
                c => c.Connection.AgentObjectGuid == agentObjectGuid && c.Connection.agentState == LiveLookupConnectionState.Connected);
            if (existingComputerConnection != null)
            {
                return existingComputerConnection.AgentConnection;
            }
            else if (agentIsStarted) // If the agent is started, try an inbound connection (regardless of the way) first
            {
                log.Info($"event_name=inbound_connection_attempt message='attempt inbound connection' agent_object_guid={agentObjectGuid}");
                // TimeSpan(0, 0, 1) is one second, so an unreachable inbound route delays the
                // outbound attempt by at most about that long.
                agentConnection = await this.ConnectToMachineAsync(agentConnectionKey, ConnectionType.Inbound, timeoutOverride: new TimeSpan(0, 0, 1));
                if (agentConnection != null)
                {
                    log.Info($"event_name=inbound_connection_success message='inbound connection success' agent_object_guid={agentObjectGuid}");
                    return agentConnection;
                }
                log.Info($"event_name=inbound_connection_attempt message='inbound connection failed' agent_object_guid={agentObjectGuid}");
            }


            agentConnection = await this.ConnectToMachineAsync(agentConnectionKey, ConnectionType.Outbound, timeoutOverride: new TimeSpan(0, 0, 1));
            if (agentConnection != null)
            {
                log.Info($"event_name=outbound_connection_sucesss message='outbound connection success' agent_object_guid={agentObjectGuid}");
            }
            else
            {
                log.Info($"event_name=outbound_connection_failed message='outbound connection failed' agent_object_guid={agentObjectGuid}");
            }
        }
        return agentConnection;
    }

    /// <summary>
    /// False when AgentInfo is null; otherwise true only for a non-empty AgentID.
    /// </summary>
    private bool HasValidAgentId(AgentConnection c)
    {
        return
                c.AgentInfo != null ?
                !c.AgentInfo.AgentID.Equals(Guid.Empty)
                : false;
    }

    /// <summary>
    /// The version is checked before the offline state, so an outdated offline agent reports a
    /// version error rather than an offline one.
    /// </summary>
    private void ValidateAgentConnection(AgentConnection agentConnection, ExtensionTypes extensionType, VMConnectionSettings connectionSettings)
    {
        Version clientVersion = agentConnection.AgentInfo.Version;
        CheckExtensionVersion(clientVersion, extensionType, connectionSettings);
        if (agentConnection.AgentInfo.isOffline)
            throw new ExtensionConnectionException("Agent inactive too soon", ExtensionErrorReason.AgentStateOffline);
    }

    /// <summary>
    /// Accepts minimum ≤ client ≤ console, both bounds inclusive. Example: with minimum 2.0 and
    /// console 3.0, 1.9 fails the first check, 3.1 fails the second, and 2.0 and 3.0 both pass. A
    /// null connectionSettings skips the UAG check.
    /// </summary>
    private void CheckExtensionVersion(Version clientVersion, ExtensionTypes extensionType, VMConnectionSettings connectionSettings)
    {
        // These two conditions are for matching if the client
        // version is greater or equal to the minimum version per extension
        // and lower or equal to the consoleversion.
        Version minimumSupportedVersion = CalnoRix.ZalriVio.Utils.GetMinimumVersionPerExtension(extensionType);
        Version consoleVersion = CalnoRix.ZalriVio.Utils.Version;

        if (clientVersion < minimumSupportedVersion)
            throw new ExtensionConnectionException($"Can not connect due to an outdated Data Collector Agent version - upgrade to get full data", ExtensionErrorReason.AgentVersionNotSupported);
        if (clientVersion > consoleVersion)
            throw new ExtensionConnectionException($"Version mismatch. Console version: {consoleVersion} Agent version: {clientVersion}", ExtensionErrorReason.AgentVersionNotSupported);
        // The extra UAG minimum applies only to Unidesk extensions whose settings carry
        // HorizonUagSettings.
        if (extensionType == ExtensionTypes.Unidesk // Horizon UAG
            && connectionSettings?.HorizonUagSettings != null)
        {
            if (clientVersion < CalnoRix.ZalriVio.Utils.MinimumUagSupportedClientVersion)
                throw new ExtensionConnectionException($"UAG data collection requires ZalriVio Agent version {CalnoRix.ZalriVio.Utils.MinimumUagSupportedClientVersion} or higher. Please upgrade the agent on the Data Collector.",
                    ExtensionErrorReason.AgentVersionNotSupported);
        }
    }

    /// <summary>
    /// Uses strict comparisons, so a client equal to the minimum or to the console version returns
    /// false, even though CheckExtensionVersion accepts both bounds.
    /// </summary>
    private bool IsVersionBetweenMinimumAndConsole(Version clientVersion, ExtensionTypes extensionType)
    {
        Version minimumSupportedVersion = CalnoRix.ZalriVio.Utils.GetMinimumVersionPerExtension(extensionType);
        Version consoleVersion = CalnoRix.ZalriVio.Utils.Version;

        if (clientVersion > minimumSupportedVersion && clientVersion < consoleVersion)
        {
            return true;
        }
        return false;
    }

    public IAgentsManager AgentManager => this.agentsManger;

    public IEventLogController EventLogController => this.eventLogController;

    public IRepositoryTree RepositoryTree => this.repositoryTree;

    public IRecordsDB RecordsDB => this.recordsDB;

    public ILocationChangesDispatcher LocationDispatcher => this.locationDispatcher;

    public int ConnectedInboundComputersCount => CountConnectedComputers(ConnectionType.Inbound);

    public int ConnectedOutboundComputersCount => CountConnectedComputers(ConnectionType.Outbound);

    /// <summary>
    /// XenDesktop7_2 entries are counted here whatever IsHypervisorExtensionType returns for them,
    /// and they are also counted by ConnectedXDSitesCount.
    /// </summary>
    public int ConnectedHypervisorsCount
    {
        get
        {
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                return connectedExtensions.Where(kv => kv.Value.ExtensionType.IsHypervisorExtensionType() || kv.Value.ExtensionType == ExtensionTypes.XenDesktop7_2).ToList().Count;
        }
    }

    public int ConnectedXDSitesCount
    {
        get
        {
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                return connectedExtensions.Where(kv => kv.Value.ExtensionType == ExtensionTypes.XenDesktop7_2).ToList().Count;
        }
    }

    public int ConnectedCloudsCount
    {
        get
        {
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                return connectedExtensions.Where(kv => kv.Value.ExtensionType.IsAwsExtensionType() || kv.Value.ExtensionType.IsAzureExtensionType()).ToList().Count;
        }
    }

    public int ConnectedNetScalerCount
    {
        get
        {
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                return connectedExtensions.Where(kv => kv.Value.ExtensionType.IsCrossNetScalerExtensionType()).ToList().Count;
        }
    }

    public int ConnectedLinuxComputersCount
    {
        get
        {
            lock (connectedExtensions) // NOTE: linq throws an exception for iterating changed collection
                return connectedExtensions.Where(kv => kv.Value.ExtensionType.IsLinuxExtensionType()).ToList().Count;
        }
    }

    /// <summary>
    /// Add and remove use a compare-exchange retry loop instead of a lock. Each pass builds a new
    /// delegate from the value last read. If another thread replaced the field in the meantime, the
    /// exchange fails and the loop retries with the newer value, so concurrent subscriptions are
    /// not lost.
    /// </summary>
    public event EventHandler<MachineRecordEventArgs> ComputerDisconnected
    {
        add
        {
            EventHandler<MachineRecordEventArgs> current = computerDisconnectedHandler;
            EventHandler<MachineRecordEventArgs> expected;
            do
            {
                expected = current;
                var combined = (EventHandler<MachineRecordEventArgs>)Delegate.Combine(expected, value);
                current = Interlocked.CompareExchange(ref computerDisconnectedHandler, combined, expected);
            } while (current != expected);
        }
        remove
        {
            EventHandler<MachineRecordEventArgs> current = computerDisconnectedHandler;
            EventHandler<MachineRecordEventArgs> expected;
            do
            {
                expected = current;
                // Delegate.Remove returns null once the last handler is removed, so the field
                // becomes null. Removing a handler that was never added leaves the delegate
                // unchanged.
                var reduced = (EventHandler<MachineRecordEventArgs>)Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange(ref computerDisconnectedHandler, reduced, expected);
            } while (current != expected);
        }
    }

    /// <summary>
    /// Removal and lookup of Linux data collector entries are passed straight to
    /// linuxDCSourceStateManager, which keeps that state apart from connectedExtensions.
    /// </summary>
    public void RemoveLDC(Guid ldcGuid)
    {
        linuxDCSourceStateManager.RemoveLDC(ldcGuid);
    }

    public LinuxDCSourceChannelState GetLinuxDCSourceByGuid(Guid ldcGuid)
    {
        return linuxDCSourceStateManager.GetLDCByGuid(ldcGuid);
    }
}
