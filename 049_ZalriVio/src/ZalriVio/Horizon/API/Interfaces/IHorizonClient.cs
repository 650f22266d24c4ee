/*
 * A disposable client typed by its payload T: GetAsync and PostAsync return a DataResponse, and
 * QueryDataAsync returns a QueryResponse, with an overload that takes QueryOptions.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IHorizonClient<T> : IDisposable
    {
        Task<DataResponse<T>> GetAsync(DataRequest request);

        Task<DataResponse<T>> PostAsync(DataRequest request, object data);

        Task<QueryResponse<T>> QueryDataAsync(DataRequest request);

        /// <summary>
        /// supports filtering and pagination
        /// </summary>
        Task<QueryResponse<T>> QueryDataAsync(DataRequest request, QueryOptions<T> options);
    }
}
