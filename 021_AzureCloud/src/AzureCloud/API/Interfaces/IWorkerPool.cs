using System.Collections.Generic;
using System.Threading;
using AzureCloud.API.Models;

namespace AzureCloud.API.Interfaces
{
    /// <summary>
    /// Holds the source items and the workers that query them in chunks of RequestChunkSize.
    /// </summary>
    public interface IWorkerPool
    {
        int TotalWorkingItems { get; }

        /// <summary>
        /// Total time in milliseconds, spent on processing all received Azure items. 
        /// It's used to calculate percentage of each item processing time
        /// </summary>
        long CollectionProcessingTime { get; }

        int RequestChunkSize { get; }

        /// <summary>
        /// The returned delegate is meant to undo the subscription of this manager.
        /// </summary>
        System.Action<IWorkersManager> Subscribe(IWorkersManager manager);

        void UnSubscribe(IWorkersManager manager);

        bool IsSnapshotReady();

        void SetChunkSize(int chunkSize);

        void StartWorkers(CancellationToken cancellationToken);

        /// <summary>
        /// Adds newly found items, such as children found under a parent, to the working set.
        /// </summary>
        void AddNewWorkingItems(IReadOnlyCollection<IAzureSourceItem> newItems);
    }
}
