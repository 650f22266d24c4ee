/*
 * Keeps a pool of server connections keyed by host name (the text before the first colon, trimmed,
 * compared case-insensitively) and spreads requests over them round-robin with failover.
 * Connect(token) walks the configured server list, registers one connection per host that is not
 * excluded and connects it, then tears everything down if no connection is healthy. Every request
 * goes through ExecuteWithFailover, which asks GetNextConnection for a server not yet tried in
 * that call and retries up to _maxRetry times, reporting each failure to the state manager.
 * Servers can be added or removed at runtime, and new settings either rebuild the whole pool or
 * apply only the change in the exclusion list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class RoundRobinConnectionPool : IConnectionPool
    {
        private readonly Collection<string> _connectionServers;
        private readonly IConnectionFactory _connectionFactory;
        private readonly IStateManager _stateManager;
        /// <summary>
        /// Hosts that must never be connected, stored normalized; both InitExcludedConnectionServer
        /// and UpdateServerList replace this set with a new one instead of editing it.
        /// </summary>
        private HashSet<string> _excludedConnectionServers = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Live connections keyed by normalized host; lookups ignore case, so "SRV1" and "srv1"
        /// share one entry.
        /// </summary>
        private readonly Dictionary<string, IConnection> _connections = new Dictionary<string, IConnection>(StringComparer.InvariantCultureIgnoreCase);
        private static readonly ILog Log = LogManager.GetLogger(typeof(RoundRobinConnectionPool));
        /// <summary>
        /// Index of the last entry handed out; it starts at -1 so the first pick is index 0.
        /// </summary>
        private int _round = -1;
        /// <summary>
        /// One-slot lock guarding _connections and _round; SemaphoreSlim is not reentrant, so code
        /// holding it must not call another method that takes it.
        /// </summary>
        private readonly SemaphoreSlim _connectionsSemaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly int _maxRetry = 3;

        public RoundRobinConnectionPool(ConnectionSetting connectionSetting, IConnectionFactory clientFactory,
            IStateManager stateManager, int maxRetry = 3)
        {
            _connectionServers = connectionSetting.ConnectionServers ?? throw new ArgumentNullException(nameof(connectionSetting.ConnectionServers));
            _connectionFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            // Exclusions are normalized like the keys, so an entry "host:443" blocks the key
            // "host".
            InitExcludedConnectionServer(connectionSetting);

            // Zero or a negative value keeps the default of 3 attempts.
            if (maxRetry > 0)
                _maxRetry = maxRetry;
        }

        private void InitExcludedConnectionServer(ConnectionSetting connectionSetting)
        {
            if (connectionSetting.ExcludedConnectionServers != null)
            {
                _excludedConnectionServers = new HashSet<string>(connectionSetting.ExcludedConnectionServers.Select(NormalizeServer),
                    StringComparer.InvariantCultureIgnoreCase);
            }
        }
        
        private string NormalizeServer(string server)
        {
            // Example: " Srv1:8080" splits into " Srv1" and "8080", and the first part trims to
            // "Srv1"; a null server yields null.
            return server?.Split(':')[0].Trim();
        }

        public async Task<bool> RemoveServer(string server)
        {
            await _connectionsSemaphoreSlim.WaitAsync();
            try
            {
                // This check runs before the lookup, so while one connection is left even an
                // unknown name is refused with this warning and the pool cannot be emptied here.
                if(_connections.Count == 1)
                {
                    Log.Warn($"Remove server {server} skipped. Only one server in the pool.");
                    return false;
                }

                var serverName = NormalizeServer(server);
                if (!_connections.TryGetValue(serverName, out var connection))
                {
                    Log.Info($"{server} not found");
                    return false;
                }

                var isRemove = _connections.Remove(serverName);
                Log.Info($"{server} removed");

                // The entry leaves the dictionary before it is disposed, and the lock is still
                // held, so GetNextConnection cannot hand out a disposed connection.
                connection.Disconnect();
                connection.Dispose();

                return true;
            }
            catch (Exception e)
            {
                Log.Error($"Error occurs during remove server {server} from the connection pool", e);
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }

            return false;
        }

        public async Task<bool> AddServer(string server, CancellationToken token)
        {
            // Returns null when the host is excluded, already pooled or fails to be created; only
            // then is false returned.
            var connection = await Connect(NormalizeServer(server), token);
            if (connection == null)
                return false;

            // The network connect is started but not awaited, so true means the server is
            // registered, not that it is connected; ConnectServerToConnectionPool catches its own
            // exceptions.
            _ = ConnectServerToConnectionPool(connection, token);
            return true;
        }

        public async Task UpdateConnectionSettings(ConnectionSetting connectionSetting, CancellationToken token)
        {
            // If the factory accepts new credentials, the exclusions are replaced before the pool
            // is cleared and rebuilt, so Connect(token) filters with the new list; otherwise only
            // the changed exclusions are applied.
            if (await _connectionFactory.UpdateCredentials(connectionSetting.Credentials))
            {
                Log.Info("Credentials updated connection pool will reconnect with new credentials");
                InitExcludedConnectionServer(connectionSetting);
                Disconnect();
                await Connect(token);
            }
            else
            {
                Log.Info("Credentials was not updated UpdateServerList stated ");
                await UpdateServerList(connectionSetting.ExcludedConnectionServers ?? new Collection<string>(), token);
                InitExcludedConnectionServer(connectionSetting);
            }
        }

        public void ServerUpdateFinished()
        {
            // Publishes the current host keys to the state manager.
            _stateManager.UpdateConnectionServerList(_connections.Keys.ToArray());
        }

        /// <summary>
        /// Example: old exclusions {a, b}, new {b, c}: b stays excluded, c is removed from the
        /// pool, the set becomes {b, c}, and a, which is no longer excluded, is added.
        /// </summary>
        private async Task UpdateServerList(Collection<string> newServers, CancellationToken token)
        {
            var servers = new HashSet<string>(_excludedConnectionServers, StringComparer.InvariantCultureIgnoreCase);
            var newExcluded = newServers.Select(NormalizeServer).ToList();
            foreach (var server in newExcluded)
            {
                if (servers.Contains(server))
                    servers.Remove(server);
                else
                    await RemoveServer(server);
            }

            // Installed before the adds, because Connect(server) would reject any host still in
            // the old set.
            _excludedConnectionServers = new HashSet<string>(newExcluded, StringComparer.InvariantCultureIgnoreCase);
            foreach (var server in servers)
            {
                await AddServer(server, token);
            }
        }

        private async Task<IConnection> Connect(string server, CancellationToken token)
        {
            // Checked without the lock; a match returns null and creates nothing.
            if (_excludedConnectionServers.Contains(server))
            {
                Log.Warn("Server " + server + " skipped is excluded.");
                return null;
            }

            try
            {
                // Cancellation here throws before the lock is taken, so the inner finally, which
                // releases it, is only reached after a successful wait; the outer catch logs the
                // exception and returns null.
                await _connectionsSemaphoreSlim.WaitAsync(token);
                try
                {
                    if (_connections.ContainsKey(server))
                    {
                        Log.Warn("Server " + server + " already exists in the pool.");
                        return null;
                    }

                    // The factory only creates the connection; connecting it is left to
                    // ConnectServerToConnectionPool.
                    _connections[server] = _connectionFactory.CreateConnection(server);

                    Log.Info("Server " + server + " added to the pool.");
                    return _connections[server];
                }
                finally
                {
                    _connectionsSemaphoreSlim.Release();
                }
            }
            catch (Exception e)
            {
                Log.Error(" Error occurs during adding Server " + server + " to the pool.", e);
            }
            return null;
        }

        public async Task<ConnectionResult> Connect(CancellationToken token)
        {
            var result = new ConnectionResult();
            Log.Info("Connect stated ");
            // Servers are connected one at a time in list order; a repeated entry is skipped by
            // the duplicate check in Connect(server).
            foreach (var server in _connectionServers)
            {
                // On cancellation the results gathered so far are returned and the connections
                // already added stay in the pool.
                if(token.IsCancellationRequested)
                    return result;
                var connection = await Connect(NormalizeServer(server), token);
                if (connection != null)
                {
                    var serverResult = await ConnectServerToConnectionPool(connection, token);
                    Log.Warn($"Server {server} added to pool connection result {serverResult.ErrorCode} {serverResult.Error}.");
                    result.AddResult(serverResult);
                }
            }

            // An empty pool also counts as faulty, for instance when every configured server is
            // excluded.
            if (IsFaulty())
            {
                Log.Warn("Connection Pool failed to connect");
                Disconnect();
                return result;
            }

            Log.Info("Connection Pool successfully connected");
            return result;
        }

        private async Task<ServerResult> ConnectServerToConnectionPool(IConnection connection,
            CancellationToken token)
        {
            try
            {
                var result = await connection.Connect(token).ConfigureAwait(false);
                // May be null when the connection reports no results; callers receive that null as
                // it is.
                var serverResult = result.Results.FirstOrDefault();
                if (!result.IsConnected())
                {
                    Log.Warn(
                        $"Failed to connect to server {connection}. ErrorCode: {serverResult?.ErrorCode}, Error: {serverResult?.Error}");
                    return serverResult;
                }

                Log.Info($"Successfully connected to server {connection}");
                return serverResult;
            }
            catch (Exception e)
            {
                Log.Warn($"Failed to connect to server {connection}. {e}");
                // Any exception is turned into a failed result with ErrorCode -1 and the exception
                // message.
                return new ServerResult(new Response {ErrorCode = -1, Error = e.Message}, connection.ToString());
            }
        }

        public bool IsFaulty()
        {
            _connectionsSemaphoreSlim.Wait(TimeSpan.FromSeconds(30));
            try
            {
                // True when no connection reports healthy, including when there are none: Any on
                // an empty set is false.
                return !_connections.Values.Any(c => !c.IsFaulty());
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public void Disconnect()
        {
            _connectionsSemaphoreSlim.Wait(TimeSpan.FromSeconds(30));
            try
            {
                Log.Info("Disconnect stated ");
                // Every connection is disconnected and disposed before the dictionary is cleared.
                foreach (var c in _connections.Values)
                {
                    c.Disconnect();
                    c.Dispose();
                    Log.Info($"{c} Disconnected and will be removed ");
                }
                _connections.Clear();
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public async Task<DataResponse<T>> GetData<T>(DataRequest request)
        {
            return await ExecuteWithFailover(c => c.GetData<T>(request));
        }

        public async Task<QueryResponse<T>> QueryData<T>(DataRequest request, QueryOptions<T> options)
        {
            return await ExecuteWithFailover(c => c.QueryData(request, options));
        }

        public async Task<DataResponse<T>> SendData<T>(DataRequest request, object data)
        {
            return await ExecuteWithFailover(c => c.SendData<T>(request, data));
        }

        private async Task<T> ExecuteWithFailover<T>(Func<IConnection, Task<T>> executeOperation) where T: Response
        {
            // Servers that failed during this call only; it does not affect other calls.
            var excludedServers = new HashSet<string>();
            var operation = default(T);
            // Example with _maxRetry 3 and servers A and B: A fails and is excluded, B fails and
            // is excluded, the third pick finds nothing and the loop ends, returning B's response.
            for (var count = 0; count < _maxRetry; count++)
            {
                var selectedConnection = await GetNextConnection(excludedServers);
                if (!selectedConnection.HasValue)
                {
                    Log.Error($"Failed to execute operation with {count} clients.");
                    break;
                }
                var key = selectedConnection.Value.Key;
                var connection = selectedConnection.Value.Value;

                // Needed because GetNextConnection returns the only connection even when it is
                // excluded; this stops a retry against the same lone server.
                if (excludedServers.Contains(key))
                {
                    Log.Error($"Failed to execute operation with {count} clients.");
                    break;
                }

                operation = await executeOperation(connection).ConfigureAwait(false);
                // ErrorCode 0 means success; any other value reports the failure and moves on to
                // another server.
                if (operation.ErrorCode == 0)
                {
                    break;
                }

                _stateManager.ConnectionError(typeof(T), key, operation);
                var isAdded = excludedServers.Add(key);
                Log.Warn($"Operation failed on server {connection}. ErrorCode: {operation.ErrorCode}, Error: {operation.Error}");
            }

            // Holds the last response, or null if no connection was available on the first
            // attempt.
            return operation;
        }

        private async Task<KeyValuePair<string, IConnection>?> GetNextConnection(HashSet<string> excludedServers)
        {
            await _connectionsSemaphoreSlim.WaitAsync();
            try
            {
                if (_connections.Count == 0)
                {
                    return default;
                }

                if (_connections.Count == 1)
                {
                    // A lone connection is returned without the exclusion and health checks.
                    return _connections.Single();
                }

                var connectionsArray = _connections.ToList();
                // Count + 1 steps cover every entry at least once from any start; with 3 entries
                // and _round 1 the indices tried are 2, 0, 1, 2.
                for (int i = 0, totalAttempts = connectionsArray.Count + 1; i < totalAttempts; i++)
                {
                    // Taking the modulus of the current count keeps _round in range even if the
                    // pool shrank since the last call.
                    _round = (_round + 1) % _connections.Count;
                    var connectionItem = connectionsArray[_round];

                    if (!excludedServers.Contains(connectionItem.Key))
                    {
                        if (!connectionItem.Value.IsFaulty())
                        {
                            return connectionItem;
                        }

                        // Faulty servers are skipped but stay in the pool; excluded ones are
                        // passed over silently.
                        Log.Warn($"Server {connectionItem} has been skipped ");
                    }
                }

                return default;
            }
            finally
            {
                _connectionsSemaphoreSlim.Release();
            }
        }

        public void Dispose()
        {
            // Connections are released first, then the lock they use.
            Disconnect();
            _connectionsSemaphoreSlim?.Dispose();
        }
    }
}
