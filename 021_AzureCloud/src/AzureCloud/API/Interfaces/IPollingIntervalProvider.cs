/*
 * Gives the polling interval for each source item type, either as named tuples or for one type at
 * a time.
 */
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Interfaces
{
    public interface IPollingIntervalProvider
    {
        IEnumerable<(Type AzureSourceItemType, TimeSpan PollingInterval)> GetPollingIntervals();
        TimeSpan GetPollingInterval(Type azureSourceItemType);
    }
}
