/*
 * Coordinates worker events. Its On-prefixed handlers match event handler signatures, so they can
 * be attached directly to the events of the objects that publish them. It raises its own
 * refreshed-items, parent-not-found and error events.
 */
using System;
using System.Threading;
using AzureCloud.API.Models;
using AzureCloud.API.Services;

namespace AzureCloud.API.Interfaces
{
    public interface IWorkersManager
    {
        event EventHandler<ItemsRefreshedEventArgs> ItemsRefreshed;
        event EventHandler<ParentItemNotFoundEventArgs> ParentItemNotFound;
        event EventHandler<System.IO.ErrorEventArgs> ErrorOccurred;

        void SetChunkSize(int chunkSize);

        /// <summary>
        /// A ManualResetEventSlim stays signaled from Set until Reset, so every waiter that arrives
        /// after the snapshot is ready proceeds at once.
        /// </summary>
        ManualResetEventSlim SnapshotReadyEvent { get; }

        void OnNewItemsCreatedReceived(object sender, NewItemsCreatedEventArgs e);

        void OnItemsRefreshedReceived(object sender, ItemsRefreshedEventArgs e);

        void OnErrorOccurredReceived(object sender, System.IO.ErrorEventArgs e);

        void OnChunkProcessed(object sender, EventArgs e);

        void OnParentItemNotFound(object sender, ParentItemNotFoundEventArgs e);

        void StartPolling(CancellationToken cancellationToken);

        QueryStatisticsEventArgs RefreshStatistics();
    }
}
