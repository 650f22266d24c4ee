using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.DaevreMex
{
    /// <summary>
    /// Implements fault tolerance to a IConnection object.
    /// Once a connection is considered faulty, will try to replace it.
    /// </summary>
    public class ScoredConnection
        : IConnection, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ScoredConnection));

        private readonly IConnection client;
        private readonly int connectionFailureThreshold;
        private int connectionFailures;
        private readonly TimeSpan connectionFailureDelayTimeout;
        private readonly object failuresSyncRoot = new object();
        private DateTime lastFaultyTime;
        private readonly HashSet<int> inconclusiveErrorCodes = new HashSet<int>() { 0, 400, 404, 409 };

        /// <summary>
        /// Constructs a new instance of the instrumented connection
        /// </summary>
        /// <param name="client">The inner http client, if null will throw</param>
        /// <param name="maxFailures">The maximum amount of consecutive connection failures</param>
        /// <param name="delay">The delay used to slow down connection faults. Default is 60 seconds</param>
        public ScoredConnection(IConnection client, int maxFailures = 3, TimeSpan? delay = null)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            connectionFailureThreshold = maxFailures;
            connectionFailureDelayTimeout = delay ?? TimeSpan.FromSeconds(60);

            // Starts the reset stamp at construction time, so the first scheduled expiries fire
            // after it.
            this.lastFaultyTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets a value indicating if the conection is faulty
        /// </summary>
        public bool IsFaulty()
        {
            // Faulty once the local count reaches the threshold. Below that, the inner
            // connection's own state decides.
            return connectionFailures >= connectionFailureThreshold
                ? true
                : client.IsFaulty();
        }

        private void updateOnNextConnectionFailure(DateTime failedAt)
        {
            lock (this.failuresSyncRoot)
            {
                // Guards against going below zero when timers fire after a reset or Disconnect has
                // already cleared the count.
                if (connectionFailures <= 0) return;

                // The expiry only applies to a failure counted since the last reset stamp set by
                // an inconclusive reply; one the reset already cleared leaves the count alone.
                if (failedAt >= this.lastFaultyTime)
                {
                    this.connectionFailures--;
                    log.Info($"Server {this.client} failures restored to {this.connectionFailures}");
                }
            }
        }

        private void UpdateConnectionFailureState(int errorCode)
        {
            lock (this.failuresSyncRoot)
            {
                // These codes are not counted as failures. They clear the count and stamp the
                // reset time.
                if (this.inconclusiveErrorCodes.Contains(errorCode))
                {
                    this.lastFaultyTime = DateTime.UtcNow;
                    this.connectionFailures = 0;
                    return;
                }

                // The count is capped at twice the threshold. With the default of 3 it stops at 6,
                // so four expiries are needed before IsFaulty drops back below the threshold.
                if (connectionFailures < connectionFailureThreshold * 2)
                {
                    this.connectionFailures++;
                    log.Info($"Server {this.client} failures updated to {this.connectionFailures}");

                    // Each counted failure schedules its own decrement after the delay, so
                    // failures expire one by one. For example, with a 60 second delay, three
                    // failures at 0s, 10s and 20s expire at about 60s, 70s and 80s.
                    var failedAt = DateTime.UtcNow;
                    Task.Delay(this.connectionFailureDelayTimeout)
                        .ContinueWith(task => this.updateOnNextConnectionFailure(failedAt));
                }
                else
                    log.Warn($"Server {this.client} maximum failures reached {this.connectionFailures}");
            }
        }

        #region Delegate to inner client

        public Task<ConnectionResult> Connect(CancellationToken token)
        {
            return client.Connect(token);
        }

        /// <summary>
        /// Retrieves data from data source
        /// </summary>
        public async Task<DataResponse<T>> GetData<T>(DataRequest request)
        {
            var response = await this.client
                .GetData<T>(request)
                .ConfigureAwait(false);

            // Every reply's error code passes through scoring before it is returned unchanged.
            this.UpdateConnectionFailureState(response.ErrorCode);
            return response;
        }

        public async Task<QueryResponse<T>> QueryData<T>(
            DataRequest request,
            QueryOptions<T> options)
        {
            var response = await this.client
                .QueryData(request, options)
                .ConfigureAwait(false);

            this.UpdateConnectionFailureState(response.ErrorCode);
            return response;
        }

        public async Task<DataResponse<T>> SendData<T>(
            DataRequest request,
            object data)
        {
            var response = await this.client
                .SendData<T>(request, data)
                .ConfigureAwait(false);

            this.UpdateConnectionFailureState(response.ErrorCode);
            return response;
        }

        public void Disconnect()
        {
            // Clears the count under the same lock the scoring uses. Timers still pending will
            // find zero and do nothing.
            lock (this.failuresSyncRoot)
            {
                this.connectionFailures = 0;
            }

            this.client.Disconnect();
        }

        public void Dispose() => this.client?.Dispose();

        public override string ToString() => this.client?.ToString();

        #endregion
    }
}
