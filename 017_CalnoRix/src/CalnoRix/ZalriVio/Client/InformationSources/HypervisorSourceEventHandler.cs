/*
 * Routes the events of one hypervisor extension source into the records database and the
 * repository tree. SetupSource registers callbacks on the source. Snapshots run in a Connectivity
 * transaction and incremental batches in a SourceUpdates transaction, and both pass through
 * HandleExtensionsEvents. That method turns HFolders events into volatile folders first, then
 * hands the other records to the channel state by event type, then removes deleted folders and
 * reports repositioned records to the location dispatcher. Folders whose entity type matches the
 * vSAN constant are collected in vSanRecords, which the vSAN error callback passes to the
 * connection.
 */
using ZalriVio.Common.Enums;
using FolderTreeSync;
using log4net;
using nHypervisor.Logic.Hypervisors;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.VMwareTracing;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.nHypervisorData;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class HypervisorSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        /// <summary>
        /// Compared with a created folder's EntityType, cast to long; matching folders are appended
        /// to vSanRecords.
        /// </summary>
        private const long VsanClusterEntityType = 35184372088832L;

        IExtensionConnectionRecord _channel;
        IRecordsDB _recordDB;
        IRepositoryTree _repositoryTree;
        ILocationChangesDispatcher _locationDispatcher;
        private BaseWeightCalculator _weightCalculator;
        private readonly IMonitorWeightServiceManager _monitorWeightServiceManager;
        /// <summary>
        /// Filled as folders are created in HandleExtensionsEvents and read by the vSAN error
        /// callback, so both share this one list.
        /// </summary>
        private List<paRepositoryRecord> _vSanRecords;

        /// <summary>
        /// Only monitorWeightServiceManager is null-checked here; the other dependencies are stored
        /// as given, and _locationDispatcher is the only one later tested for null before use.
        /// </summary>
        public HypervisorSourceEventHandler(IRecordsDB recordsDB, IRepositoryTree repositoryTree, ILocationChangesDispatcher locationDispatcher,
            IExtensionConnectionRecord channel, BaseWeightCalculator weightCalculator, IMonitorWeightServiceManager monitorWeightServiceManager)
        {
            _recordDB = recordsDB;
            _repositoryTree = repositoryTree;
            _locationDispatcher = locationDispatcher;
            Channel = channel;
            // Starts empty, so a vSAN error that arrives before any folder is created passes an
            // empty list rather than null.
            vSanRecords = new List<paRepositoryRecord>();
            _weightCalculator = weightCalculator;
            _monitorWeightServiceManager = monitorWeightServiceManager ?? throw new ArgumentNullException(nameof(monitorWeightServiceManager));
        }
        /// <summary>
        /// Gets the channel to register and receive events to/from.
        /// </summary>
        public IExtensionConnectionRecord Channel
        {
            get { return _channel; }
            protected set { _channel = value; }
        }
        public List<paRepositoryRecord> vSanRecords
        {
            get { return _vSanRecords; }
            set { _vSanRecords = value; }
        }

        /// <summary>
        /// Registers the handlers for the events of the given extension source.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            // Captured once, so every callback below reads agent info, version and id from the
            // connection the source had when SetupSource ran.
            var agentExtensionConnection = source.Connection;

            // Each On... call only registers a callback and returns the source for chaining;
            // nothing here runs until the source raises the matching event.
            source
                .OnDeploy((evtArgs) =>
                {
                    state.SetStatus(ExtensionConnectionState.InstallingExtension);
                })
                .OnVsanErrorRequest(errorStatus =>
                {
                    state.ExtensionConnection.SetvSanStatus(vSanRecords, errorStatus.ErrorMessage, errorStatus.ClusterName);
                    return;
                })
                .OnSnapshot(async snapshot =>
                {
                    // A data-collector agent has its version validated before the snapshot is
                    // stored, and later its version decides the final status; any other agent goes
                    // straight to Connected.
                    bool isDataCollector = IsAgentAsDataCollector(agentExtensionConnection.AgentInfo);
                    if (isDataCollector)
                        ValidateAgentVersion(agentExtensionConnection.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                    // create a related transaction....
                    DBTransaction transaction = _recordDB.CreateTransaction(state.ExtensionConnection.oGuid, DBTransactionType.Connectivity) as DBTransaction;
                    // Evaluated before OnSuccessfullConnection runs, so the diff-or-add decision
                    // uses the channel state as it was when the snapshot arrived.
                    var synchronizeSnapshot = ShouldSyncSnapshot(state);
                    state.OnSuccessfullConnection(transaction, agentExtensionConnection.Id);
                    // Weights are recalculated from the raw snapshot before any of its records are
                    // written.
                    _weightCalculator.UpdateRecordWeight(state.ExtensionConnection, snapshot);
                    // HandleSnapshot writes through this same transaction, and Commit follows only
                    // after it returns, so all rows of one snapshot go in a single commit.
                    HandleSnapshot(state, snapshot, transaction, synchronizeSnapshot);
                    transaction.Commit();

                    if (isDataCollector)
                    {
                        // The version decides the status. OnSnapshotReceived is awaited only for
                        // Connected or partially supported collectors; any other status leaves the
                        // source without that notification.
                        ExtensionConnectionState connectionState = GetConnectionStateAccordingToAgentVersion(agentExtensionConnection
                              .AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);

                        state.SetStatus(connectionState);
                        if (connectionState == ExtensionConnectionState.Connected ||
                            connectionState == ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported)
                        {
                            await source.OnSnapshotReceived();
                        }
                    }
                    else
                    {
                        state.SetStatus(ExtensionConnectionState.Connected);
                        await source.OnSnapshotReceived();
                    }

                    // Reached on both branches, so the current hypervisor state is registered
                    // after every snapshot whatever status was set.
                    Channel.Connection.Tree.RegisterCurrentHypervisorState();
                })
                .OnEvents(informationEvents =>
                {
                    // Incremental batches get their own transaction and are handled with
                    // fromSnapshot false, so the connection row's SourceName and IsConnected are
                    // left alone.
                    var transaction = _recordDB.CreateTransaction(state.ExtensionConnection.oGuid, DBTransactionType.SourceUpdates) as DBTransaction;
                    HandleExtensionsEvents(state, informationEvents, transaction);

                    // commit the transaction
                    transaction.Commit();
                }).OnError(state.HandleConnectionError)
                .OnClose(() =>
                {
                    // Closing the source only notifies the weight service; record cleanup happens
                    // in OnChannelDisconnected.
                    _monitorWeightServiceManager.UpdateAgentExtensionDisconnect(state.ExtensionConnection);
                });
        }

        /// <summary>
        /// Writes into the caller's transaction without committing it. The connection row gets an
        /// empty SourceName, reset counters and IsConnected false. Then, if the disconnected record
        /// sits directly under the hypervisor root folder and the tree reports a changed view
        /// permission, it fires the permission restore event on that root.
        /// </summary>
        public virtual void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            ZalriVioRecordData cd = new ZalriVioRecordData(Channel.EntityName, Channel.ID);
            cd.AddOrUpdateProperty("SourceName", string.Empty);
            ResetCounters(cd);
            cd.AddOrUpdateProperty("IsConnected", false);
            transaction.Update(cd);

            // Null-conditionals let a channel with no record, or no parent, skip the permission
            // check instead of throwing.
            paFolderRecord parentFolder = channelInfo.Record?.Parent;
            paFolderRecord hypervisorRootFolder = channelInfo.Record?.Tree.GetHypervisorRootFolder();
            if (parentFolder != null && hypervisorRootFolder != null)
            {
                // Parent and root are compared by ObjectGuid ignoring case, not by reference.
                if (parentFolder.ObjectGuid.Equals(hypervisorRootFolder.ObjectGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (channelInfo.Record.Tree.HypervisorsViewPermissionChanged)
                        channelInfo.Record.Tree.DoFireHypervisorPermissionRestoreEvent(hypervisorRootFolder, true);
                }
            }
        }

        /// <summary>
        /// Every schema field of the row's table that is a counter, not DB-ignored and not internal
        /// is set to PerfData.Reset, so a disconnected connection does not keep its last counter
        /// values.
        /// </summary>
        private void ResetCounters(ZalriVioRecordData row)
        {
            foreach (ZalriVioFieldDescriptor field in ZalriVioSchemaFactory.Schema.GetFields(row.TableName))
            {
                if (field.IsCounter && !field.DBIgnore && !field.InternalProperty)
                {
                    row.AddOrUpdateProperty(field.Name, PerfData.Reset);
                }
            }
        }

        /// <summary>
        /// Without ChannelInfo there is nothing to diff against, and every snapshot record becomes
        /// an Add; subclasses may override the rule.
        /// </summary>
        protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state)
        {
            return state.ChannelInfo != null;
        }

        /// <summary>
        /// Turns a snapshot into one event collection. Example with stored records {A, B} and
        /// snapshot {B, C}: B becomes Snapshot, C becomes Add, A becomes Remove. Ids match ignoring
        /// case, and a duplicate id in either set makes ToDictionary throw.
        /// </summary>
        private void HandleSnapshot(ExtensionSourceChannelState state, ComputerSnapshot snapshot, DBTransaction transaction, bool synchronizeSnapshot)
        {
            RecordEventCollection snapshotEvents = new RecordEventCollection();

            if (!synchronizeSnapshot)
            {
                // Non-sync path: each record of each extension-data entry becomes an Add, with no
                // removals.
                snapshotEvents.Events.AddMany(snapshot.ExtentionData.SelectMany(t => t.Records, (t, r) => new RecordEvent(RecordEventType.Add, r)));
            }
            else
            {
                // Records already stored for this channel, looked up by the channel's oGuid.
                Dictionary<string, paRecord> connectedRecordsById = _recordDB.GetInformationSourceRecords(Channel.oGuid)
                    .ToDictionary<paRecord, string>(r => r.ID, StringComparer.InvariantCultureIgnoreCase);
                Dictionary<string, ZalriVioRecordData> snapshotRecordsById = snapshot.ExtentionData.SelectMany(t => t.Records, (t, r) => r)
                    .ToDictionary(r => r.RecordId, StringComparer.InvariantCultureIgnoreCase);

                // records already known are modified, the rest are added
                IEnumerable<RecordEvent> snapshotRecordEvents = snapshotRecordsById.Select(p =>
                    connectedRecordsById.ContainsKey(p.Key)
                        ? new RecordEvent(RecordEventType.Snapshot, p.Value)
                        : new RecordEvent(RecordEventType.Add, p.Value));

                // known records missing from the snapshot are removed
                IEnumerable<RecordEvent> removalEvents = connectedRecordsById.Where(p => !snapshotRecordsById.ContainsKey(p.Key))
                    .Select(p => new RecordEvent(RecordEventType.Remove, new ZalriVioRecordData(p.Value.EntityName, p.Value.ID)));

                // Snapshot and Add events are queued ahead of removals; HandleExtensionsEvents
                // regroups them by type anyway.
                snapshotEvents.Events.AddMany(snapshotRecordEvents);
                snapshotEvents.Events.AddMany(removalEvents);
            }

            // fromSnapshot true makes the handler also write the connection row and stamp
            // SourceName on folder snapshot rows.
            HandleExtensionsEvents(state, snapshotEvents, transaction, true);
        }

        /// <summary>
        /// Order matters here: folders are built first so hosts and VMs handled later can find
        /// their parent containers in the repository tree.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents,
            DBTransaction transaction, bool fromSnapshot = false)
        {
            // The cast result stamps created folders with their connection, supplies the default
            // parent in CreateHyperFolderResult, and picks the vSphere extra-container step.
            var conn = Channel as paHypervisorConnection;

            // On the snapshot path the connection row is written as connected under the current
            // alternative's display name.
            if (fromSnapshot)
            {
                ZalriVioRecordData cd = new ZalriVioRecordData(conn.EntityName, conn.ID);
                cd.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                cd.AddOrUpdateProperty("IsConnected", true);

                // Only for the Windows machines performance extension are cluster properties
                // copied from a folder event onto the connection row.
                if (conn.HypervisorConfiguration.eHypervisorType == ExtensionTypes.Windows_Machines_Performance_Extension)
                {
                    UpdateExtensionWithNewInfo(informationEvents, cd);
                }

                transaction.Update(cd);
            }

            #region Process HFolders

            // Splits events on a case-sensitive HFolders table-name match; a missing group becomes
            // an empty list so the later code needs no null checks.
            Dictionary<bool, IEnumerable<RecordEvent>> events = informationEvents.Events.
                GroupBy(e => e.Data.TableName == "HFolders").ToDictionary(s => s.Key, s => s.AsEnumerable());

            IEnumerable<RecordEvent> folderEvents = events.GetValueOrDefault(true, null) ?? new List<RecordEvent>();
            IEnumerable<RecordEvent> recordEvents = events.GetValueOrDefault(false, null) ?? new List<RecordEvent>();

            // Folder Add and Update events are merged and keyed by record id ignoring case; the
            // same id in both groups makes ToDictionary throw.
            Dictionary<RecordEventType, IEnumerable<RecordEvent>> eventsByType = folderEvents.GroupBy(e => e.EventType).ToDictionary(e => e.Key, e => e.AsEnumerable());
            Dictionary<string, RecordEvent> recordsByID = CollectionsCombiner(eventsByType.GetValueOrDefault(RecordEventType.Add, null), eventsByType.GetValueOrDefault(RecordEventType.Update, null))
                .ToDictionary(e => e.Data.RecordId, StringComparer.InvariantCultureIgnoreCase);

            if (conn?.HypervisorConfiguration != null)
            {
                if (conn.HypervisorConfiguration.eHypervisorType == global::ZalriVio.Common.Enums.ExtensionTypes.vSphere ||
                    conn.HypervisorConfiguration.eHypervisorType == global::ZalriVio.Common.Enums.ExtensionTypes.Vsphere_SSO)
                {
                    // For vSphere and Vsphere_SSO each host container gains two extra child
                    // containers; a batch with three hosts adds six folders.
                    recordsByID.AddMany(vsphereResources(recordsByID));
                }
            }
            IEnumerable<cuHyperFolderTreeItem> folderItems = recordsByID.Values.Select(s => CreateHyperFolderResult(s.Data, conn));

            // Each created repository record is tied to the connection, collected if it is a vSAN
            // cluster, and updated from its source data, looked up by its ObjectGuid, with
            // SourceName added.
            foreach (paRepositoryRecord record in this._repositoryTree.CreateVolatileFolders(folderItems, transaction, true))
            {
                paHypervisorFolder folder = record as paHypervisorFolder;

                if (folder != null)
                {
                    folder.HypervisorConnection = conn;
                    folder.IsHypervisorFolderConnected = true;
                }

                if ((long)folder.EntityType == VsanClusterEntityType)
                {
                    vSanRecords.Add(record);
                }

                ZalriVioRecordData folderData = recordsByID[record.TreeItemConfiguration.ObjectGuid].Data;
                folderData.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                record.Update(folderData);
            }

            // update the modified folders as regular folders...
            foreach (var eventRec in eventsByType.GetValueOrDefault(RecordEventType.Snapshot, null) ?? new List<RecordEvent>())
            {
                // Folder Snapshot events are not rebuilt as volatile folders; they are renamed to
                // the Folders table and written as plain updates.
                eventRec.Data.TableName = "Folders";
                if (fromSnapshot)
                {
                    eventRec.Data.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                }
                transaction.Update(eventRec.Data);
            }
            #endregion
            #region Process VMs and HVMs
            // now we should have a full record of the tree - let's handle updates and VMs..
            Dictionary<RecordEventType, IOrderedEnumerable<ZalriVioRecordData>> recordsToAdd = recordEvents.GroupBy(e => e.EventType, e => e.Data)
                .OrderBy(e => global::FolderTreeSync.TableOrderComparer.GetEventTypeOrder(e.Key))
                .ToDictionary(e => e.Key, e => e.OrderBy(k => k, new TableOrderComparer(e.Key)));

            // create a keys structure to store all paRepositoryRecord to be used in the sort functions.
            HashSet<paRecord> sortMapping = new HashSet<paRecord>();

            // process all records
            foreach (var recList in recordsToAdd)
            {
                // Groups arrive ordered by GetEventTypeOrder, and rows inside each group by the
                // nested TableOrderComparer, so Hosts precede VMs. sortMapping gathers the records
                // that HandleModifiedRecord repositions.
                switch (recList.Key)
                {
                    case RecordEventType.Add:
                    case RecordEventType.Update:
                        // Add and Update share one path; the state decides whether a row creates
                        // or modifies a record.
                        state.ProcessRecordAdditions(transaction, recList.Value, fromSnapshot);
                        break;
                    case RecordEventType.Snapshot:// sometimes we are getting this event - we will handle it as update...
                        // A queue is used because handling a host row can enqueue rows for its
                        // VMs; the loop runs until those added rows are written too.
                        ZalriVioRecordQueue queue = new ZalriVioRecordQueue();
                        queue.EnqueueAll(recList.Value);
                        while (queue.Count > 0)
                        {
                            ZalriVioRecordData cu = queue.Dequeue();
                            HandleModifiedRecord(state, transaction, cu, queue, sortMapping);
                        }
                        break;
                    case RecordEventType.Remove:
                        // Record removals run before the volatile folders are removed below, so
                        // records leave before their containers.
                        state.ProcessRecordRemovals(transaction, recList.Value, fromSnapshot);
                        break;
                }
            }

            // delete the volatile folders...
            IEnumerable<string> removedFoldersKeys = (eventsByType.GetValueOrDefault(RecordEventType.Remove, null) ?? new List<RecordEvent>()).Select(e => e.Data.RecordId); // get the id of the removed folders...
            // Only ids from HFolders Remove events reach this call; removals of other tables were
            // handled above.
            this._repositoryTree.RemoveVolatileFolders(removedFoldersKeys, transaction, true);

            // The dispatcher is optional and receives every host and VM repositioned while
            // handling Snapshot rows.
            if (_locationDispatcher != null)
                _locationDispatcher.RecordsLocationChanged(sortMapping); // dispatch a movement event for all the new records in the extension..
            #endregion
        }

        /// <summary>
        /// Returns new Add events for two child containers under every Host container: Physical
        /// GPUs and vGPU Profiles. Their ids are fresh GUIDs on every call, not derived from the
        /// host. Null or empty input returns an empty dictionary.
        /// </summary>
        private Dictionary<string, RecordEvent> vsphereResources(Dictionary<string, RecordEvent> recordsByID)
        {
            Dictionary<string, RecordEvent> secondaryContainers = new Dictionary<string, RecordEvent>();
            if(recordsByID == null || recordsByID.Count == 0)
                return secondaryContainers;
            foreach (var rec in recordsByID.Values)
            {
                //if the record is a container create the additional containers
                if (Convert.ToInt32(rec.Data.Properties.GetPropertyValue("ContainerType")) == (int)HFolderType.Host)
                {
                    ZalriVioRecordData dataGpus = new ZalriVioRecordData("HFolders", Guid.NewGuid().ToString());
                    dataGpus.AddOrUpdateProperty("ContainerType", HFolderType.PhysicalGPUs);
                    dataGpus.AddOrUpdateProperty("Name", "Physical GPUs");
                    dataGpus.AddOrUpdateProperty("hVirtualParent", rec.Data.RecordId);

                    ZalriVioRecordData dataVGpus = new ZalriVioRecordData("HFolders", Guid.NewGuid().ToString());
                    dataVGpus.AddOrUpdateProperty("ContainerType", HFolderType.VirtualGPUs);
                    dataVGpus.AddOrUpdateProperty("Name", "vGPU Profiles");
                    dataVGpus.AddOrUpdateProperty("hVirtualParent", rec.Data.RecordId);

                    secondaryContainers.Add(dataGpus.RecordId, new RecordEvent(RecordEventType.Add, dataGpus));
                    secondaryContainers.Add(dataVGpus.RecordId, new RecordEvent(RecordEventType.Add, dataVGpus));
                }
            }
            return secondaryContainers;
        }

        /// <summary>
        /// Copies six cluster-level properties onto the connection row; any property the source
        /// lacks leaves the row's current value untouched.
        /// </summary>
        private void MapVMwareHostToAgent(ZalriVioRecordData row, ZalriVioRecordData hostRecord)
        {
            CopyPropertyIfExists("ClusterIPAddress", row, hostRecord);
            CopyPropertyIfExists("HAAdmissionControl", row, hostRecord);
            CopyPropertyIfExists("HAStatus", row, hostRecord);
            CopyPropertyIfExists("ClusterVersion", row, hostRecord);
            CopyPropertyIfExists("HostCount", row, hostRecord);
            CopyPropertyIfExists("Name", row, hostRecord);
        }

        private void UpdateExtensionWithNewInfo(RecordEventCollection informationEvents, ZalriVioRecordData row)
        {
            // Unlike the split in HandleExtensionsEvents, the HFolders match here ignores case.
            List<RecordEvent> folderEvents = informationEvents.Events.Where(e => string.Compare(e.Data.TableName, "HFolders", true) == 0).ToList();

            // Prefers the first folder whose ContainerType is Host; failing that, the first folder
            // of any type is used; with no folder events nothing is copied.
            RecordEvent hostEvent = folderEvents.FirstOrDefault(e =>
            {
                object containerType = e.Data.Properties.GetPropertyValue("ContainerType");
                return containerType != null && (HFolderType)containerType == HFolderType.Host;
            });
            if (hostEvent?.Data != null)
            {
                MapVMwareHostToAgent(row, hostEvent.Data);
                return;
            }

            RecordEvent firstEvent = folderEvents.FirstOrDefault();
            if (firstEvent?.Data != null)
            {
                MapVMwareHostToAgent(row, firstEvent.Data);
            }
        }

        /// <summary>
        /// Copies a property only when the source has it, so it never adds a missing property to
        /// the target.
        /// </summary>
        private static void CopyPropertyIfExists(string propertyName, ZalriVioRecordData target, ZalriVioRecordData source)
        {
            if (source.HasProperty(propertyName))
            {
                target.AddOrUpdateProperty(propertyName, source.GetPropertyValueOrDefault(propertyName, null));
            }
        }

        /// <summary>
        /// Handles a Snapshot row by re-parenting hosts to their container and VMs to their host or
        /// fallback container, then writes the row in every case.
        /// </summary>
        private void HandleModifiedRecord(ExtensionSourceChannelState state, DBTransaction transaction, ZalriVioRecordData cu,
            ZalriVioRecordQueue queue, HashSet<paRecord> sortMapping)
        {
            paHypervisorHostContainter folder;
            paHostRecord host;
            paHypervisorConnection conn = state.ExtensionConnection as paHypervisorConnection;

            switch (cu.TableName)
            {
                case "Hosts":
                    // Without hVirtualParent a host row is written unchanged and its VMs are not
                    // touched.
                    if (cu.Properties.ContainsProperty("hVirtualParent"))
                    {
                        string parentGuid = Convert.ToString(cu.Properties.GetPropertyValue("hVirtualParent"));
                        // Falls back to the connection when the parent id is unknown or is not a
                        // host container, so hFolderPath is always set.
                        folder = this._repositoryTree.FindRecordByGuid(parentGuid) as paHypervisorHostContainter;
                        if (folder == null)
                            folder = conn;

                        cu.AddOrUpdateProperty("hFolderPath", folder.Path);

                        // Only a host already known to the state is re-parented; an unknown host
                        // row is still written with the new path.
                        host = state.GetRecord<paHostRecord>(cu.RecordId);
                        if (host != null)
                        {
                            sortMapping.Add(host);

                            host.AssociateToParent(folder);

                            // update all the vms of this host..
                            foreach (var vm in host.VirtualMachines.Values)
                            {
                                sortMapping.Add(vm);

                                // Example: host H with VM V1 already queued and V2 not queued.
                                // V1's queued row gains hFolderPath in place, while V2 gets a new
                                // row holding only its id and hFolderPath, which is enqueued.
                                // Lacking hVirtualParent and HostKey, V2's row reaches only the
                                // final Update.
                                ZalriVioRecordData vmRd = queue.GetRecord(vm.ID);
                                bool isNew = vmRd == null;
                                if (vmRd == null)
                                    vmRd = new ZalriVioRecordData(vm.EntityName, vm.ID);

                                vmRd.AddOrUpdateProperty("hFolderPath", folder.Path);

                                if (isNew)
                                    queue.Enqueue(vmRd);
                            }
                        }
                    }
                    break;
                // VM rows without HostKey are written as they are, with no parent change.
                case "VMs":
                    if (cu.Properties.ContainsProperty("HostKey"))
                    {
                        string hostKey = Convert.ToString(cu.Properties.GetPropertyValue("HostKey"));
                        host = state.GetRecord<paHostRecord>(hostKey);

                        // Parent choice: the known host's parent, else a container found by the
                        // HostKey id, else the connection; an empty key goes straight to the
                        // connection.
                        if (host != null)
                            folder = host.Parent;
                        else
                        {
                            if (!string.IsNullOrEmpty(hostKey))
                            {
                                folder = this._repositoryTree.FindRecordByGuid(hostKey) as paHypervisorHostContainter;
                                if (folder == null)
                                    folder = conn;
                            }
                            else
                                folder = conn;
                        }

                        cu.AddOrUpdateProperty("hFolderPath", folder.Path);

                        // we shall try to find the host...
                        paVirtualMachineRecord vmRecord = state.GetRecord<paVirtualMachineRecord>(cu.RecordId);

                        if (vmRecord != null)
                        {
                            // Called even when host is null; the fallback container then records
                            // where the VM sits.
                            vmRecord.AssociateToHost(host);

                            if (host == null)
                                vmRecord.FallbackContainer = folder;

                            sortMapping.Add(vmRecord);
                        }
                    }
                    break;
            }
            // Every row is written, whatever its table and whether or not a parent was found.
            transaction.Update(cu);
        }

        /// <summary>
        /// Builds the tree item for one HFolders row. A missing or empty hVirtualParent makes the
        /// folder a direct child of the connection, and HypervisorId is always the connection's id.
        /// </summary>
        private cuHyperFolderTreeItem CreateHyperFolderResult(ZalriVioRecordData d, paHypervisorConnection conn)
        {
            cuHyperFolderTreeItem folderValues = new cuHyperFolderTreeItem();

            Dictionary<string, object> properties = d.GetPropertiesIndex();

            folderValues.ObjectGuid = d.RecordId;

            object val;
            if (properties.TryGetValue("Name", out val))
                folderValues.sName = Convert.ToString(val);

            if (properties.TryGetValue("ContainerType", out val))
                folderValues.FolderType = (HFolderType)val;

            if (properties.TryGetValue("hVirtualParent", out val))
                folderValues.ParentGuid = Convert.ToString(val);

            if (string.IsNullOrEmpty(folderValues.ParentGuid))
                folderValues.ParentGuid = conn.ID;

            if (properties.TryGetValue("ObjectKey", out val))
                folderValues.HyperObjectKey = Convert.ToString(val);

            folderValues.HypervisorId = conn.ID;

            return folderValues;
        }

        /// <summary>
        /// Null arrays and null members are skipped, so GetValueOrDefault results can be passed
        /// straight in; the result is a new list, possibly empty.
        /// </summary>
        private IEnumerable<RecordEvent> CollectionsCombiner(params IEnumerable<RecordEvent>[] collections)
        {
            List<RecordEvent> combined = new List<RecordEvent>();
            if (collections != null)
            {
                foreach (IEnumerable<RecordEvent> collection in collections)
                {
                    if (collection != null)
                        combined.AddRange(collection);
                }
            }
            return combined;
        }

        /// <summary>
        /// Ranks Hosts ahead of VMs within an event-type group, so host rows are placed before the
        /// VM rows that look up their host by HostKey.
        /// </summary>
        private class TableOrderComparer : global::FolderTreeSync.TableOrderComparer
        {
            public TableOrderComparer(RecordEventType eventType) : base(eventType)
            {
            }

            protected override Dictionary<string, int> CreateTableOrder()
            {
                return new Dictionary<string, int>() { ["Hosts"] = 0, ["VMs"] = 1 };
            }
        }

    }
}
