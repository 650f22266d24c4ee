/*
 * A collector service that also yields string-keyed records and an AggregationStep value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IRecordService<T> : IDataCollectorService
    {
        Task<Dictionary<string, T>> GetRecords();

        int AggregationStep { get; }
    }
}
