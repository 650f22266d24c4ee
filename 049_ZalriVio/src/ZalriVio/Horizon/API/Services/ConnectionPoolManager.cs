/*
 * Keeps a connection pool in step with server lists pushed by an observable source. OnNext
 * throttles updates to one per frequency and lets only one update run at a time. On the first list
 * it adds or removes every server by its Enabled flag. After that it compares the new list with
 * the stored one: it updates servers that are new or whose Enabled flag changed, and removes
 * servers that vanished. Then it signals the pool that the round is finished. Completion and error
 * notifications are ignored.
 */
using ZalriVio.Horizon.API.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalriVio.Horizon.API.Services
{
    public class ConnectionPoolManager : IObserver<Dictionary<string, ConnectionServer>>
    {
        private readonly IConnectionPool connection;
        private readonly TimeSpan frequency;
        private Dictionary<string, ConnectionServer> currentServersList;
        /// <summary>
        /// Starting at MinValue lets the very first OnNext pass the throttle check.
        /// </summary>
        private DateTime lastUpdateTime = DateTime.MinValue;
        /// <summary>
        /// Allows one update at a time; an overlapping OnNext waits at most one frequency period
        /// and then gives up.
        /// </summary>
        private readonly SemaphoreSlim sema = new SemaphoreSlim(1, 1);
        private static readonly ILog logger = LogManager.GetLogger("ZalriVio.Horizon.API.ConnectionPoolManager");


        public ConnectionPoolManager(IConnectionPool connection, TimeSpan frequency)
        {
            this.connection = connection ?? throw new ArgumentNullException(nameof(connection));
            this.frequency = frequency;
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(Dictionary<string, ConnectionServer> value)
        {
            // With a frequency of 60 seconds and a last update at 10:00:00 UTC, a list arriving at
            // 10:00:30 is dropped without touching the pool.
            if (lastUpdateTime.Add(frequency) > DateTime.UtcNow)
            {
                logger.Debug($"Server update skipped. last updated {lastUpdateTime}");
                return;
            }

            if (!sema.Wait(frequency))
            {
                logger.Warn($"Server update still in progress. last updated {lastUpdateTime}");
                return;
            }

            try
            {
                if (value == null || value.Count == 0)
                {
                    logger.Warn("Server update skipped. No servers in the list");
                    return;
                }

                logger.Debug($"Server update started. last updated {lastUpdateTime}");

                // Initializing
                if (currentServersList == null)
                {
                    // On the first round there is nothing to compare against, so each server is
                    // pushed by its Enabled flag. The round returns before ServerUpdateFinished is
                    // called.
                    foreach (var server in value.Values)
                        UpdateServer(server);
                    currentServersList = value;
                    lastUpdateTime = DateTime.UtcNow;
                    return;
                };

                // Checking which servers where added and work status changed
                foreach (var server in value)
                {
                    if (currentServersList.TryGetValue(server.Key, out var currServer))
                    {
                        if (IsWorkStatusChanged(currServer, server.Value))
                        {
                            UpdateServer(server.Value);
                        }
                        // Matched entries are removed from the stored dictionary, so after the
                        // loop it holds only servers missing from the new list. The loop after it
                        // removes those servers from the pool.
                        currentServersList.Remove(server.Key);
                        continue;
                    }
                    else
                    {
                        UpdateServer(server.Value);
                    }
                }

                // Removing servers which are not in the list anymore
                foreach (var server in currentServersList)
                    _ = connection.RemoveServer(server.Value.FQDN);

                // mark the end of queue
                connection.ServerUpdateFinished();

                // The new list replaces the stored one only after a full pass succeeds.
                lastUpdateTime = DateTime.UtcNow;
                currentServersList = value;
            }
            catch (Exception ex)
            {
                logger.Error("Error occurs during connection pool servers update", ex);
                // Clearing the stored list makes the next update take the first-round path and
                // push every server again.
                currentServersList = null;
            }
            finally
            {
                // The semaphore is released on every path after a successful Wait, including the
                // early return for an empty list and the error path.
                sema.Release();
            }
        }
            
        private static bool IsWorkStatusChanged(ConnectionServer cs1, ConnectionServer cs2) => cs1.Enabled != cs2.Enabled;

        private void UpdateServer(ConnectionServer connectionServer)
        {
            logger.Info($"Server {connectionServer.FQDN} update enabled {connectionServer.Enabled}");

            if (connectionServer.Enabled)
            {
                // The 30-second token bounds only the add call, and that call is not awaited.
                var ct = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                _ = connection.AddServer(connectionServer.FQDN, ct.Token);
            }
            else
                _ = connection.RemoveServer(connectionServer.FQDN);
        }
    }
}
