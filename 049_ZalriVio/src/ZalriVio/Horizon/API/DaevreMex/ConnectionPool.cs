using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <summary>
    /// Pool of connections keyed by server, where each request goes to the server it names
    /// (DataRequest.Server) rather than to whichever server is next. A failed request is tried
    /// again on the same server up to the retry count, and every failure is reported to the state
    /// manager.
    /// </summary>
    public class ConnectionPool : IConnectionPool
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ConnectionPool));
        private readonly IConnectionFactory _connectionFactory;
        private readonly IStateManager _stateManager;
        private readonly Dictionary<string, IConnection> _connections = new Dictionary<string, IConnection>(StringComparer.InvariantCultureIgnoreCase);
        private readonly SemaphoreSlim _connectionsSemaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly int _maxRetry = 3;

        public ConnectionPool(ConnectionSetting connectionSetting, IConnectionFactory clientFactory,
            IStateManager stateManager, int maxRetry = 3)
        {
            if (connectionSetting == null)
            {
                throw new ArgumentNullException(nameof(connectionSetting));
            }
            _connectionFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            if (maxRetry > 0)
                _maxRetry = maxRetry;
        }

        /// <summary>
        /// The pool key of a server: its host name without the port, trimmed.
        /// </summary>
        protected virtual string GetKey(string server)
        {
            return server?.Split(':')[0].Trim();
        }

        /// <summary>
        /// Adds and connects a server the pool does not hold yet; false when it is already there,
        /// has no name, or could not be connected.
        /// </summary>
        public async Task<bool> AddServer(string server, CancellationToken token)
        {
            var key = GetKey(server);
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            IConnection connection;
            await _connectionsSemaphoreSlim.WaitAsync(token);
            try
            {
                if (_connections.ContainsKey(key))
                {
                    return false;
                }
                connection = _connectionFactory.CreateConnection(server);
                _connections[key] = connection;
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }

            var result = await connection.Connect(token).ConfigureAwait(false);
            if (!result.IsConnected())
            {
                var serverResult = result.Results.FirstOrDefault();
                Log.Warn($"Failed to connect to server {server}. ErrorCode: {serverResult?.ErrorCode}, Error: {serverResult?.Error}");
                return false;
            }
            Log.Info($"Server {server} added to the pool.");
            return true;
        }

        public async Task<bool> RemoveServer(string server)
        {
            var key = GetKey(server);
            IConnection connection;
            await _connectionsSemaphoreSlim.WaitAsync();
            try
            {
                if (key == null || !_connections.TryGetValue(key, out connection))
                {
                    return false;
                }
                _connections.Remove(key);
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
            connection.Disconnect();
            connection.Dispose();
            return true;
        }

        /// <summary>
        /// The connection held for the server the request names, or null when there is none.
        /// </summary>
        protected virtual async Task<IConnection> GetConnectionServer(ServerRequest serverRequest)
        {
            var key = GetKey(serverRequest?.Server);
            if (key == null)
            {
                return null;
            }
            await _connectionsSemaphoreSlim.WaitAsync();
            try
            {
                return _connections.TryGetValue(key, out var connection) ? connection : null;
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public async Task<ConnectionResult> Connect(CancellationToken token)
        {
            var result = new ConnectionResult();
            IConnection[] connections;
            await _connectionsSemaphoreSlim.WaitAsync(token);
            try
            {
                connections = _connections.Values.ToArray();
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
            foreach (var connection in connections)
            {
                var connectionResult = await connection.Connect(token).ConfigureAwait(false);
                foreach (var serverResult in connectionResult.Results)
                {
                    result.AddResult(serverResult);
                }
            }
            return result;
        }

        public async Task UpdateConnectionSettings(ConnectionSetting connectionSetting, CancellationToken token)
        {
            // New credentials drop every connection; servers come back as requests name them.
            if (await _connectionFactory.UpdateCredentials(connectionSetting.Credentials))
            {
                Disconnect();
            }
        }

        public void ServerUpdateFinished()
        {
        }

        public Task<DataResponse<T>> GetData<T>(DataRequest request)
        {
            return Execute(request, c => c.GetData<T>(request));
        }

        public Task<QueryResponse<T>> QueryData<T>(DataRequest request, QueryOptions<T> options)
        {
            return Execute(request, c => c.QueryData(request, options));
        }

        public Task<DataResponse<T>> SendData<T>(DataRequest request, object data)
        {
            return Execute(request, c => c.SendData<T>(request, data));
        }

        private async Task<T> Execute<T>(DataRequest request, Func<IConnection, Task<T>> operation) where T : Response, new()
        {
            var connection = await GetConnectionServer(new ServerRequest(request.Server)).ConfigureAwait(false);
            if (connection == null)
            {
                Log.Error($"No connection for server {request.Server}");
                return new T { ErrorCode = -1, Error = $"No connection for server {request.Server}" };
            }

            var response = default(T);
            for (var count = 0; count < _maxRetry; count++)
            {
                response = await operation(connection).ConfigureAwait(false);
                if (response.ErrorCode == 0)
                {
                    break;
                }
                _stateManager.ConnectionError(typeof(T), GetKey(request.Server), response);
                Log.Warn($"Operation failed on server {connection}. ErrorCode: {response.ErrorCode}, Error: {response.Error}");
            }
            return response;
        }

        /// <summary>
        /// Faulty when no connection in the pool is usable, an empty pool included.
        /// </summary>
        public bool IsFaulty()
        {
            _connectionsSemaphoreSlim.Wait();
            try
            {
                return !_connections.Values.Any(c => !c.IsFaulty());
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public void Disconnect()
        {
            _connectionsSemaphoreSlim.Wait();
            try
            {
                foreach (var connection in _connections.Values)
                {
                    connection.Disconnect();
                    connection.Dispose();
                }
                _connections.Clear();
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public void Dispose()
        {
            Disconnect();
            _connectionsSemaphoreSlim.Dispose();
        }
    }
}
