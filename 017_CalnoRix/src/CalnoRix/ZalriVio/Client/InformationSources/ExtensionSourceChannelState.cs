/*
 * Holds the per-connection state of one extension data channel and turns incoming record data into
 * repository records for it. StartInformationSourceAsync builds an information source from an
 * agent connection, wires a source handler to it, makes it the current source and opens it. Record
 * additions and removals arrive as ZalriVioRecordData batches with a DBTransaction; created
 * records are cached by ID so later records can find their host. Cancellation, disconnect, status
 * and alternatives all share `_syncRoot`. SetAlternativeSource keeps a source open only while it
 * matches the alternative that GetConnectionsAlternatives last yielded.
 */
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.GPU;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Hypervisors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public abstract partial class ExtensionSourceChannelState : BackwardCompatibilitySupport
    {
        /// <summary>
        /// The connection record this channel serves; status, connection type and last update time
        /// are written back to it.
        /// </summary>
        private readonly IExtensionConnectionRecord _record;

        /// <summary>
        /// Only the first error message is kept: HandleConnectionError sets it only while it is
        /// null, and OnSuccessfullConnection clears it. SetStatus uses it as the default error
        /// text.
        /// </summary>
        private string _lastAlternativeError;
        private Exception _lastException;
        private bool _isFaulted;
        /// <summary>
        /// Set to local time once StartInformationSourceAsync's OpenAsync returns, whether or not
        /// the source faulted.
        /// </summary>
        private DateTime? _closeTime;
        /// <summary>
        /// Created on the first successful connection and used by SourceDisconnected to find which
        /// channel and records to remove.
        /// </summary>
        private ChannelInfo _channelInfo;
        /// <summary>
        /// Reported to the record by SetStatus only for the Connected and Partial_Supported states.
        /// </summary>
        private Guid? _connectionID;
        /// <summary>
        /// Updated by GetConnectionsAlternatives at each step; its DisplayName goes into status
        /// updates and into CONNECTION_NOT_ALLOWED messages.
        /// </summary>
        private IExtensionViaSettings _currentAlternative;
        private IExtensionSourceEventHandler _sourceHandler;
        private IInformationSourceEngine _informationSourceEngine;
        private Task _connectivityTask;

        protected static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.InformationSources.ExtensionSourceChannelState");

        /// <summary>
        /// Written under `_syncRoot` in Cancel. It is volatile so IsCanceled can read it without
        /// taking the lock.
        /// </summary>
        protected volatile bool canceled;

        /// <summary>
        /// Currenly used information source to collect the data
        /// </summary>
        private ExtensionInformationSource _informationSource;

        #region Repo records cache

        /// <summary>
        /// Holds the currect record representation in the memory. This one can be out of sync with the record information
        /// in the database and vice versa. 
        /// </summary>
        private Dictionary<string, paRecord> _cachedRepoRecords = new Dictionary<string, paRecord>(StringComparer.InvariantCultureIgnoreCase);
        #endregion Repo records cache

        #region Via Options
        /// <summary>
        /// Walks a list of alternatives built from a delegate. Reset rebuilds the list from the
        /// delegate, but Current keeps its last value across Reset, so TrySeekCurrent can locate it
        /// in the new list.
        /// </summary>
        private class AlternativesEnumerator : IEnumerator<IExtensionViaSettings>
        {
            /// <summary>
            /// Called on every Reset and TrySeekCurrent, so the list reflects the connection's
            /// alternatives at that moment.
            /// </summary>
            private Func<IEnumerable<IExtensionViaSettings>> _buildAlternativesFn;
            private List<IExtensionViaSettings> _alternatives;
            /// <summary>
            /// Starts at -1, so the first MoveNext lands on index 0.
            /// </summary>
            private int _currentIndex = -1;
            private IExtensionViaSettings _current;
            /// <summary>
            /// Serialises MoveNext, Reset and TrySeekCurrent, which all touch the index and the
            /// list together.
            /// </summary>
            private object _accessGate = new object();

            /// <summary>
            /// Reset runs here, so the delegate is invoked once at construction.
            /// </summary>
            public AlternativesEnumerator(Func<IEnumerable<IExtensionViaSettings>> buildAlternativesFn)
            {
                _buildAlternativesFn = buildAlternativesFn;
                Reset();
            }

            public IExtensionViaSettings Current
            {
                get
                {
                    return _current;
                }
                private set
                {
                    _current = value;
                }
            }

            /// <summary>
            /// Holds nothing to release.
            /// </summary>
            public void Dispose()
            {
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// With two alternatives the index goes from -1 to 0 (true), to 1 (true), then to 2
            /// (false). When it returns false, Current still holds the second alternative.
            /// </summary>
            public bool MoveNext()
            {
                lock (_accessGate)
                {
                    ++_currentIndex;
                    bool moveMore = _currentIndex < _alternatives.Count;
                    if (moveMore)
                        Current = _alternatives[_currentIndex];

                    return moveMore;
                }
            }

            /// <summary>
            /// Rebuilding the list here picks up alternatives added or removed since the last pass.
            /// Current is not cleared.
            /// </summary>
            public void Reset()
            {
                lock (_accessGate)
                {
                    _currentIndex = -1;
                    _alternatives = BuildAlternatives();
                }
            }

            private List<IExtensionViaSettings> BuildAlternatives()
            {
                // ToList fixes the sequence so that Count and indexing stay stable between
                // MoveNext calls.
                return _buildAlternativesFn().ToList();
            }

            /// <summary>
            /// Rebuilds the list and looks for the current alternative by ObjectGuid, ignoring
            /// case. If it is found, the index moves to it so the next MoveNext yields the one
            /// after. For example, with A, B, C and current B, the index becomes 1 and the next
            /// MoveNext yields C. Returns false if nothing is current or if it is no longer listed.
            /// </summary>
            public bool TrySeekCurrent()
            {
                lock (_accessGate)
                {
                    Reset();

                    if (this.Current == null)
                        return false;

                    List<IExtensionViaSettings> alternatives = BuildAlternatives();
                    int index = -1;
                    for (int i = 0; i < alternatives.Count; ++i)
                    {
                        if (String.Compare(alternatives[i].ObjectGuid, this.Current.ObjectGuid, true) == 0)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        _currentIndex = index;
                        return true;
                    }

                    return false;
                }
            }
        }
        #endregion Via Options

        /// <summary>
        /// Guards canceled, isActive, `_informationSource`, `_enumerator` and status writes to the
        /// record.
        /// </summary>
        private object _syncRoot = new object();
        /// <summary>
        /// Cleared by SourceDisconnected and Cancel; RunIfActive checks it.
        /// </summary>
        protected volatile bool isActive = true;
        /// <summary>
        /// Cancelled once by the first Cancel call; its token is exposed through CancellationToken.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Created lazily by GetEnumerator, and that one instance is shared by every caller.
        /// </summary>
        private AlternativesEnumerator _enumerator;

        /// <summary>
        /// Called once per StartInformationSourceAsync. The returned handler is wired to the new
        /// data source before it opens.
        /// </summary>
        protected abstract IExtensionSourceEventHandler CreateSourceHandler();

        public ExtensionSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine)
        {
            _record = record;
            InformationSourceEngine = engine;
        }

        public IExtensionConnectionRecord ExtensionConnection
        {
            get { return _record; }
        }

        public string LastAlternativeError
        {
            get { return _lastAlternativeError; }
            internal set { _lastAlternativeError = value; }
        }

        public Exception LastException
        {
            get { return _lastException; }
            set { _lastException = value; }
        }

        public bool IsFaulted
        {
            get { return _isFaulted; }
            set { _isFaulted = value; }
        }

        public DateTime? CloseTime
        {
            get { return _closeTime; }
            set { _closeTime = value; }
        }

        public ChannelInfo ChannelInfo
        {
            get { return _channelInfo; }
            set { _channelInfo = value; }
        }

        public Guid? ConnectionID
        {
            get { return _connectionID; }
            set { _connectionID = value; }
        }

        public IExtensionViaSettings CurrentAlternative
        {
            get { return _currentAlternative; }
            private set { _currentAlternative = value; }
        }

        public IExtensionSourceEventHandler SourceHandler
        {
            get { return _sourceHandler; }
            private set { _sourceHandler = value; }
        }

        public IInformationSourceEngine InformationSourceEngine
        {
            get { return _informationSourceEngine; }
            private set { _informationSourceEngine = value; }
        }

        public Task ConnectivityTask
        {
            get { return _connectivityTask; }
            set { _connectivityTask = value; }
        }

        #region "Processing of Additions/Removals of records"
        /// <summary>
        /// Processes records additions.
        /// </summary>
        /// <param name="tx">The tx.</param>
        /// <param name="records">The records.</param>
        public virtual void ProcessRecordAdditions(DBTransaction tx, IEnumerable<ZalriVioRecordData> records, bool connectivity)
        {
            // The connectivity flag is passed on to each single addition and from there to
            // tx.AddRecord.
            foreach (ZalriVioRecordData record in records)
                ProcessRecordAddition(tx, record, connectivity);
        }

        /// <summary>
        /// Processes the record additions.
        /// </summary>
        /// <param name="tx">The tx.</param>
        /// <param name="data">The data.</param>
        public virtual void ProcessRecordAddition(DBTransaction tx, ZalriVioRecordData data, bool connectivity)
        {
            // Dispatches on the table name. Each branch picks a parent container, writes its Path
            // into hFolderPath, creates the record through the records DB, caches it and adds it
            // to the transaction. Records of any other table are ignored.
            IRepositoryTree repoTree = this.InformationSourceEngine.RepositoryTree;
            // The branches below use this connection as the fallback parent and as the owner of
            // every created record.
            paHypervisorConnection hypervisorConnection = this.ExtensionConnection as paHypervisorConnection;
            switch (data.TableName)
            {
                case "Hosts":
                    {
                        // A host's parent comes from hVirtualParent in the repository tree. If
                        // that lookup finds no host container, the connection itself is used.
                        string parentGuid = Convert.ToString(data.Properties.GetPropertyValue("hVirtualParent"));
                        paHypervisorHostContainter parentRecord = repoTree.FindRecordByGuid(parentGuid) as paHypervisorHostContainter ?? hypervisorConnection;
                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        // Caching the host lets later VMs, datastores-on-hosts, vDisks, GPUs and
                        // vGPUs find it through ResolveHostParent. A host should therefore be
                        // processed before records that point to it.
                        var record = AppendRecord(hypervisorConnection, data, parentRecord) as paHostRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);

                        break;
                    }

                case "VMs":
                    {

                        // 1. Resolve VM's parent
                        // --------------------------
                        paHostRecord hostRecord = ResolveHostParent(data, "HostKey");

                        paHypervisorHostContainter parentRecord;

                        // Example: a VM whose HostKey matches a cached host gets the host's parent
                        // folder path but is associated with the host itself.
                        if (hostRecord != null)
                            parentRecord = hostRecord.Parent; // If the VM's host is found in the repo then use its parent which will probably be a host container or a host folder container
                        else
                        {
                            // If the host is not cached, HostKey is looked up in the repository
                            // tree. If HostKey is empty or not found there, the connection becomes
                            // the parent.
                            string parentGuid = Convert.ToString(data.Properties.GetPropertyValue("HostKey"));
                            if (!string.IsNullOrEmpty(parentGuid))
                                parentRecord = repoTree.FindRecordByGuid(parentGuid) as paHypervisorHostContainter ?? hypervisorConnection;
                            else
                                parentRecord = hypervisorConnection;
                        }

                        // 2. Add it to the repository
                        // --------------------------
                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        // Specify the extension type in the data. The database will need it to do transformations.
                        data.AddOrUpdateProperty("ExtensionType", hypervisorConnection.HypervisorConfiguration.eHypervisorType);

                        // The association prefers the host record, while hFolderPath always comes
                        // from the container.
                        paRecord hierarchicalAssociation = hostRecord;
                        if (hierarchicalAssociation == null)
                            hierarchicalAssociation = parentRecord;

                        var record = AppendRecord(hypervisorConnection, data, hierarchicalAssociation) as paVirtualMachineRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);

                        break;
                    }

                case "Datastores":
                    {
                        // 3. Add records - Datastores
                        // --------------------------

                        paHypervisorHostContainter parentRecord = ResolveFolderRecord(data);
                        // Datastores hang off the folder named by hParent, or off the connection
                        // when no folder resolves.
                        if (parentRecord == null)
                            parentRecord = hypervisorConnection;

                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        var record = AppendRecord(hypervisorConnection, data, parentRecord) as paDatastoreRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);

                        break;
                    }

                case "Datastores on Hosts":
                    {
                        paHostRecord hostRecord = ResolveHostParent(data, "HostGuid");
                        // For host-bound tables the folder path comes from the host's parent, but
                        // the association is the host itself. That host is null when it is not in
                        // the cache.
                        paHypervisorHostContainter parentRecord = hostRecord == null ? hypervisorConnection : hostRecord.Parent;

                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        var record = AppendRecord(hypervisorConnection, data, hostRecord) as paDSHARecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);
                        break;
                    }

                case "vDisks":
                    {
                        paHostRecord hostRecord = ResolveHostParent(data, "HostGuid");
                        paHypervisorHostContainter parentRecord = hostRecord == null ? hypervisorConnection : hostRecord.Parent;

                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        var record = AppendRecord(hypervisorConnection, data, hostRecord) as paVDiskRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);
                        break;
                    }

                case "GPUs":
                    {
                        paHostRecord hostRecord = ResolveHostParent(data, "HostGuid");
                        paHypervisorHostContainter parentRecord = hostRecord == null ? hypervisorConnection : hostRecord.Parent;

                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        var record = AppendRecord(hypervisorConnection, data, hostRecord) as paGpuRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);
                        break;
                    }

                case "vGPUs":
                    {
                        paHostRecord hostRecord = ResolveHostParent(data, "HostGuid");
                        paHypervisorHostContainter parentRecord = hostRecord == null ? hypervisorConnection : hostRecord.Parent;

                        data.AddOrUpdateProperty("hFolderPath", parentRecord.Path);

                        var record = AppendRecord(hypervisorConnection, data, hostRecord) as paVGpuRecord;
                        AppendRecord(record);
                        tx.AddRecord(record, connectivity);
                        break;
                    }
            }

        }

        /// <summary>
        /// Builds hypervisor creation parameters from the record data, then fills in the hierarchy
        /// association, the owning connection and the information source ID (the connection's
        /// oGuid). An optional callback can adjust them before the records DB creates the record.
        /// </summary>
        private paRecord AppendRecord(paHypervisorConnection hypervisorConnection, ZalriVioRecordData record, paRecord hierarchicalAssociation, Action<HypervisorResourceCreationParam> optionsSetup = null)
        {
            var recordsDB = InformationSourceEngine.RecordsDB;

            // Make sure our records which use the new schema get the HypervisorType field.
            if (ZalriVioSchemaFactory.Schema.GetField(record.TableName, "HypervisorType") != null)
            {
                record.AddOrUpdateProperty("HypervisorType", GetHypervisorName(hypervisorConnection.HypervisorConfiguration.eHypervisorType));
            }

            var dbCreationParams = recordsDB.CreateCreationParams(record) as HypervisorResourceCreationParam;
            dbCreationParams.HierarchalAssociation = hierarchicalAssociation;
            dbCreationParams.EnsureNotNull("hypervisor resource creation param was not initialized correctly.");
            dbCreationParams.Connection = hypervisorConnection;
            dbCreationParams.InformationSourceId = hypervisorConnection.oGuid;

            if (optionsSetup != null)
                optionsSetup(dbCreationParams);

            var recordRecord = recordsDB.CreateRecord(dbCreationParams);

            return recordRecord;
        }

        /// <summary>
        /// Maps the extension type to the hypervisor label stored in HypervisorType; any unlisted
        /// type gives "N/A".
        /// </summary>
        private static string GetHypervisorName(ExtensionTypes type)
        {
            switch (type)
            {
                case ExtensionTypes.vSphere:
                    return "VMware";

                case ExtensionTypes.XenServer:
                    return "Xen";

                case ExtensionTypes.HyperV:
                    return "Hyper-V";

                case ExtensionTypes.Nutanix:
                    return "AHV";

                case ExtensionTypes.GPU:
                    return "GPU";

                default:
                    return "N/A";
            }
        }

        /// <summary>
        /// Matches hParent case-insensitively against the IDs of the connection's direct children
        /// first, then searches the repository tree. Returns null when hParent is empty, when the
        /// connection is not a hypervisor connection, or when the match is not a folder.
        /// </summary>
        private paHypervisorFolder ResolveFolderRecord(ZalriVioRecordData data)
        {
            string folderCollectionId = Convert.ToString(data.Properties.GetPropertyValue("hParent"));
            if (ExtensionConnection is paHypervisorConnection ec &&
                !string.IsNullOrEmpty(folderCollectionId))
            {
                foreach (var parentFolder in ec.Children.Values)
                {
                    if (string.Compare(parentFolder.ID, folderCollectionId, true) == 0)
                    {
                        return parentFolder as paHypervisorFolder;
                    }
                }

                return InformationSourceEngine.RepositoryTree.FindRecordByGuid(folderCollectionId) as paHypervisorFolder;
            }

            return null;
        }

        private paHostRecord ResolveHostParent(ZalriVioRecordData data, string hostKey)
        {
            // Unlike folder lookups, hosts are searched only in this channel's cache, not in the
            // repository tree.
            string hostGuid = Convert.ToString(data.Properties.GetPropertyValue(hostKey));

            var hostRecord = GetRecord<paHostRecord>(hostGuid);
            return hostRecord;
        }
        #endregion

        /// <summary>
        /// Assigning by key replaces any cached record with the same ID. Keys are compared
        /// case-insensitively.
        /// </summary>
        public void AppendRecord(paRecord record)
        {
            _cachedRepoRecords[record.ID] = record;
        }

        /// <summary>
        /// Returns null both when the ID is not cached and when the cached record is not of type T.
        /// </summary>
        public T GetRecord<T>(string recordObjectGuid) where T : paRecord
        {
            _cachedRepoRecords.TryGetValue(recordObjectGuid, out paRecord entity);
            return entity as T;
        }

        public IEnumerable<T> GetRecords<T>() where T : paRecord
        {
            // Lazy over the live dictionary values, so the result reflects later cache changes
            // until it is enumerated.
            return _cachedRepoRecords.Values.OfType<T>();
        }

        public virtual void ProcessRecordRemovals(DBTransaction tx, IEnumerable<ZalriVioRecordData> records, bool connectivity)
        {
            // Each removal is handled one at a time in input order; the connectivity flag is not
            // used here.
            foreach (ZalriVioRecordData record in records)
                ProcessRecordRemoval(tx, record);
        }

        /// <summary>
        /// Updates the transaction with the incoming data, removes the record, then drops it from
        /// the cache so it can no longer be resolved as a host parent.
        /// </summary>
        public virtual void ProcessRecordRemoval(DBTransaction tx, ZalriVioRecordData data)
        {
            tx.Update(data);
            tx.RemoveRecord(data.TableName, data.RecordId, false);
            RemoveRecordFromCache(data.RecordId);
        }

        internal void RemoveRecordFromCache(string recordId)
        {
            bool success = _cachedRepoRecords.Remove(recordId);
        }

        internal void HandleConnectionError(Exception error)
        {
            // Logs the raw error before it is enriched, then stores the enriched one and marks the
            // channel faulted.
            log.Error($"Error connecting to extension '{this.ExtensionConnection?.Connection?.sName}'", error);
            error = HandleSourceConnectionError(error);
            LastException = error;
            IsFaulted = true;
            if (LastAlternativeError == null)
                LastAlternativeError = error.Message;
        }

        /// <summary>
        /// Only an ExtensionConnectionException with CONNECTION_NOT_ALLOWED gets the current
        /// alternative's display name added; all other errors are returned as they are. This reads
        /// CurrentAlternative, so an alternative must already have been yielded.
        /// </summary>
        private Exception HandleSourceConnectionError(Exception error)
        {
            var connectionNotAllowed = error as ExtensionConnectionException;
            if (connectionNotAllowed != null)
            {
                if (connectionNotAllowed.ErrorCode ==  ExtensionErrorReason.CONNECTION_NOT_ALLOWED)
                {
                    error = connectionNotAllowed.AddAlternativeNameToMessage(CurrentAlternative.DisplayName);
                }
            }
            return error;
        }

        #region Connection
        public void OnSuccessfullConnection(DBTransaction transaction, Guid connectionID)
        {
            // Everything runs under the lock, so Cancel cannot interleave. A canceled channel
            // throws OperationCanceledException instead of recording the connection.
            lock (_syncRoot)
            {
                if (IsCanceled())
                    throw new OperationCanceledException("Operation aborted by the user.");

                LastAlternativeError = null;
                IsFaulted = false;
                LastException = null;
                ConnectionID = connectionID;

                var repoRecord = ExtensionConnection as paRepositoryRecord;
                // ChannelInfo is created and registered with the transaction only on the first
                // success for a repository record; later reconnects reuse it.
                if (repoRecord != null && ChannelInfo == null)
                {
                    ChannelInfo = new ChannelInfo(repoRecord, repoRecord.oGuid, repoRecord.sName);
                    transaction.AddChannel(ChannelInfo);
                }
            }
        }

        public virtual async Task StartInformationSourceAsync(AgentConnection connection)
        {
            // Connection settings come from the connection record unless a subclass overrides
            // CreateConnectionSettings.
            var connectionSettings = CreateConnectionSettings();
            if (IsAgentAsDataCollector(connection.AgentInfo))
            {
                ValidateAgentVersion(connection.AgentVersion, global::ZalriVio.Common.Enums.ExtensionTypes.DataCollector);
            }

            // -1 means no type is enforced. Non-volatile connections send their RepoType, except
            // Linux data collector connections.
            int enforceType = -1;
            if (this.ExtensionConnection != null &&
                !this.ExtensionConnection.IsVolatile)
            {
                // don't send the type for Linux connections
                if (this.ExtensionConnection.RepoType != eItemType.LinuxDataCollectorConnection)
                {
                    enforceType = (int)this.ExtensionConnection.RepoType;
                }
            }
            this.ExtensionConnection.ConnectionType = connection.ConnectionType;
            // The source calls this whenever data changes, stamping LastUpdateTimestamp on the
            // connection record.
            var onDataChangedFn = new Action(UpdateConnectionTime);
            ExtensionInformationSource dataSource = connection.CreateExtensionInformationSource(connectionSettings, onDataChangedFn, enforceType);

            if (this.ExtensionConnection != null)
            {
                // Only outbound connections increment the outbound connection metric.
                if(connection.ConnectionType == ConnectionType.Outbound)
                {
                    connection.ConnectionProvider.MetricsLogger.IncrementOutboundExtensionConnections();
                }
            }

            // The handler is set up before SetAlternativeSource, which may close the source at
            // once if the channel is canceled or the source does not match the current
            // alternative.
            SourceHandler = CreateSourceHandler();
            SourceHandler.SetupSource(this, dataSource);
            SetAlternativeSource(dataSource);

            // The status is set to WaitingSnapshot before OpenAsync is awaited. SetStatus ignores
            // this if the channel is already canceled.
            SetStatus(ExtensionConnectionState.WaitingSnapshot);
            await dataSource.OpenAsync();

            // A source that reports a fault after opening goes through the same error path as
            // other connection failures.
            if (dataSource.IsFaulted)
            {
                HandleConnectionError(dataSource.FaultException);
            }

            this.CloseTime = DateTime.Now;
        }

        public virtual CalnoRix.ZalriVio.Hypervisors.VMConnectionSettings CreateConnectionSettings()
        {
            return ExtensionConnection.CreateConnectionSpec();
        }
        #endregion

        #region Disconnect
        /// <summary>
        /// Logs the close, marks the channel inactive and, if a channel was registered, removes it
        /// in one connectivity transaction. The ChannelInfo field and the record cache are left as
        /// they are.
        /// </summary>
        public virtual void SourceDisconnected()
        {
            LogCloseToEventLogs();

            lock (_syncRoot)
                isActive = false;

            ChannelInfo current = ChannelInfo;

            if (current != null)
            {
                IRecordsDB recordsDB = this.InformationSourceEngine.RecordsDB;
                Guid channelId = current.Id;
                var tx = recordsDB.CreateTransaction(channelId, DBTransactionType.Connectivity);
                tx.RemoveChannel(channelId);

                // Clean up in advance
                if (SourceHandler != null)
                    SourceHandler.OnChannelDisconnected(current, tx);

                // The records to remove come from the records DB by channel ID, not from this
                // channel's cache.
                IReadOnlyCollection<paRecord> repoRecords = recordsDB.GetInformationSourceRecords(channelId);
                foreach (paRecord record in repoRecords)
                {
                    tx.RemoveRecord(record.EntityName, record.ID, true);
                }

                // folders cleanup
                IEnumerable<string> obsoleteFolderRecords = repoRecords.Where(c => c.EntityName == "Folders").Select(c => c.ID);
                List<paRepositoryRecord> folders = this.InformationSourceEngine.RepositoryTree.RemoveVolatileFolders(obsoleteFolderRecords, tx, markAllHierarchyForRemoval: true);

                // A single commit applies the channel removal, handler cleanup, record removals
                // and folder removals together.
                tx.Commit();
            }
        }
        #endregion Disconnect

        public CancellationToken CancellationToken
        {
            get { return _cts.Token; }
        }

        public ExtensionInformationSource InformationSource
        {
            get { return _informationSource; }
        }

        /// <summary>
        /// The extension type of this channel's information source, as set in its settings.
        /// </summary>
        public ExtensionTypes ExtensionType => (ExtensionTypes)InformationSource.Settings.ExtensionType;

        /// <summary>
        /// Reads the volatile flag without locking.
        /// </summary>
        public bool IsCanceled()
        {
            return canceled;
        }

        /// <summary>
        /// Only the first call has any effect. It sets the flags, cancels the token and runs
        /// OnCancelling under the lock, then returns the current source's close task. It returns
        /// null on later calls or when no source is set, so callers must allow for null.
        /// </summary>
        public virtual Task Cancel()
        {
            ExtensionInformationSource currentSource = null;
            lock (_syncRoot)
            {
                if (canceled)
                {
                    return null;
                }

                canceled = true;
                isActive = false;

                _cts.Cancel();

                currentSource = _informationSource;
                OnCancelling();
            }

            // The source is closed outside the lock, so its close logic does not run while holding
            // `_syncRoot`.
            if (currentSource != null)
            {
                return currentSource.CloseAsync();
            }

            return null;
        }

        /// <summary>
        /// Runs under `_syncRoot` during the first Cancel.
        /// </summary>
        protected virtual void OnCancelling()
        {

        }

        /// <summary>
        /// Makes the source current and closes it when the channel is canceled, when no alternative
        /// is current, or when the current alternative's ObjectGuid differs (ignoring case) from
        /// the source's connection ID string. The source stays open only if it belongs to the
        /// alternative being tried.
        /// </summary>
        public void SetAlternativeSource(ExtensionInformationSource source)
        {
            lock (_syncRoot)
            {
                _informationSource = source;

                if (canceled)
                {
                    source.CloseAsync();
                }

                if (_enumerator?.Current == null || String.Compare(_enumerator.Current.ObjectGuid, source.Connection.Id.ToString(), true) != 0)
                    source.CloseAsync();
            }
        }

        public void SetStatus(ExtensionConnectionState state, string error = null, ConnectionType? connectionType = null)
        {
            lock (_syncRoot)
            {
                // After cancel, status changes are dropped and OnStateChanged is not raised.
                if (canceled)
                {
                    Debug.WriteLine("Extension state changed to {0} for '{1}' but the operation has been canceled!.", state, _record?.Connection?.sName);
                    return;
                }

                // Replace the last error with the new state if no error was passed in. This is to work around the problem
                // where we would expect the error to be null when the connection is resolved, because of client retries.
                if (error == null && state != default(ExtensionConnectionState))
                {
                    switch (state)
                    {
                        case ExtensionConnectionState.Connected:
                            break;
                        case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
                            error = "Can not connect due to an outdated Data Collector Agent version - upgrade to get full data";
                            break;
                        case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
                            error = "Outdated Data Collector Agent version - upgrade to get full data";
                            break;
                        default:
                            error = LastAlternativeError;
                            break;
                    }
                }

                // update connection GUID accordingly
                Guid? connectionId = null;

                // States not listed here, such as WaitingSnapshot, pass a null connection ID.
                switch (state)
                {
                    case ExtensionConnectionState.Disconnected:
                    case ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported:
                        connectionId = Guid.Empty;
                        break;
                    case ExtensionConnectionState.Connected:
                    case ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported:
                        connectionId = ConnectionID;
                        break;
                    case ExtensionConnectionState.Error:
                        connectionId = Guid.Empty;
                        break;
                }

                _record.SetStatus(state, error, CurrentAlternative?.DisplayName, connectionId);
                if (connectionType != null)
                    _record.ConnectionType = connectionType.Value;
            }

            // Raised outside the lock so overrides do not run while holding `_syncRoot`.
            OnStateChanged(state);
        }

        protected virtual void OnStateChanged(ExtensionConnectionState state)
        {

        }

        #region "IEnumerable<IExtensionViaSettings> Members"
        /// <summary>
        /// A lazy iterator over the shared enumerator, which is not reset here. A second
        /// enumeration continues where an earlier one stopped. CurrentAlternative is set before
        /// each value is yielded.
        /// </summary>
        public IEnumerable<IExtensionViaSettings> GetConnectionsAlternatives()
        {
            IEnumerator<IExtensionViaSettings> enumerator = GetEnumerator();
            while (enumerator.MoveNext())
            {
                CurrentAlternative = enumerator.Current;
                yield return CurrentAlternative;
            }
        }

        /// <summary>
        /// The enumerator is created only once. Its delegate is GetViaOptions, so overrides of that
        /// method decide the alternatives.
        /// </summary>
        public IEnumerator<IExtensionViaSettings> GetEnumerator()
        {
            lock (_syncRoot)
            {
                if (_enumerator == null)
                    _enumerator = new AlternativesEnumerator(new Func<IEnumerable<IExtensionViaSettings>>(GetViaOptions));

                return _enumerator;
            }
        }

        /// <summary>
        /// Subclasses can override this to supply alternatives other than the connection record's
        /// own.
        /// </summary>
        protected virtual IEnumerable<IExtensionViaSettings> GetViaOptions()
        {
            return ExtensionConnection.GetConnectionAlternatives();
        }

        #endregion

        /// <summary>
        /// Rebuilds the alternative list and checks that the current alternative is still in it. If
        /// it is not, the current source is closed and false is returned. Otherwise the current
        /// source is returned, and the result is true only if one is set.
        /// </summary>
        public bool InvalidateAlternatives(out ExtensionInformationSource validSource)
        {
            validSource = null;
            lock (_syncRoot)
            {
                if (_enumerator == null)
                    return false;

                if (!_enumerator.TrySeekCurrent())
                {
                    if (_informationSource != null)
                        _informationSource.CloseAsync();

                    return false;
                }

                validSource = _informationSource;
                return validSource != null;
            }
        }

        /// <summary>
        /// Writes to the Windows event log under the BelmeZoEngine source with ID 1102. It
        /// uses the Error type when faulted. Failures are only logged, so disconnect cleanup always
        /// continues.
        /// </summary>
        private void LogCloseToEventLogs()
        {
            try
            {
                // Information is the default entry type; a faulted channel switches it to Error
                // and adds the last exception.
                EventLogEntryType logType = EventLogEntryType.Information;

                StringBuilder logMessage = new StringBuilder();
                logMessage.AppendLine("Data Source is disconnected");
                logMessage.AppendLine("Data Source name: " + ExtensionConnection?.Connection?.sName);
                logMessage.AppendLine("Is Faulted: " + IsFaulted.ToString());
                if (IsFaulted)
                {
                    logMessage.AppendLine("Error: " + LastException?.ToString());
                    logType = EventLogEntryType.Error;
                }

                EventLog.WriteEntry("BelmeZoEngine", logMessage.ToString(),
                                logType,
                                1102);
            }
            catch (Exception ex)
            {
                log.Warn("Error occured during writing to Event Logs", ex);
            }
        }

        /// <summary>
        /// The action runs while holding `_syncRoot`, only when the channel is active and not
        /// canceled. It must not wait on another thread that needs the same lock.
        /// </summary>
        protected virtual void RunIfActive(Action action)
        {
            lock (_syncRoot)
            {
                if (isActive && !canceled)
                    action.Invoke();
            }
        }

        /// <summary>
        /// Forwards to the overridable hook; the base does nothing.
        /// </summary>
        public void TaskCompleted()
        {
            OnTaskCompleted();
        }

        protected virtual void OnTaskCompleted()
        {
        }

        /// <summary>
        /// Stamps local time, matching CloseTime.
        /// </summary>
        private void UpdateConnectionTime()
        {
            ExtensionConnection.LastUpdateTimestamp = DateTime.Now;
        }
    }
}
