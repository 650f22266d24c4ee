using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Exceptions;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Services;
using AzureCloud.API.Settings;
using log4net;

namespace App
{
    /// <summary>
    /// The source items of the given data types and the loop that queries them: each pass takes
    /// the items whose polling interval has run out, in chunks of RequestChunkSize, and goes on
    /// with the items the answers name until none is due; the subscribed managers get the new
    /// items, the answers of the pass, the failures and each processed chunk. The first whole pass
    /// is the snapshot.
    /// </summary>
    internal sealed class WorkerPool : IWorkerPool
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkerPool));
        private static readonly TimeSpan PassInterval = TimeSpan.FromSeconds(1);

        private readonly IAccessTokenBalancer _accessTokenBalancer;
        private readonly ISettingsAccessor _settingsAccessor;
        private readonly IErrorCounter _errorCounter;
        private readonly IItemBatchLoader _itemBatchLoader;
        private readonly ITimestamps _timestamps;
        private readonly HashSet<AzureDataType> _dataTypes;
        private readonly ConcurrentDictionary<string, IAzureSourceItem> _items = new ConcurrentDictionary<string, IAzureSourceItem>();
        private readonly List<IWorkersManager> _managers = new List<IWorkersManager>();
        private volatile bool _snapshotReady;

        public WorkerPool(IAccessTokenBalancer accessTokenBalancer, ISettingsAccessor settingsAccessor, IErrorCounter errorCounter, IItemBatchLoader itemBatchLoader, ITimestamps timestamps, IReadOnlyCollection<AzureDataType> dataTypes)
        {
            _accessTokenBalancer = accessTokenBalancer ?? throw new ArgumentNullException(nameof(accessTokenBalancer));
            _settingsAccessor = settingsAccessor ?? throw new ArgumentNullException(nameof(settingsAccessor));
            _errorCounter = errorCounter ?? throw new ArgumentNullException(nameof(errorCounter));
            _itemBatchLoader = itemBatchLoader ?? throw new ArgumentNullException(nameof(itemBatchLoader));
            _timestamps = timestamps ?? throw new ArgumentNullException(nameof(timestamps));
            _dataTypes = new HashSet<AzureDataType>(dataTypes);
        }

        public int TotalWorkingItems => _items.Count;

        public long CollectionProcessingTime { get; private set; }

        /// <summary>
        /// Zero until set: all the due items then go in one chunk.
        /// </summary>
        public int RequestChunkSize { get; private set; }

        public Action<IWorkersManager> Subscribe(IWorkersManager manager)
        {
            lock (_managers)
            {
                _managers.Add(manager);
            }

            return UnSubscribe;
        }

        public void UnSubscribe(IWorkersManager manager)
        {
            lock (_managers)
            {
                _managers.Remove(manager);
            }
        }

        public bool IsSnapshotReady() => _snapshotReady;

        public void SetChunkSize(int chunkSize) => RequestChunkSize = chunkSize;

        public void AddNewWorkingItems(IReadOnlyCollection<IAzureSourceItem> newItems)
        {
            foreach (var item in newItems.Where(i => _dataTypes.Contains(i.DataType)))
            {
                _items.TryAdd(item.GetKey(), item);
            }
        }

        public void StartWorkers(CancellationToken cancellationToken)
        {
            Task.Run(() => RunAsync(cancellationToken), cancellationToken);
        }

        private async Task RunAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    await RunPassAsync(cancellationToken).ConfigureAwait(false);
                    await Task.Delay(PassInterval, cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    Log.Error("event=PassFailed", ex);
                    Notify(m => m.OnErrorOccurredReceived(this, new ErrorEventArgs(ex)));
                }
            }
        }

        private async Task RunPassAsync(CancellationToken cancellationToken)
        {
            (_timestamps as PermissionChecker)?.StartPass();
            var stopwatch = Stopwatch.StartNew();
            var responses = new List<AzureResponse>();

            List<IAzureSourceItem> due;
            while ((due = GetDueItems()).Count > 0 && !cancellationToken.IsCancellationRequested)
            {
                var chunkSize = RequestChunkSize > 0 ? RequestChunkSize : due.Count;
                for (var from = 0; from < due.Count; from += chunkSize)
                {
                    var results = await _itemBatchLoader.LoadItemsBatch(due.Skip(from).Take(chunkSize).ToList(), OnFailedItem, cancellationToken).ConfigureAwait(false);
                    foreach (var (response, items) in results)
                    {
                        if (response != null)
                        {
                            responses.Add(response);
                        }

                        var created = items.Where(i => !_items.ContainsKey(i.GetKey())).ToList();
                        if (created.Count > 0)
                        {
                            Notify(m => m.OnNewItemsCreatedReceived(this, new NewItemsCreatedEventArgs { Items = created }));
                        }
                    }

                    Notify(m => m.OnChunkProcessed(this, EventArgs.Empty));
                }
            }

            stopwatch.Stop();
            CollectionProcessingTime = stopwatch.ElapsedMilliseconds;
            _snapshotReady = true;

            if (responses.Count > 0)
            {
                Notify(m => m.OnItemsRefreshedReceived(this, new ItemsRefreshedEventArgs
                {
                    Items = responses,
                    RemovedItems = new List<AzureBaseDataItem>(),
                    TotalProcessTime = stopwatch.Elapsed,
                    RemainingSubscriptionRequestsInfo = _accessTokenBalancer.GetSubscriptionsRequestLimits(_settingsAccessor.SubscriptionReadsLimit),
                    SubscriptionRequestRetries = _errorCounter.GetCount(),
                }));
            }

            Notify(m => m.OnChunkProcessed(this, EventArgs.Empty));
        }

        /// <summary>
        /// An item is due once in a pass (its execution stamp is the pass's end then) and only
        /// when its polling interval has run out since it last ran.
        /// </summary>
        private List<IAzureSourceItem> GetDueItems()
        {
            var passTime = _timestamps.EndTime.DateTime;
            return _items.Values
                .Where(i => !i.IsIgnored && i.LastExecutionTimeStamp != passTime &&
                            passTime - i.LastExecutionTimeStamp >= _settingsAccessor.GetPollingInterval(i.GetType()))
                .ToList();
        }

        /// <summary>
        /// A failure is passed on; an item the service no longer has leaves the pool, and the
        /// managers are told so that what was collected under it goes too.
        /// </summary>
        private void OnFailedItem(Exception exception, IAzureSourceItem item)
        {
            Log.Warn($"event=ItemFailed item={item.GetKey()} error={exception.Message}");
            if (exception is AzureApiException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
            {
                _items.TryRemove(item.GetKey(), out _);
                Notify(m => m.OnParentItemNotFound(this, new ParentItemNotFoundEventArgs(item.ParentId, _accessTokenBalancer.GetSubscriptionsRequestLimits(_settingsAccessor.SubscriptionReadsLimit), _errorCounter.GetCount())));
                return;
            }

            Notify(m => m.OnErrorOccurredReceived(this, new ErrorEventArgs(exception)));
        }

        private void Notify(Action<IWorkersManager> action)
        {
            List<IWorkersManager> managers;
            lock (_managers)
            {
                managers = _managers.ToList();
            }

            foreach (var manager in managers)
            {
                action(manager);
            }
        }
    }
}
