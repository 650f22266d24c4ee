/*
 * Builds an AzureCloud worker pool from a token balancer, settings, an error counter, a batch
 * loader, a start and end time, and the data types to collect.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs.CostSourceItems;

namespace App
{
    internal interface IWorkerPoolFactory
    {
        AzureCloud.API.Interfaces.IWorkerPool CreateWorkerPool(AzureCloud.API.Interfaces.IAccessTokenBalancer accessTokenBalancer, AzureCloud.API.Settings.ISettingsAccessor settingsAccessor, AzureCloud.API.Interfaces.IErrorCounter errorCounter, IItemBatchLoader itemBatchLoader, ITimestamps timestamps, IReadOnlyCollection<AzureDataType> dataTypes);
    }
}
