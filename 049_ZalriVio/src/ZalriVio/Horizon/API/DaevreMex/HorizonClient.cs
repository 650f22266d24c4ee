/*
 * Wraps one connection as a client typed to T. Each get, post and query call forwards straight to
 * the connection with T as the result type, and disposing the client disconnects that connection.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using System;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class HorizonClient<T> : IHorizonClient<T>, IDisposable
    {
        private readonly IConnection _connection;
        public HorizonClient(IConnection client)
        {
            _connection = client;
        }

        public void Dispose()
        {
            // This disconnects the connection passed into the constructor, so any other holder of
            // that connection loses it too.
            this._connection.Disconnect();
        }

        public Task<DataResponse<T>> GetAsync(DataRequest request)
        {
            return this._connection.GetData<T>(request);
        }

        public Task<DataResponse<T>> PostAsync(DataRequest request, object data)
        {
            return this._connection.SendData<T>(request, data);
        }

        public Task<QueryResponse<T>> QueryDataAsync(DataRequest request)
        {
            // Without options, a fresh default options object is used.
            return this.QueryDataAsync(request, new QueryOptions<T>());
        }

        public Task<QueryResponse<T>> QueryDataAsync(DataRequest request, QueryOptions<T> options)
        {
            return this._connection.QueryData(request, options);
        }
    }
}
