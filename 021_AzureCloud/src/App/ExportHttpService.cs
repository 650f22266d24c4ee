using System;
using System.IO;
using System.Linq;
using System.Threading;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Services;
using AzureCloud.API.Settings;

namespace App
{
    /// <summary>
    /// Runs the connection's collection: one worker pool over every data type, seeded with the
    /// subscription list (of the connection's subscription, when it names one). It gives the pool
    /// the items the answers name, relays the pool's answers, failures and missing parents, and
    /// sets SnapshotReadyEvent once the first whole pass is done.
    /// </summary>
    internal sealed class ExportHttpService : IWorkersManager
    {
        private readonly IAccessTokenBalancer _accessTokenBalancer;
        private readonly ISettingsAccessor _settingsAccessor;
        private readonly IWorkerPoolFactory _workerPoolFactory;
        private readonly IErrorCounter _errorCounter;
        private readonly IItemBatchLoader _itemBatchLoader;
        private readonly ITimestamps _timestamps;
        private readonly string _subscriptionId;
        private IWorkerPool _workerPool;
        private int _chunkSize;
        private TimeSpan _lastProcessTime;

        public ExportHttpService(IAccessTokenBalancer accessTokenBalancer, ISettingsAccessor settingsAccessor, IWorkerPoolFactory workerPoolFactory, IErrorCounter errorCounter,
            IItemBatchLoader itemBatchLoader, ITimestamps timestamps, string subscriptionId)
        {
            _accessTokenBalancer = accessTokenBalancer ?? throw new ArgumentNullException(nameof(accessTokenBalancer));
            _settingsAccessor = settingsAccessor ?? throw new ArgumentNullException(nameof(settingsAccessor));
            _workerPoolFactory = workerPoolFactory ?? throw new ArgumentNullException(nameof(workerPoolFactory));
            _errorCounter = errorCounter ?? throw new ArgumentNullException(nameof(errorCounter));
            _itemBatchLoader = itemBatchLoader ?? throw new ArgumentNullException(nameof(itemBatchLoader));
            _timestamps = timestamps ?? throw new ArgumentNullException(nameof(timestamps));
            _subscriptionId = subscriptionId;
        }

        public event EventHandler<ItemsRefreshedEventArgs> ItemsRefreshed;
        public event EventHandler<ParentItemNotFoundEventArgs> ParentItemNotFound;
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        public ManualResetEventSlim SnapshotReadyEvent { get; } = new ManualResetEventSlim(false);

        public void SetChunkSize(int chunkSize)
        {
            _chunkSize = chunkSize;
            _workerPool?.SetChunkSize(chunkSize);
        }

        public void StartPolling(CancellationToken cancellationToken)
        {
            SnapshotReadyEvent.Reset();
            _workerPool = _workerPoolFactory.CreateWorkerPool(_accessTokenBalancer, _settingsAccessor, _errorCounter, _itemBatchLoader, _timestamps,
                Enum.GetValues(typeof(AzureDataType)).Cast<AzureDataType>().ToList());
            _workerPool.SetChunkSize(_chunkSize);
            _workerPool.Subscribe(this);
            _workerPool.AddNewWorkingItems(new[] { new SubscriptionsSourceItem(_subscriptionId) });
            _workerPool.StartWorkers(cancellationToken);
        }

        public void OnNewItemsCreatedReceived(object sender, NewItemsCreatedEventArgs e) => _workerPool.AddNewWorkingItems(e.Items);

        public void OnItemsRefreshedReceived(object sender, ItemsRefreshedEventArgs e)
        {
            _lastProcessTime = e.TotalProcessTime;
            ItemsRefreshed?.Invoke(this, e);
        }

        public void OnErrorOccurredReceived(object sender, ErrorEventArgs e) => ErrorOccurred?.Invoke(this, e);

        public void OnChunkProcessed(object sender, EventArgs e)
        {
            if (_workerPool.IsSnapshotReady())
            {
                SnapshotReadyEvent.Set();
            }
        }

        public void OnParentItemNotFound(object sender, ParentItemNotFoundEventArgs e) => ParentItemNotFound?.Invoke(this, e);

        public QueryStatisticsEventArgs RefreshStatistics() =>
            new QueryStatisticsEventArgs(_workerPool?.TotalWorkingItems ?? 0, _lastProcessTime, _workerPool?.CollectionProcessingTime ?? 0, _chunkSize);
    }
}
