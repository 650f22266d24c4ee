/*
 * Counts successful and failed requests as longs, split by source item type and by client string;
 * Start and Stop bracket the counting.
 */
using System.Collections.Generic;

namespace AzureCloud.API.Interfaces
{
    public interface IRequestCounter
    {
        long SuccessfulRequests { get; }
        long FailedRequests { get; }
        IReadOnlyCollection<KeyValuePair<System.Type, long>> AzureSourceItemRequests { get; }
        IReadOnlyCollection<KeyValuePair<string, long>> AzureClientsRequests { get; }
        void Start();
        void Stop();
    }
}
