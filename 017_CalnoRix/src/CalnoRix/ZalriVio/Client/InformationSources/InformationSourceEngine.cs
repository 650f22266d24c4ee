/*
 * Tracks live connections to extension sources (hypervisors, Linux DC connections and the Linux
 * computers under them) and to agent computers. Channel states are kept in connectedExtensions,
 * keyed by record guid, and agent states in connectedComputers, keyed by connection id and
 * direction; both are locked on the dictionary object itself. Connect requests run on background
 * tasks, and a Linux DC connection fans out to each of its Linux computers, which are registered
 * with the LinuxDCSourceStateManager before their channel is started through
 * ConnectToExtensionRecord. A channel starts only while started is true and no entry exists for
 * its guid. Reconnect and disconnect cancel the channel and mark the record disconnected, and
 * disconnecting a computer also updates the records database.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Caching;
using CalnoRix.ZalriVio.Instructions;
using log4net;
using CalnoRix.Categories;
using CALNORIXRecords;
using CalnoRix.ZalriVio.ConfigurationModels.Deployment;
using CalnoRix.ZalriVio.Client.Records;
using System.Threading.Tasks;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Configuration.Locations;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.Enums;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client.AgentsManagement.NSX.InformationSources;
using ZalriVio.Configuration.CatalogService.Common.Collections;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.LicenseManagement;
using CalnoRixConfig;
using CalnoRix.ZalriVio.Client.CUCatalogService;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        /// <summary>
        /// Supplies the Linux interval event, the connections provider used to disconnect agents
        /// and the deployment provider consulted for install mode and ongoing tasks.
        /// </summary>
        protected IAgentsManager agentsManger;
        protected IRecordsDB recordsDB;
        protected IEventLogController eventLogController;
        protected IRepositoryTree repositoryTree;

        protected IAgentDeplymentRepositoryChangesAdapter configAdapter;
        protected ILocationChangesDispatcher locationDispatcher;
        private ICUCatalogProvider CuCatalogProvider;

        private IHyperVClusterConfigurationAdapter ClusterConfig;
        /// <summary>
        /// Created in the constructor with this engine and records which Linux computer states
        /// belong to which Linux DC connection.
        /// </summary>
        private LinuxDCSourceStateManager linuxDCSourceStateManager;

        private ILinuxRecordsHandler linuxRecordsHandler;

        private IMonitorWeightServiceManager monitorWeightService;

        private readonly IAgentsStateRepository agentsStateRepository;

        protected static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected static readonly ILog log_CAM = LogManager.GetLogger("AgentManagerDeployment");
        /// <summary>
        /// Set from the registry in the constructor; it stays false when the key is absent or
        /// reading it fails.
        /// </summary>
        private bool usingMockUI;

        /// <summary>
        /// At most one channel state per record guid; the guid is claimed under the lock before the
        /// channel's Connect task is started.
        /// </summary>
        protected Dictionary<Guid, ExtensionSourceChannelState> connectedExtensions = new Dictionary<Guid, ExtensionSourceChannelState>();

        /// <summary>
        /// Keyed by connection id plus direction, so one computer can hold an inbound and an
        /// outbound entry at the same time.
        /// </summary>
        protected Dictionary<AgentConnectionKey, AgentConnectivityState> connectedComputers = new Dictionary<AgentConnectionKey, AgentConnectivityState>();

        private readonly IOrganizationSettingsComponent organizationSettings;

        private bool isMonitor;

        /// <summary>
        /// While false, both ConnectToExtensionRecord overloads return without registering or
        /// starting anything.
        /// </summary>
        protected bool started;

        private EventHandler<MachineRecordEventArgs> computerDisconnectedHandler;

        private bool eventLogEnabled;

        public bool IsMonitor
        {
            get { return isMonitor; }
            set { isMonitor = value; }
        }

        /// <summary>
        /// The LinuxIntervalChanged handler is attached before the other fields are assigned, and
        /// Configure runs last, after every field including the state manager has been set.
        /// </summary>
        public InformationSourceEngine(InformationSourceEngineArgs args, ILinuxRecordsHandler linuxRecordsHandler)
        {
            organizationSettings = ServiceDirector.GetService<IOrganizationSettingsComponent>();

            agentsManger = args.AgentsManger;
            agentsManger.LinuxIntervalChanged += ProcessLinuxIntervalChange;
            recordsDB = args.RecordsDB;
            eventLogController = args.EventLogController;
            repositoryTree = args.RepositoryTree;
            configAdapter = args.ConfigAdapter;
            locationDispatcher = args.LocationDispatcher;
            CuCatalogProvider = args.CUCatalogProvider;
            ClusterConfig = args.ClusterConfig;
            this.linuxRecordsHandler = linuxRecordsHandler;
            agentsStateRepository = args.AgentsStateRepository;

            //get debugging mode
            try
            {
                // The value defaults to 0, which Convert.ToBoolean turns into false, and any
                // exception from the registry or the conversion also leaves usingMockUI false.
                using (var oRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio", false))
                {
                    if (oRegKey != null)
                    {
                        usingMockUI = Convert.ToBoolean(oRegKey.GetValue("UsingMockUI", 0));
                    }
                }
            }
            catch
            {
                usingMockUI = false;
            }

            linuxDCSourceStateManager = new LinuxDCSourceStateManager(this);
            Configure();
        }

        public void Connect(IExtensionConnectionRecord connection)
        {
            // Returns at once and does the work on the thread pool. A paLinuxDCConnection is
            // expanded into its computers; any other record is handled as a single Linux computer.
            Task.Run(() =>
            {
                if (connection is paLinuxDCConnection)
                {
                    ConnectLinuxDCComputers(connection);
                }
                else
                {
                    ConnectLinuxComputerByRecord(connection);
                }
            });
        }

        private void ConnectLinuxDCComputers(IExtensionConnectionRecord connection)
        {
            var dc = connection as paLinuxDCConnection;
            List<paLinuxComputerRecord> ldcComputers = linuxRecordsHandler.GetLDCLinuxComputers(dc.ID);

            // A null list means the handler found nothing for this DC, so no computer is
            // connected.
            if (ldcComputers is null)
                return;

            foreach (paLinuxComputerRecord linuxComputer in ldcComputers)
            {
                LinkLinuxComputerToConnection(linuxComputer, dc);
            }
        }

        private void ConnectLinuxComputerByRecord(IExtensionConnectionRecord connection)
        {
            var lc = connection as paLinuxComputerRecord;
            // The computer's interval is refreshed from the provider first. Its parent DC is then
            // looked up among the Folders records by the ExtensionGuid on the computer item; if
            // that does not give a paLinuxDCConnection, dcConnection is null and the link step
            // returns without connecting.
            lc.SetInterval(agentsManger.ConnectionsProvider.LinuxInterval);
            var dcConnection =
                recordsDB.GetRecord("Folders", lc.oComputerItem.ExtensionGuid) as paLinuxDCConnection;

            LinkLinuxComputerToConnection(lc, dcConnection);
        }

        private void LinkLinuxComputerToConnection(paLinuxComputerRecord linuxComputerRecord, paLinuxDCConnection connection)
        {
            // Either side missing means there is nothing to link, so no state is added and no
            // channel starts.
            if (linuxComputerRecord == null || connection == null)
            {
                return;
            }

            linuxComputerRecord.SetParntConnectionAlternatives(connection.GetConnectionAlternatives());
            var connectionItem = connection.CreateConnectionSpec();
            linuxComputerRecord.SetParentUserAndName(connectionItem.User, connectionItem.Name);

            // The null-conditional chain yields false when the provider or its options are
            // missing, so install mode is only forced by an explicit NotInstallRPMs setting or by
            // monitor mode.
            var notInstallRpmsParam = agentsManger?.DeploymentProvider?.DeploymentOptions?.NotInstallRPMs == true;

            if (!linuxComputerRecord.oComputerItem.bInstallMode)
            {
                //we allow needed, for linux, in not install mode
                if (notInstallRpmsParam || IsMonitor)
                {
                    linuxComputerRecord.oComputerItem.bInstallMode = true;
                }
            }

            linuxComputerRecord.InstallationStatus = null;

            //add linux computer to state handler
            if (linuxDCSourceStateManager.AddLinuxComputerStateToLDC(connection, linuxComputerRecord, out LinuxComputerSourceChannelState linuxComputerState))
            {
                //start source
                ConnectToExtensionRecord(linuxComputerRecord, linuxComputerState);
            }
        }


        /// <summary>
        /// Picks the channel type. A Hyper-V cluster connection gets a cluster state, a Hyper-V
        /// host with no cluster name gets a standalone state, and a Hyper-V host that names a
        /// cluster, like every other hypervisor type, gets the generic hypervisor state.
        /// </summary>
        private ExtensionSourceChannelState CreateHypervisorChannelState(paHypervisorConnection hypervisor)
        {
            ExtensionSourceChannelState state;

            var config = hypervisor.HypervisorConfiguration;

            if (config.eHypervisorType == ExtensionTypes.HyperV)
            {
                if (config.IsClusterConnection)
                {
                    state = new HyperVClusterChannelState(hypervisor, this, ClusterConfig);
                }
                else if (string.IsNullOrEmpty(config.HyperVClusterName))
                {   
                    //hpervisor not belongs to a cluster connection
                    state = new HyperVStandaloneChannelState(hypervisor, this, ClusterConfig);
                }
                else
                {
                    //hypervisor belong to a cluster connection
                    state = new HypervisorSourceChannelState(hypervisor, this);
                }
            }
            else
            {
                state =  new HypervisorSourceChannelState(hypervisor, this);
            }

            return state;
        }

        public void ConnectToExtensionRecord(IExtensionConnectionRecord hypervisor, ExtensionSourceChannelState state)
        {
            // The check and the insert share one lock so two callers cannot register the same
            // guid. If the guid is already present, the passed state is dropped and never
            // connected.
            lock (connectedExtensions)
            {
                if (!started)
                {
                    return;
                }

                if (connectedExtensions.ContainsKey(hypervisor.oGuid))
                {
                    return;
                }

                connectedExtensions[hypervisor.oGuid] = state;
            }

            // Connect is started outside the lock so the channel's work never runs while
            // connectedExtensions is held.
            state.ConnectivityTask = Task.Run(state.Connect);
            // The continuation has no options, so Disconnect follows the connectivity task whether
            // it completes, faults or is canceled.
            state.ConnectivityTask.ContinueWith(t => state.Disconnect());
        }

        public void ConnectToExtensionRecord(IExtensionConnectionRecord hypervisor, Func<ExtensionSourceChannelState> stateCreator)
        {
            // Unlike the other overload, this one checks AllowConnectToExtension first and calls
            // the creator only after confirming inside the lock that no entry exists, so no state
            // is built for a duplicate.
            if (!AllowConnectToExtension(hypervisor))
            {
                return;
            }

            ExtensionSourceChannelState state;
            lock (connectedExtensions)
            {
                if (!started)
                {
                    return;
                }

                if (connectedExtensions.TryGetValue(hypervisor.oGuid, out state))
                {
                    return;
                }

                state = stateCreator();

                connectedExtensions[hypervisor.oGuid] = state;
            }

            state.ConnectivityTask = Task.Run(state.Connect);
            state.ConnectivityTask.ContinueWith(t => state.Disconnect());
        }

        public void ReConnect(IExtensionConnectionRecord extension)
        {
            var currentStatus = extension.State;

            log.Debug($"Reconnecting to extension {extension.ID} ({extension.Connection?.sName}). Current state is {currentStatus}");

            // Only Connected, Agent_Data_Collector_Version_Partial_Supported and
            // ConnectedWithWarning can be reconnected; any other state is logged and left alone.
            if (IsReconnectableState(currentStatus))
            {
                lock (connectedExtensions)
                {
                    // A Linux DC is detected here by the connection's entity type and handed to
                    // ResetLinuxComputerStates, which runs under this lock; the method returns
                    // before the DC's own status is set.
                    if (extension.Connection.EntityType == eEntityType.LinuxDC)
                    {
                        ResetLinuxComputerStates(extension);
                        return;
                    }

                    if (connectedExtensions.TryGetValue(extension.oGuid, out ExtensionSourceChannelState state))
                    {
                        var cancelTask = state.Cancel();
                        if (cancelTask != null)
                        {
                            // Waits for the cancel to finish, then a further 5000 ms through the
                            // unwrapped delay, and then calls Connect(IExtensionConnectionRecord).
                            // The entry is removed right away so that the later Connect can
                            // register a fresh one; if Cancel returns null, the old entry stays.
                            _ = cancelTask.ContinueWith(t => Task.Delay(5000)).Unwrap().ContinueWith(t => Connect(extension));
                            _ = connectedExtensions.Remove(extension.oGuid);
                        }
                    }

                    // The record is marked Disconnected whether or not a channel entry was found.
                    extension.SetStatus(ExtensionConnectionState.Disconnected);
                }
            }
            else
            {
                log.Debug($"Reconnect was skipped due to connection state: {currentStatus}");
            }
        }

        private static bool IsReconnectableState(ExtensionConnectionState state)
        {
            switch (state)
            {
                case ExtensionConnectionState.Connected:
                case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
                case ExtensionConnectionState.ConnectedWithWarning:
                    return true;
                default:
                    return false;
            }
        }

        public void Disconnect(IExtensionConnectionRecord extension)
        {
            // The stack trace is logged so the caller that triggered the disconnect can be traced.
            log.Debug("DisonnectExtension , stacktrace is:" + sxDebug.GetStackTraceWithDeclaringType());
            lock (connectedExtensions)
            {
                // For a Linux DC, only its computers are disconnected, and the DC record's own
                // status is not changed here.
                if (extension is paLinuxDCConnection ldcExtension)
                {
                    DisconnectLinuxComputers(ldcExtension);
                    return;
                }

                if (connectedExtensions.TryGetValue(extension.oGuid, out ExtensionSourceChannelState state))
                {
                    // The channel is only canceled; this method leaves its entry in
                    // connectedExtensions.
                    _ = state.Cancel();
                }
                extension.SetStatus(ExtensionConnectionState.Disconnected);


                try
                {
                    //This is linux computer conection within LDC
                    if (extension is paLinuxComputerRecord linuxRecord)
                    {
                        string ldcGuid = linuxRecord.oComputerItem.ExtensionGuid;
                        // The Guid constructor throws on a malformed ExtensionGuid; the catch
                        // below logs this, and the computer is still reported as Disconnected.
                        var ldcId = new Guid(ldcGuid);

                        //Remove reference from LDC
                        linuxDCSourceStateManager.UpdateDisconnectedLinuxComputer(ldcId, linuxRecord.oGuid);
                    }
                }
                catch (Exception e)
                {
                    log.Error($"Failed to update LDC state when disconnecting from a linux machine.", e);
                }
            }
        }

        private void DisconnectLinuxComputers(paLinuxDCConnection ldcExtension)
        {
            // Each computer's state is removed from the DC before its own Disconnect runs. That
            // nested call takes the lock again on the same thread, which Monitor allows because it
            // is reentrant.
            List<paLinuxComputerRecord> ldcComputers = linuxRecordsHandler.GetLDCLinuxComputers(ldcExtension.ID);

            if (ldcComputers is null)
                return;

            foreach (var computer in ldcComputers)
            {
                linuxDCSourceStateManager.RemoveLinuxComputerStateFromLDC(ldcExtension.oGuid, computer.oGuid);
                Disconnect((IExtensionConnectionRecord)computer);
            }
        }
        /// <summary>
        /// Runs with connectedExtensions already locked by ReConnect. Each computer is detached
        /// from the DC and its channel canceled, and Connect is called again as soon as the cancel
        /// completes, with no 5000 ms delay as in ReConnect; a null cancel task leaves the entry in
        /// place.
        /// </summary>
        private void ResetLinuxComputerStates(IExtensionConnectionRecord record)
        {
            List<paLinuxComputerRecord> linuxComputers = linuxDCSourceStateManager.GetLinuxComputers(record.oGuid);
            if (linuxComputers != null)
            {
                foreach (var computer in linuxComputers)
                {
                    linuxDCSourceStateManager.RemoveLinuxComputerStateFromLDC(record.oGuid, computer.oGuid);
                    if (connectedExtensions.TryGetValue(computer.oGuid, out ExtensionSourceChannelState state))
                    {
                        if (state != null)
                        {
                            var cancelTask = state.Cancel();
                            if (cancelTask != null)
                            {
                                _ = cancelTask.ContinueWith(t => Connect((IExtensionConnectionRecord)computer));
                                _ = connectedExtensions.Remove(computer.oGuid);
                            }
                        }
                    }                  
                }
            }
        }

        public ExtensionSourceChannelState GetExtensionChannelState(Guid extensionId)
        {
            lock (connectedExtensions)
            {
                // Returns null when no channel is registered for the id.
                _ = connectedExtensions.TryGetValue(extensionId, out var state);
                return state;
            }
        }

        public Task Connect(paMachineRecord computer)
        {
            // The log uses the FQDN when one is set and the short name otherwise.
            log_CAM.Debug("Connect Agent "+ (!string.IsNullOrEmpty(computer.FQDN) ? computer.FQDN : computer.sName));
            // Connects over an inbound channel with a null third argument; the returned task is
            // the Task.Run task.
            return Task.Run(() => ConnectComputer(computer, ConnectionType.Inbound, null));
        }

        public void Disconnect(paMachineRecord computer)
        {
            // Fire-and-forget: disconnects both directions without a fault, and the resulting task
            // is discarded.
            _ = DisconnectComputer(computer, null);
        }

        /// <summary>
        /// Works on one direction. With no tracked entry, the provider is asked to disconnect by
        /// computer guid, and a computer not yet Disconnected is set to Disconnected with type
        /// None, and both fields are written to the records DB. Any exception there is swallowed
        /// and falls through to the path below with a null state.
        /// </summary>
        protected virtual Task DisconnectComputer(paMachineRecord computer, ConnectionType connectionType, out string failedReason, Exception faultException = null)
        {
            log.Debug("DisconnectComputer " + computer.sName + " stacktrace is:" + sxDebug.GetStackTraceWithDeclaringType());
            failedReason = string.Empty;
            lock (connectedComputers)
            {
                var connectionId = GetComputerConnectionId(computer);
                var akey = new AgentConnectionKey(connectionId, connectionType);
                if (!connectedComputers.TryGetValue(akey, out AgentConnectivityState state))
                {
                    try
                    {
                        var task = agentsManger.ConnectionsProvider.Disconnect(computer.oGuid, connectionType, out failedReason);
                        if (computer.eState != eClientState.Disconnected)
                        {
                            computer.eState = eClientState.Disconnected;
                            computer.ConnectionType = ConnectionType.None;
                            ZalriVioRecordData newrec = new ZalriVioRecordData(computer.EntityName, computer.ID);
                            newrec.AddOrUpdateProperty("Status", computer.StatusString());
                            newrec.AddOrUpdateProperty("ConnectionType", computer.ConnectionTypeString());
                            recordsDB.UpdateRecord(newrec);
                        }
                        return task;
                    }
                    catch (Exception)
                    {
                    }
                }

                // For a tracked computer, the provider disconnects by the connection id rather
                // than by the computer guid.
                var task2 = agentsManger.ConnectionsProvider.Disconnect(connectionId, connectionType, out failedReason);

                // Entries are kept only on a fault. Example: if faultException is set, the
                // disconnect is user-initiated and an ongoing Upgrade task exists,
                // isDeploymentDisconnect is true and the entry survives; without a fault, both
                // flags are false and the entry is removed.
                var isDeploymentDisconnect = faultException != null && IsLegitDeploymentDisconnect(state, faultException);
                var isDeploymentFault = faultException != null && computer.eState == eClientState.Error;

                if (!isDeploymentDisconnect && !isDeploymentFault)
                {
                    // Only inbound states are marked disconnected before removal; outbound entries
                    // are just dropped.
                    if (state != null && state.ConnectionType == ConnectionType.Inbound)
                    {
                        state.MarkDisconnected();
                    }
                    log.Debug($"event_name=RemoveConnectedComputers_OnDisconnect connectionId={connectionId} computerName={computer.sName}");
                    _ = connectedComputers.Remove(akey);
                }

                return task2;
            }
        }

        protected virtual Task DisconnectComputer(paMachineRecord computer, Exception faultException = null)
        {
            // failedReason is written by both calls and then discarded.
            string failedReason;
            // The returned task completes once the inbound and outbound disconnects have both
            // completed.
            return Task.WhenAll(new List<Task>() { DisconnectComputer(computer, ConnectionType.Inbound, out failedReason, faultException), DisconnectComputer(computer, ConnectionType.Outbound, out failedReason, faultException) });
        }

        /// <summary>
        /// Function to verify if a disconnect action is made from ZalriVio deployment processes
        /// </summary>
        /// <param name="state">State contains the channel entry information</param>
        /// <returns>Return a boolean value which represent true if the disconnect is part of a deployment operation</returns>
        public bool IsLegitDeploymentDisconnect(AgentConnectivityState state, Exception faultException)
        {
            // True only when every check passes: the state reports a user-initiated fault, a
            // deployment provider exists, an ongoing task is found for the computer and its setup
            // item's operation is Upgrade, InstallAsMasterImage or Restart. Any other combination
            // returns false.
            if (state.IsUserInitiated(faultException))
            {
                if (agentsManger.DeploymentProvider != null)
                {
                    if (agentsManger.DeploymentProvider.HasOnGoingTask(state.Computer.oGuid, out DeploymentTask task))
                    {
                        if (task.SetupItem != null)
                        {
                            return task.SetupItem.OperationType == AgentOperations.Upgrade || task.SetupItem.OperationType == AgentOperations.InstallAsMasterImage || task.SetupItem.OperationType == AgentOperations.Restart;
                        }
                    }
                }
            }
            return false;
        }

        public List<paMachineRecord> GetAllComputers()
        {
            // Queries every record of the Computers entity.
            var qry = new ResourceDescriptor("Computers", RecordsDBQueryType.Records);

            var records = RecordsDB.Query(qry);

            // Cast throws at enumeration if any returned record is not a paMachineRecord.
            var ocList = records.Cast<paMachineRecord>();

            return ocList.ToList();
        }

        public IReadOnlyCollection<paMachineRecord> GetConnectedComputers()
        {
            lock (connectedComputers)
            {
                // ToList makes a copy under the lock, so callers can enumerate the result after
                // the lock is released.
                return connectedComputers.Values.Select(cc => cc.Computer).ToList();
            }
        }
    }
}
