/*
 * A disposable server connection: opened by Connect, used to get, query or send typed data, and
 * closed by Disconnect, with IsFaulty reporting its state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IConnection : IDisposable
    {
        Task<ConnectionResult> Connect(CancellationToken token);

        Task<DataResponse<T>> GetData<T>(DataRequest request);

        Task<QueryResponse<T>> QueryData<T>(DataRequest request, QueryOptions<T> options);

        Task<DataResponse<T>> SendData<T>(DataRequest request, object data);

        bool IsFaulty();

        void Disconnect();
    }
}
