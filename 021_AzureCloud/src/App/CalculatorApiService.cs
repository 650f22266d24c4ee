using System.Collections.Generic;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Settings;

namespace App
{
    /// <summary>
    /// Makes the worker pool of the given data types.
    /// </summary>
    internal sealed class CalculatorApiService : IWorkerPoolFactory
    {
        public IWorkerPool CreateWorkerPool(IAccessTokenBalancer accessTokenBalancer, ISettingsAccessor settingsAccessor, IErrorCounter errorCounter, IItemBatchLoader itemBatchLoader, ITimestamps timestamps, IReadOnlyCollection<AzureDataType> dataTypes) =>
            new WorkerPool(accessTokenBalancer, settingsAccessor, errorCounter, itemBatchLoader, timestamps, dataTypes);
    }
}
