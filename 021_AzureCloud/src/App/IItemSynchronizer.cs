/*
 * Synchronizes source items that are added in bulk or removed by id, with a settable chunk size,
 * an item count and a byte total. Progress and problems go out as events for refreshed items, new
 * items, a missing parent, completion and errors, and CanProcess tells which AzureDataType it
 * accepts.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Services;
using System;
using System.IO;

namespace App
{
    internal interface IItemSynchronizer
    {
        event EventHandler<ItemsRefreshedEventArgs> ItemsRefreshed;
        event EventHandler<NewItemsCreatedEventArgs> NewItemsCreated;
        event EventHandler<ParentItemNotFoundEventArgs> ParentItemNotFound;
        event EventHandler<EventArgs> Completed;
        event ErrorEventHandler ErrorOccurred;
        int ItemCount { get; }
        int ChunkSize { get; set; }
        long TotalBytes { get; }
        bool CanProcess(AzureCloud.API.Models.AzureDataType dataType);
        bool IsComplete();
        void Execute(System.Threading.CancellationToken cancellationToken);
        void AddItems(System.Collections.Generic.IEnumerable<AzureCloud.API.Models.IAzureSourceItem> items);
        void RemoveItem(string itemId);
    }
}
