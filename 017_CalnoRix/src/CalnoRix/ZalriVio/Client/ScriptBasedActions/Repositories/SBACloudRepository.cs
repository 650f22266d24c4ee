/*
 * Keeps a locally cached cloud store of script-based actions in step with a remote store service
 * provider, and runs downloads and uploads against it. Connect records the provider, organization
 * and user, and StartSync starts DownloadChanges in the background, which fetches summary rows
 * with retries and attaches them to cached descriptors, then arms the sync timer. Update responses
 * are merged with a wait-for-download list, applied through one batch, and the repository SQN is
 * advanced. Download and upload requests sit in lists, each guarded by its own lock, which delayed
 * tasks snapshot and clear; failed background downloads move to a retry list. Disconnect empties
 * those lists and parks the timer, and it runs on configuration unload and on repository unload.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.Configuration.Model;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Models;
using CalnoRix.ZalriVio.ConsoleEngine.AppData;
using CalnoRix.ZalriVio.Author;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Store.Models;
using CalnoRix.ZalriVio.Store.Services;
using CalnoRix.ZalriVio.Utility;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public partial class SBACloudRepository : CachedRepository, ISBARemediator
    {
        public const string StoreId = "D159C1E2-9A6C-4324-BBE8-A69E941C6B98";
        private IStoreServiceProvider _storeServiceProvider;
        /// <summary>
        /// Created lazily by ResumeSync as a one-shot timer with no period; Disconnect parks it
        /// with Infinite rather than disposing it, so ResumeSync can re-arm the same instance.
        /// </summary>
        private Timer _syncTimer;
        /// <summary>
        /// Set back to false by Disconnect and at the end of OnLoad.
        /// </summary>
        private bool _connecting;
        private RepositoryNewsTracker _tracker;
        private string _orgId;
        private string _userId;
        private paConsoleEngine _engine;
        /// <summary>
        /// Stays -1 until MergeStoreCollections records a response SQN; it is copied into
        /// StoreDescripor.RepositorySQN by ApplyUpdatesReponse and, once the wait list empties, by
        /// the finalize handler.
        /// </summary>
        private long _currentSqn = -1;
        /// <summary>
        /// Each of these three lists is its own lock object: producers append under it, and the
        /// drain methods copy the contents and clear the list under the same lock, so a request
        /// added during a drain is picked up by the next one.
        /// </summary>
        private List<SBACloudRequest> _downloadRequests = new List<SBACloudRequest>();
        private List<SBACloudRequest> _downloadRetryRequests = new List<SBACloudRequest>();
        private List<SBACloudRequest> _uploadRequests = new List<SBACloudRequest>();

        private bool _firstTimeOnLoad = true;
        /// <summary>
        /// Keyed by SBA id and holds versions that are not yet downloaded; AddToRepository fills
        /// it, finalize notifications drain it, and while it is non-empty the finalize handler does
        /// not advance the repository SQN.
        /// </summary>
        private readonly Dictionary<string, SBAVersion> _waitForDownloadList = new Dictionary<string, SBAVersion>();

        /// <summary>
        /// constructor
        /// </summary>
        public SBACloudRepository(ZalriVioStore store) : base(store)
        {
            this.Engine = store.Engine;
            this.Tracker = new RepositoryNewsTracker("NotificationLableCommunity", SBATrackerType.Community);

            Engine.PublicConfiguration.PublicConfigurationUnloaded += PublicConfiguration_PublicConfigurationUnloaded;
        }

        /// <summary>
        /// Subscribes only when Engine.ZalriVioStore is non-null; each call adds the handler again,
        /// so calling twice delivers every finalize event twice.
        /// </summary>
        public void SubscribeToFinalizeEvent()
        {
            if (Engine.ZalriVioStore != null)
            {
                Engine.ZalriVioStore.SharedRepository.FinalizeCompletedSuccessfully += SharedRepo_FinalizeCompletedSuccessfully;
            }
        }

        /// <summary>
        /// Removes each finalized item from the wait list (removing an absent key does nothing) and
        /// commits _currentSqn only once the list is empty. Example: with waiting ids {A, B}, an
        /// event carrying [A] leaves B and the SQN is unchanged; a later event carrying [B] empties
        /// the list, and RepositorySQN takes _currentSqn.
        /// </summary>
        private void SharedRepo_FinalizeCompletedSuccessfully(object sender, SBARepositoryEventsArgs e)
        {
            foreach (var item in e.Items)
            {
                _waitForDownloadList.Remove(item.SBAId);
            }

            if (_waitForDownloadList.Count == 0)
            {
                log.DebugFormat("CloudDebug: Old Repository SQN = {0}", StoreDescripor.RepositorySQN);
                this.StoreDescripor.RepositorySQN = _currentSqn;
                log.DebugFormat("CloudDebug: New Repository SQN = {0}", StoreDescripor.RepositorySQN);
            }
        }

        #region public properties
        public RepositoryNewsTracker Tracker { get => this._tracker; private set => this._tracker = value; }
        public string OrganizationId { get => this._orgId; private set => this._orgId = value; }
        public string UserId { get => this._userId; private set => this._userId = value; }
        public paConsoleEngine Engine { get => this._engine; set => this._engine = value; }
        #endregion

        /// <summary>
        /// Resolved through Engine on each access rather than cached.
        /// </summary>
        private ISbaComponent SbaComponent => this.Engine.SbaComponent;

        protected override string GetCacheFilePath()
        {
            // The cache file is a fixed file name inside ZalriVioStore.StoreFolder, joined with a
            // backslash.
            return string.Format("{0}\\ZalriVio Store.xml", ZalriVioStore.StoreFolder);
        }
        protected override RepositoryType GetRepositoryType()
        {
            return RepositoryType.CloudStore;
        }

        /// <summary>
        /// Connect to cloud store repository to sync with.
        /// </summary>
        public void Connect(IStoreServiceProvider serviceProvider, string orgId, string userId)
        {
            // Provider, organization and user are written together under syncRoot, so
            // CreateBaseRequest and the connection checks see a matching set; this does not change
            // IsConnected.
            lock (syncRoot)
            {
                this.OrganizationId = orgId;
                this.UserId = userId;
                this._storeServiceProvider = serviceProvider;
            }
        }

        /// <summary>
        /// Calls GetSbaSummaryRow up to five times and waits one minute after each failed attempt,
        /// including the fifth. Example: fail, fail, success breaks out with attempt = 3 and
        /// returns the rows; five failures leave attempt = 6, log the limit and return null, after
        /// about five minutes of waiting.
        /// </summary>
        private async Task<Dictionary<string, SBASummaryRow>> EnrichSummaryRows()
        {
            int maxAttempts = 5;
            int attempt = 1;
            Dictionary<string, SBASummaryRow> summaryRows = null;

            while (attempt <= maxAttempts)
            {
                log.Debug("CloudDebug: Start GetSbaSummaryRow()");

                log.Debug($"CloudDebug: Initial script collection items count: {scriptCollection.Count}");

                // The script collection is copied with ToList on every attempt, so each retry
                // sends the descriptors present at that moment.
                var result = GetSbaSummaryRow(scriptCollection.Values.ToList());
                summaryRows = result.Item1;
                var isSuccessStatusCode = result.Item2;

                log.Debug($"CloudDebug: EnrichSummaryRows() response - summaryRows.Count: {summaryRows.Count}");
                log.Debug($"CloudDebug: EnrichSummaryRows() response - isSuccessStatusCode: {isSuccessStatusCode}");

                log.Debug("CloudDebug: Stop GetSbaSummaryRow()");

                log.Debug($"CloudDebug: Attempt {attempt}: isSuccessStatusCode: {isSuccessStatusCode}");

                // Success here means the call did not fail, and an empty dictionary still counts
                // as success when the provider returned no collection.
                if (isSuccessStatusCode)
                {
                    break;
                }

                // Reset to null so that, after the last attempt fails, the caller can tell failure
                // apart from an empty but successful answer.
                summaryRows = null;
                attempt++;
                await Task.Delay(TimeSpan.FromMinutes(1));
            }

            if (attempt > maxAttempts)
            {
                log.Debug("CloudDebug: Max retry attempts reached. Failed to get a successful response for EnrichSummaryRows().");
            }

            return summaryRows;
        }

        public void StartSync()
        {
            // The returned task is not awaited: ResumeSync runs at once, without waiting for the
            // summary rows, and any exception inside DownloadChanges is not observed here.
            Task syncTask = Task.Factory.StartNew(() => DownloadChanges());
            ResumeSync();
        }

        /// <summary>
        /// Does nothing when EnrichSummaryRows returned null. Each cached descriptor that has a row
        /// gets a copy of it and completes its pending version; a descriptor without a row is
        /// dropped unless it has an ExecutionDescriptor.
        /// </summary>
        private async Task DownloadChanges()
        {
            var summaryRows = await EnrichSummaryRows();

            if (summaryRows != null)
            {
                var removable = new List<string>();

                foreach (var descriptor in scriptCollection.Values)
                {
                    if (summaryRows.TryGetValue(descriptor.SBAId, out var row))
                    {
                        // Only these five fields are carried over from the received row into the
                        // new one.
                        var summaryRow = new SBASummaryRow
                        {
                            AtomicEntityEx = row.AtomicEntityEx,
                            AllowedEntitiesEx = row.AllowedEntitiesEx,
                            AllowedEntityTypes = row.AllowedEntityTypes,
                            ExecutionContext = row.ExecutionContext,
                            Timeout = row.Timeout
                        };

                        descriptor.SummaryRow = summaryRow;

                        CompleteSBAVersion(descriptor.RootSBAId, summaryRow);
                    }
                    else
                    {
                        // Descriptors that already carry an ExecutionDescriptor are kept even when
                        // the store returned no summary row for them.
                        if (descriptor.ExecutionDescriptor == null)
                            removable.Add(descriptor.SBAId);
                    }
                }

                // Removal is deferred to this second loop because removing from scriptCollection
                // while enumerating its Values would throw.
                foreach (var key in removable)
                {
                    this.scriptCollection.Remove(key);
                }
            }
        }

        /// <summary>
        /// Looks up the SBA by root id and takes its invalid version; it returns silently when the
        /// root is unknown or when that version or its descriptor is null. An existing summary row
        /// is never overwritten, and the version is re-added to instructions in both cases.
        /// </summary>
        private void CompleteSBAVersion(string sbaRootId, SBASummaryRow row)
        {
            if (SBACollection.TryGetValue(sbaRootId, out var mSBA))
            {
                var sbaVersion = mSBA.GetInvalidVersion();
                if (sbaVersion?.SBADescriptor == null) return;

                if (sbaVersion.SBADescriptor.SummaryRow == null)
                {
                    sbaVersion.SBADescriptor.SummaryRow = row;
                }

                ZalriVioStore.AddToInstructions(sbaVersion, false);
            }
        }

        /// <summary>
        /// The queues are cleared first, each under its own lock, and then the provider and flags
        /// are reset under syncRoot. Setting IsConnected to false raises ConnectionChanged while
        /// syncRoot is still held.
        /// </summary>
        public void Disconnect()
        {
            lock (_downloadRetryRequests) { _downloadRetryRequests.Clear(); }
            lock (_uploadRequests) { _uploadRequests.Clear(); }
            lock (_downloadRequests) { _downloadRequests.Clear(); }

            lock (syncRoot)
            {
                this._storeServiceProvider = null;
                this._connecting = false;
                this.IsConnected = false;
                // Parks the timer rather than disposing it; the null-conditional covers the case
                // where sync was never started.
                _syncTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// On public configuration unloaded, we need to disconnect
        /// </summary>
        private void PublicConfiguration_PublicConfigurationUnloaded(object sender, global::CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            this.Disconnect();
        }

        public void BeginUpdatePopularity()
        {
            // The first check avoids queuing work at all when the repository is not loaded, not
            // connected or has no provider.
            lock (syncRoot)
            {
                if (!this.IsLoaded || !this.IsConnected || this._storeServiceProvider == null)
                {
                    return;
                }
            }

            ThreadPool.QueueUserWorkItem((o) =>
            {
                lock (syncRoot)
                {
                    // The state is checked again on the pool thread, because Disconnect or
                    // OnUnLoad may have run between queuing and execution.
                    if (!this.IsLoaded || !this.IsConnected || this._storeServiceProvider == null)
                    {
                        return;
                    }
                }

                // Any exception from the service calls is swallowed here; an unhandled exception
                // on a thread-pool thread would otherwise end the process.
                try
                {
                    ValidateStoreDescriptor();

                    StoreStatusResponse status = CheckPopularityUpdateStatus();

                    if (status.HasUpdates)
                    {
                        StorePopularityResponse response = GetPopularityUpdates();
                        // ApplyPopularityResponse takes syncRoot again itself; Monitor locks are
                        // re-entrant, so nesting on the same thread does not deadlock.
                        lock (syncRoot)
                        {
                            ApplyPopularityResponse(response);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        private void ResumeSync()
        {
            if (_syncTimer == null)
            {
                _syncTimer = new Timer(new TimerCallback(TimerElapsed));
            }
            // A due time of 0 with an Infinite period fires TimerElapsed once, right away; another
            // Change call is needed for any later run.
            _syncTimer.Change(0, Timeout.Infinite);
        }

        /// <summary>
        /// If sbaId is already present, the entry under version.SBAId is replaced; otherwise a new
        /// entry is added under sbaId. The callers in this class pass version.SBAId as sbaId, so
        /// both paths use the same key.
        /// </summary>
        public void AddToWaitToDownloadCollection(string sbaId, SBAVersion version)
        {
            if (_waitForDownloadList.ContainsKey(sbaId))
            {
                _waitForDownloadList[version.SBAId] = version;
            }
            else
            {
                _waitForDownloadList.Add(sbaId, version);
            }
        }

        /// <summary>
        /// Runs entirely under syncRoot and ignores responses while the repository is not loaded.
        /// An empty merged collection returns before the SQN is touched. Otherwise the SQN is
        /// assigned whatever the wait-list count is; only the "old" log line depends on it.
        /// </summary>
        private void ApplyUpdatesReponse(StoreUpdatesResponse response)
        {
            lock (syncRoot)
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                SBADescriptorCollection collection = MergeStoreCollections(response);
                if (!collection.Any())
                {
                    log.Debug("CloudDebug: Empty SBA Descriptor Collection for Proccessing. Terminating Synchronization.");
                    return;
                }

                AddToRepository(collection);

                if (_waitForDownloadList.Count == 0)
                {
                    log.DebugFormat("CloudDebug: Old Repository SQN = {0}", StoreDescripor.RepositorySQN);
                }

                this.StoreDescripor.RepositorySQN = _currentSqn;
                log.DebugFormat("CloudDebug: New Repository SQN = {0}", StoreDescripor.RepositorySQN);
            }
        }

        /// <summary>
        /// Returns the response items plus every waiting descriptor the response lacks, so pending
        /// downloads are offered again. Example: response {A, B} with waiting {B, C} gives A, B, C,
        /// with B taken from the response. A null response returns only the waiting descriptors and
        /// leaves _currentSqn unchanged.
        /// </summary>
        private SBADescriptorCollection MergeStoreCollections(StoreUpdatesResponse response)
        {
            // merge descriptors with waitlist
            SBADescriptorCollection collection = new SBADescriptorCollection();

            if (response != null)
            {
                _currentSqn = response.SQN;
                collection.AddMany(response.SBACollection);
                // ToDictionary throws ArgumentException if the response holds two descriptors with
                // the same SBAId.
                Dictionary<string, SBADescriptor> collectionDictionary = collection.ToDictionary(desc => desc.SBAId);

                foreach (var item in _waitForDownloadList)
                {
                    if (!collectionDictionary.ContainsKey(item.Key))
                    {
                        collection.Add(item.Value.SBADescriptor);
                    }
                }
            }
            else
            {
                foreach (var item in _waitForDownloadList)
                {
                    collection.Add(item.Value.SBADescriptor);
                }
            }

            log.DebugFormat("CloudDebug: Received SBADecriptorCollection Count = {0}. WaitToDownload Count = {1}",
                response?.SBACollection?.Count() ?? 0, _waitForDownloadList.Count());

            return collection;
        }

        /// <summary>
        /// All descriptors share one batch. Each one is added to the cache, turned into a version,
        /// tracked unless revoked, and listed as waiting if it is not yet downloaded. The batch is
        /// submitted once at the end.
        /// </summary>
        private void AddToRepository(SBADescriptorCollection collection)
        {
            BatchSbaUpdate batch = this.SbaComponent.InitializeBatchUpdate();

            foreach (SBADescriptor descriptor in collection)
            {
                this.AddInternal(descriptor);

                SBAVersion version = UpdateScriptRepository(descriptor, batch);

                if (!version.IsRevoked)
                {
                    this.Tracker.TrackItem(version.SBARootId, version.SBAId);
                }

                if (!version.IsDownloaded)
                {
                    AddToWaitToDownloadCollection(version.SBAId, version);
                }
            }

            // SubmitChanges runs on the thread pool and the caller blocks on it;
            // GetAwaiter().GetResult() rethrows the original exception instead of an
            // AggregateException. The callers here hold syncRoot during this wait.
            Task.Run(() => { return this.SbaComponent.SubmitChanges(batch, true); }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds the version through the store and records it in SBACollection. It is queued for
        /// instructions only when its descriptor has a summary row or an execution descriptor. The
        /// batch is null when called from OnLoad.
        /// </summary>
        private SBAVersion UpdateScriptRepository(SBADescriptor descriptor,
            BatchSbaUpdate batch)
        {
            SBAVersion version = ZalriVioStore.UpdateSbaVersion(descriptor, this, batch);

            SBACollection.AddVersion(version);

            if (version.SBADescriptor?.SummaryRow != null || version.SBADescriptor?.ExecutionDescriptor != null)
            {
                ZalriVioStore.AddToInstructions(version, false);
            }

            return version;
        }

        /// <summary>
        /// Copies the download count onto every known descriptor that has a ShareDescriptor; ids
        /// not in the cache are skipped. PopularitySQN is set even when nothing matched. A null
        /// ItemsPopularity returns before the SQN is touched or the event is raised.
        /// </summary>
        private void ApplyPopularityResponse(StorePopularityResponse response)
        {
            if (response.ItemsPopularity == null)
            {
                return;
            }

            List<SBADescriptor> updates = new List<SBADescriptor>();

            lock (syncRoot)
            {
                if (!this.IsLoaded || !this.IsConnected || this._storeServiceProvider == null)
                {
                    return;
                }

                foreach (ItemPopularityDescriptor item in response.ItemsPopularity)
                {
                    SBADescriptor descriptor = this[item.ItemId];
                    if (descriptor != null)
                    {
                        if (descriptor.ShareDescriptor != null)
                        {
                            descriptor.ShareDescriptor.DownloadCount = item.DownloadCount;
                            updates.Add(descriptor);
                        }
                    }
                }

                this.StoreDescripor.PopularitySQN = response.SQN;
            }

            // Raised after the inner lock block ends, but when called from BeginUpdatePopularity
            // the outer syncRoot lock is still held.
            OnPopularityUpdated();
        }

        /// <summary>
        /// This and the next three calls share one pattern: CreateBaseRequest hands back the
        /// provider it captured under the lock, so the call uses that instance even if Disconnect
        /// clears the field afterwards. A failed response becomes a RepositoryUnavailableException.
        /// </summary>
        private StoreStatusResponse CheckRepositoryUpdateStatus()
        {
            IStoreServiceProvider serviceProvider = null;
            StoreBaseRequest request = CreateBaseRequest(ref serviceProvider);

            StoreStatusResponse response = serviceProvider.CheckRepositoryUpdateStatus(request);
            ThrowIfFailedReponsePossibly(response);
            return response;
        }

        private StoreUpdatesResponse GetRepositoryUpdates()
        {
            IStoreServiceProvider serviceProvider = null;
            StoreBaseRequest request = CreateBaseRequest(ref serviceProvider);

            StoreUpdatesResponse response = serviceProvider.GetRepositoryUpdates(request);
            ThrowIfFailedReponsePossibly(response);
            return response;
        }

        private StoreStatusResponse CheckPopularityUpdateStatus()
        {
            IStoreServiceProvider serviceProvider = null;
            StoreBaseRequest request = CreateBaseRequest(ref serviceProvider);

            StoreStatusResponse response = serviceProvider.CheckPoularityUpdateStatus(request);
            ThrowIfFailedReponsePossibly(response);
            return response;
        }

        private StorePopularityResponse GetPopularityUpdates()
        {
            IStoreServiceProvider serviceProvider = null;
            StoreBaseRequest request = CreateBaseRequest(ref serviceProvider);

            StorePopularityResponse response = serviceProvider.GetPopularityUpdates(request);
            ThrowIfFailedReponsePossibly(response);

            return response;
        }

        /// <summary>
        /// Throws RepositoryUnavailableException when there is no provider or when the response
        /// reports failure; otherwise returns the EULA content for the requested id.
        /// </summary>
        public string GetEULA(string sEULAVersion)
        {
            IStoreServiceProvider serviceProvider = null;
            GetEULARequest request = new GetEULARequest(CreateBaseRequest(ref serviceProvider)) { EULAId = sEULAVersion };

            GetEULAResponse eulaResponse = serviceProvider.GetEULA(request);
            ThrowIfFailedReponsePossibly(eulaResponse);

            return eulaResponse.EULAContent;
        }

        /// <summary>
        /// The provider is read and null-checked under syncRoot and passed back through the ref
        /// parameter. The request itself is built after the lock is released, from StoreDescripor,
        /// OrganizationId and _userId.
        /// </summary>
        private StoreBaseRequest CreateBaseRequest(ref IStoreServiceProvider serviceProvider)
        {
            lock (syncRoot)
            {
                serviceProvider = this._storeServiceProvider;
                if (serviceProvider == null)
                {
                    throw new RepositoryUnavailableException("Disconnected from central store.", RepositoryErrorCode.NotConnectedToCentralStore);
                }
            }

            return new StoreBaseRequest()
            {
                StoreDescriptor = this.StoreDescripor,
                OrganizationId = this.OrganizationId,
                UserId = this._userId
            };
        }

        /// <summary>
        /// After the base load, rebuilds a version for every cached descriptor (without a batch),
        /// then tracks the latest non-revoked version of each SBA for the community tracker.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

            foreach (var descriptor in GetDescriptors())
            {
                var sbaVersion = UpdateScriptRepository(descriptor, null);
            }

            foreach (SBA sba in SBACollection.Values)
            {
                SBAVersion version = sba.LatestVersion;
                if (version != null && !version.IsRevoked)
                {
                    this.Tracker.TrackItem(sba.SBARootId, version.SBAId);
                }
            }

            _connecting = false;
        }

        /// <summary>
        /// Get the required information for the given SBADescriptors
        /// </summary>
        private (Dictionary<string, SBASummaryRow>, bool) GetSbaSummaryRow(List<SBADescriptor> descriptors)
        {
            var summaryRows = new Dictionary<string, SBASummaryRow>();
            var isSuccessStatusCode = true;

            try
            {
                var request = new DownloadSBARequest
                {
                    StoreDescriptor = StoreDescripor,
                    OrganizationId = OrganizationId,
                    UserName = ZalriVioStore.Engine.CurrentUserInfo.UserName,
                    IdCollection = new SBAIdCollection()
                };
                foreach (var descriptor in descriptors)
                {
                    request.IdCollection.Add(descriptor.SBAId);
                }

                if (_storeServiceProvider != null)
                {
                    var response = _storeServiceProvider.GetSbaSummaryRow(request);
                    if (response != null)
                    {
                        if (response.SBACollection != null)
                        {
                            foreach (var d in response.SBACollection)
                            {
                                summaryRows.Add(d.SBAId, d.SummaryRow);
                            }
                        }
                    }
                }
                else 
                { 
                    isSuccessStatusCode = false;
                }
            }
            catch(Exception ex)
            {
                isSuccessStatusCode = false;
                log.Error("Error at EnrichSummaryRows", ex);
            }

            return (summaryRows, isSuccessStatusCode);
        }

        protected override void OnUnLoad()
        {
            // The tracker is reset before Disconnect, so tracked items are cleared even though the
            // provider is dropped afterwards.
            base.OnUnLoad();
            this.Tracker.Reset();
            Disconnect();
        }

        protected override void ValidateStoreDescriptor()
        {
            base.ValidateStoreDescriptor();
        }

        #region exception
        /// <summary>
        /// Returns quietly on success; any other response becomes a RepositoryUnavailableException
        /// built from that response.
        /// </summary>
        private void ThrowIfFailedReponsePossibly(CalnoRix.Configuration.Communicaton.IResponseObject response)
        {
            if (response.IsSuccess)
            {
                return;
            }

            throw new RepositoryUnavailableException(response);
        }
        #endregion
        #region ItemsPopularityUpdated event

        private EventHandler itemsPopularityUpdated;
        public event EventHandler ItemsPopularityUpdated
        {
            // Lock-free subscribe and unsubscribe: the combined delegate is swapped in only if the
            // field still holds the value that was read, and otherwise the loop retries with the
            // newer value, so concurrent add calls do not lose a handler.
            add { EventHandler h = itemsPopularityUpdated; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Combine(o, value); h = Interlocked.CompareExchange(ref itemsPopularityUpdated, n, o); } while (h != o); }
            remove { EventHandler h = itemsPopularityUpdated; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Remove(o, value); h = Interlocked.CompareExchange(ref itemsPopularityUpdated, n, o); } while (h != o); }
        }
        /// <summary>
        /// Unlike the other raisers, this one has no try/catch, so a handler exception reaches the
        /// caller; under BeginUpdatePopularity it is swallowed by that method's catch.
        /// </summary>
        private void OnPopularityUpdated()
        {
            if (itemsPopularityUpdated != null)
            {
                itemsPopularityUpdated(this, EventArgs.Empty);
            }
        }
        #endregion

        #region ConnectionChanged event

        public bool IsConnected
        {
            get { return this.isConnected; }
            // ConnectionChanged is raised only on a real change, so assigning the same value twice
            // notifies once.
            protected set
            {
                if (this.isConnected != value)
                {
                    this.isConnected = value;
                    OnConnectionChanged();
                }
            }
        }

        protected bool isConnected;

        private EventHandler connectionChanged;
        public event EventHandler ConnectionChanged
        {
            add { EventHandler h = connectionChanged; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Combine(o, value); h = Interlocked.CompareExchange(ref connectionChanged, n, o); } while (h != o); }
            remove { EventHandler h = connectionChanged; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Remove(o, value); h = Interlocked.CompareExchange(ref connectionChanged, n, o); } while (h != o); }
        }
        /// <summary>
        /// Handler exceptions are logged rather than rethrown, so a failing subscriber cannot break
        /// Disconnect or other setters of IsConnected.
        /// </summary>
        private void OnConnectionChanged()
        {
            try
            {
                if (connectionChanged != null)
                {
                    connectionChanged(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error on connection changed", ex);
            }
        }
        #endregion

        #region ---- Download/Upload logic ----

        /// <summary>
        /// Foreground downloads require the permission check, and background ones skip it. When
        /// disconnected, the request fails at once; only background requests are also parked for
        /// retry. When connected, the request is queued and a drain is scheduled three seconds
        /// later.
        /// </summary>
        public SBACloudRequest StartDownloadSBA(SBADescriptor sBADescriptor, bool isBackgroundOperation)
        {
            if (!isBackgroundOperation)
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(
                    Engine.FolderTree.RootFolder,
                    "016898D4-F21E-4AD4-BC7C-8EC196688903",
                    null, null);
            }

            var request = new SBACloudRequest(SBACloudRequestType.Download, sBADescriptor) { IsBackgroundOperation = isBackgroundOperation };

            if (!IsConnected)
            {
                // Can go wrong only on operation that will be retried
                request.SetResult(false, "No connection to ZalriVio Store.");
                if (isBackgroundOperation)
                {
                    lock (_downloadRetryRequests)
                    {
                        _downloadRetryRequests.Add(request);
                    }
                }
            }
            else
            {
                lock (_downloadRequests)
                {
                    _downloadRequests.Add(request);
                    // Each call schedules its own drain, but the first one to fire takes every
                    // queued request. Example: three calls within three seconds end up in one
                    // DownloadItems batch, the two later drains find the list empty, and the first
                    // drain's isBackgroundOperation flag controls SubmitChanges for the whole
                    // batch.
                    var task = new DelayedTask(DateTime.Now.AddSeconds(3), new WaitCallback((nothing) => { InternalDownloadSBA(nothing, isBackgroundOperation); }), 0);
                    ZalriVioStore.Engine.DelayedExecuter.Add(task);
                }
            }

            return request;
        }

        /// <summary>
        /// Copies and clears the retry list, then offers each request to RetryFailedDownload
        /// handlers. Requests whose Cancel is left unset are re-issued as background downloads, so
        /// a repeat failure puts them back on the retry list.
        /// </summary>
        private void RetrySBADownloads()
        {
            var requests = new List<SBACloudRequest>();
            lock (_downloadRetryRequests)
            {
                requests.AddRange(_downloadRetryRequests);
                _downloadRetryRequests.Clear();
            }

            foreach (var item in requests)
            {
                var request = item;
                var args = new RetryDownloadEventArgs(request.SBADescriptor);
                OnRetryFailedDownload(args);
                if (!args.Cancel)
                {
                    StartDownloadSBA(request.SBADescriptor, true);
                }
            }
        }

        /// <summary>
        /// Permission is always checked. When disconnected, the request is marked failed but still
        /// queued, and the drain scheduled for now then sets an error on it as well.
        /// </summary>
        public SBACloudRequest BeginUpload(SBADescriptor descriptor)
        {
            SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(
                Engine.FolderTree.RootFolder,
                "016898D4-F21E-4AD4-BC7C-8EC196688903",
                null, null);

            var request = new SBACloudRequest(SBACloudRequestType.Upload, descriptor);

            if (!IsConnected)
            {
                request.SetResult(false, "No connection to ZalriVio Store.");
            }

            lock (_uploadRequests)
            {
                _uploadRequests.Add(request);
                var task = new DelayedTask(DateTime.Now, new WaitCallback(InternalUpload), 0);
                ZalriVioStore.Engine.DelayedExecuter.Add(task);
            }

            return request;
        }

        /// <summary>
        /// Takes every queued download at once, so several StartDownloadSBA calls are served by one
        /// store request.
        /// </summary>
        private void InternalDownloadSBA(object state, bool isBackgroundOperation)
        {
            var requests = new List<SBACloudRequest>();
            lock (_downloadRequests)
            {
                requests.AddRange(_downloadRequests);
                _downloadRequests.Clear();
            }

            if (requests.Any())
            {
                DownloadItems(requests, isBackgroundOperation);
            }
        }

        /// <summary>
        /// localReqs holds the requests that still have no outcome. A successful response first
        /// goes straight to the finalize handler, pruning the wait list and possibly advancing the
        /// SQN. Each returned descriptor that was requested is hash-checked and versioned into one
        /// batch. Requested ids missing from the response fail, and the batch is submitted even if
        /// every item failed.
        /// </summary>
        public void DownloadItems(List<SBACloudRequest> requests, bool isBackgroundOperation)
        {
            BatchSbaUpdate batch = null;
            var localReqs = new Dictionary<string, SBACloudRequest>();

            try
            {
                if (!IsConnected || this._storeServiceProvider == null)
                {
                    throw new OperationCanceledException("There is no connection to ZalriVio Store.");
                }
                DownloadSBARequest request = new DownloadSBARequest
                {
                    StoreDescriptor = StoreDescripor,
                    OrganizationId = OrganizationId,
                    UserName = ZalriVioStore.Engine.CurrentUserInfo.UserName,
                    IdCollection = new SBAIdCollection()
                };

                foreach (var req in requests)
                {
                    request.IdCollection.Add(req.SBADescriptor.SBAId);
                    localReqs[req.SBADescriptor.SBAId] = req;
                }

                var shareResponse = _storeServiceProvider.DownloadSBA(request);
                ThrowIfFailedReponsePossibly(shareResponse);

                if (shareResponse.IsSuccess)
                {
                    var args = new SBARepositoryEventsArgs();
                    args.Items = new List<SBADescriptor>();

                    if (shareResponse.SBACollection != null)
                    {
                        foreach (SBADescriptor descriptor in shareResponse.SBACollection)
                        {
                            args.Items.Add(descriptor);
                        }
                    }

                    args.ChangeType = ListChangedType.ItemAdded;

                    // Called directly rather than through the event, so the wait list is pruned
                    // even when SubscribeToFinalizeEvent found no store.
                    SharedRepo_FinalizeCompletedSuccessfully(null, args);
                }

                batch = this.SbaComponent.InitializeBatchUpdate();
                if (shareResponse.SBACollection != null)
                {
                    foreach (SBADescriptor descriptor in shareResponse.SBACollection)
                    {
                        // Descriptors the store returned without being requested are ignored.
                        if (localReqs.TryGetValue(descriptor.SBAId, out var request2))
                        {
                            try
                            {
                                descriptor.ValidateHash();

                                var version = ZalriVioStore.UpdateSbaVersion(descriptor, this, batch);

                                // Only foreground downloads also replace the version held by the
                                // shared repository.
                                if (!request2.IsBackgroundOperation)
                                {
                                    ZalriVioStore.SharedRepository.RemoveAndUpdateSBAVersion(version, batch);
                                }

                                localReqs.Remove(descriptor.SBAId);
                                request2.SetSuccess();
                            }
                            catch (SBAHashCheckException ex)
                            {
                                log.Error("SBA Failed hash test.", ex);

                                localReqs.Remove(descriptor.SBAId);
                                request2.SetError(ex);
                            }
                            catch (Exception ex)
                            {
                                localReqs.Remove(descriptor.SBAId);
                                request2.SetError(ex);
                            }
                        }
                    }
                }

                foreach (var item in localReqs.Values)
                {
                    item.SetResult(false, "Failed to download requested action");
                }

                Task.Run(() => { return this.SbaComponent.SubmitChanges(batch, isBackgroundOperation); }).GetAwaiter().GetResult();
            }
            catch (OperationCanceledException ex)
            {
                foreach (var request in requests)
                {
                    request.SetError(ex);
                }
                localReqs.Clear();
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while downloading SBAs", ex);
                foreach (var item in localReqs.Values)
                {
                    item.SetResult(false, "Error while downloading requested action");
                }
            }
            finally
            {
                // Runs on every path: background requests that did not succeed go to the retry
                // list, and DownloadComplete is always raised afterwards.
                foreach (var item in requests)
                {
                    if (item.IsBackgroundOperation)
                    {
                        if (!item.Success)
                        {
                            lock (_downloadRetryRequests)
                            {
                                _downloadRetryRequests.Add(item);
                            }
                        }
                    }
                }

                OnDownloadComplete();
            }
        }

        /// <summary>
        /// Drains all queued uploads at once. Each one is sent on its own, so one failure does not
        /// stop the rest. A missing connection, or a failure in ValidateStoreDescriptor, sets an
        /// error on every drained request.
        /// </summary>
        private void InternalUpload(object state)
        {
            var requests = new List<SBACloudRequest>();
            lock (_uploadRequests)
            {
                requests.AddRange(_uploadRequests);
                _uploadRequests.Clear();
            }

            try
            {
                if (!IsConnected || this._storeServiceProvider == null)
                {
                    throw new OperationCanceledException("There is no connection to ZalriVio Store.");
                }

                ValidateStoreDescriptor();

                foreach (var request in requests)
                {
                    try
                    {
                        ShareSBARequest shareRequest = new ShareSBARequest();
                        shareRequest.OrganizationId = this.OrganizationId;
                        shareRequest.StoreDescriptor = this.StoreDescripor;
                        // The user id is taken from the engine's current user, not from the UserId
                        // set in Connect.
                        shareRequest.UserId = ZalriVioStore.Engine.CurrentUserInfo.UserId.ToString();
                        shareRequest.SBA = request.SBADescriptor;

                        StoreBaseResponse shareResponse = _storeServiceProvider.ShareSBA(shareRequest);
                        ThrowIfFailedReponsePossibly(shareResponse);

                        request.SetSuccess();
                    }
                    catch (Exception ex)
                    {
                        request.SetError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while uploading SBAs", ex);
                foreach (var request in requests)
                {
                    request.SetError(ex);
                }
            }
        }

        private EventHandler<RetryDownloadEventArgs> retryFailedDownload;
        public event EventHandler<RetryDownloadEventArgs> RetryFailedDownload
        {
            add { EventHandler<RetryDownloadEventArgs> h = retryFailedDownload; EventHandler<RetryDownloadEventArgs> o; do { o = h; EventHandler<RetryDownloadEventArgs> n = (EventHandler<RetryDownloadEventArgs>)Delegate.Combine(o, value); h = Interlocked.CompareExchange(ref retryFailedDownload, n, o); } while (h != o); }
            remove { EventHandler<RetryDownloadEventArgs> h = retryFailedDownload; EventHandler<RetryDownloadEventArgs> o; do { o = h; EventHandler<RetryDownloadEventArgs> n = (EventHandler<RetryDownloadEventArgs>)Delegate.Remove(o, value); h = Interlocked.CompareExchange(ref retryFailedDownload, n, o); } while (h != o); }
        }

        /// <summary>
        /// Handler exceptions are logged, so RetrySBADownloads goes on to the next request; a
        /// throwing handler still stops any handlers after it in the invocation list.
        /// </summary>
        private void OnRetryFailedDownload(RetryDownloadEventArgs e)
        {
            try
            {
                if (retryFailedDownload != null)
                {
                    retryFailedDownload(this, e);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while notifying on download retry.", ex);
            }
        }

        private EventHandler downloadComplete;
        public event EventHandler DownloadComplete
        {
            add { EventHandler h = downloadComplete; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Combine(o, value); h = Interlocked.CompareExchange(ref downloadComplete, n, o); } while (h != o); }
            remove { EventHandler h = downloadComplete; EventHandler o; do { o = h; EventHandler n = (EventHandler)Delegate.Remove(o, value); h = Interlocked.CompareExchange(ref downloadComplete, n, o); } while (h != o); }
        }

        /// <summary>
        /// Raised from the finally block of DownloadItems, so subscribers hear of every download
        /// batch, whether it succeeded or not.
        /// </summary>
        private void OnDownloadComplete()
        {
            try
            {
                if (downloadComplete != null)
                {
                    downloadComplete(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while notifying on download completion.", ex);
            }
        }
        #endregion
    }
}
