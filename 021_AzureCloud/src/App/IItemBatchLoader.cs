/*
 * Loads a batch of source items asynchronously, pairing each response with items that failed to
 * retry, and reports each error with its item through a callback.
 */
using AzureCloud.API.Models;
using System;
using System.Collections.Generic;

namespace App
{
    internal interface IItemBatchLoader
    {
        System.Threading.Tasks.Task<IReadOnlyCollection<(AzureResponse azureResponse, List<IAzureSourceItem> failedToRetryItems)>> LoadItemsBatch(IReadOnlyCollection<IAzureSourceItem> restItems, Action<Exception, AzureCloud.API.Models.IAzureSourceItem> errorAction, System.Threading.CancellationToken cancellationToken);
    }
}
