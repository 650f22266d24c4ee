/*
 * A periodic task that tries to initialize one logical query on one node by calling a supplied
 * delegate with the node id. Each run either finds the task past its expiry and raises
 * `QueryInitFailed`, or awaits the delegate and raises `QueryInitSuccessfully`. After either
 * outcome the task stops itself. A failing delegate is logged and rethrown, so the self-stop is
 * skipped and the base `PeriodicTask` receives the exception. Every run also emits an
 * `InitQueryOnNode` verbose event with its duration and status.
 */
using log4net;
using CalnoRix.Common;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class InitNodeQueryPeriodicTask<TQuery, TRecord> : PeriodicTask
    {
        private readonly string m_QueryId;
        private readonly ILogger m_QueryLogger;
        private readonly string m_NodeId;
        private readonly Func<string, Task> m_QuerySingleNode;
        private readonly DateTime m_Expired;

        /// <summary>
        /// The expiry is fixed at construction as now plus `maxTtl`, not measured from the first
        /// run.
        /// </summary>
        public InitNodeQueryPeriodicTask(string queryId, string nodeId,
            Func<string, Task> querySingleNode, TimeSpan retryTimeout, TimeSpan maxTtl,
            ILogger queryLogger = null)
            : base(retryTimeout, queryLogger)
        {
            m_QueryId = queryId;
            m_QueryLogger = queryLogger;
            m_NodeId = nodeId;
            m_QuerySingleNode = querySingleNode;
            m_Expired = DateTime.UtcNow.Add(maxTtl);
        }

        /// <summary>
        /// `DateTime.MaxValue` means the expiry check in `ExecuteAsync` is never true for tasks
        /// built this way.
        /// </summary>
        public InitNodeQueryPeriodicTask(string queryId, string nodeId,
            Func<string, Task> querySingleNode, TimeSpan retryTimeout,
            ILogger queryLogger = null)
            : base(retryTimeout, queryLogger)
        {
            m_QueryId = queryId;
            m_QueryLogger = queryLogger;
            m_NodeId = nodeId;
            m_QuerySingleNode = querySingleNode;
            m_Expired = DateTime.MaxValue;
        }

        public event TaskStateChangedDelegate QueryInitSuccessfully;
        public event TaskStateChangedDelegate QueryInitFailed;

        /// <summary>
        /// Goes through the TTL constructor with one hour, so tasks from this factory expire one
        /// hour after creation.
        /// </summary>
        public static InitNodeQueryPeriodicTask<TQuery, TRecord> CreateInitNodeQueryPeriodicTaskWithoutExpiration(
            string queryId, string nodeId, Func<string, Task> querySingleNode,
            TimeSpan retryTimeout, ILogger queryLogger = null)
            => new InitNodeQueryPeriodicTask<TQuery, TRecord>(queryId, nodeId, querySingleNode,
                retryTimeout, TimeSpan.FromHours(1.0), queryLogger);

        protected override async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            Stopwatch requestLatency = Stopwatch.StartNew();
            string status = "Failed";
            try
            {
                m_QueryLogger.Debug($"Query on node {m_NodeId} started");

                // Example: a task created at time T with `maxTtl` of one hour succeeds or fails
                // normally until T+1h, and any run after that takes this branch without calling
                // the node.
                if (m_Expired < DateTime.UtcNow)
                {
                    m_QueryLogger.Debug($"Query on node {m_NodeId} expired");
                    OnQueryInitFailed();
                    status = "Expired";
                }
                else
                {
                    // An exception from the delegate skips the success event and goes to the catch
                    // block, leaving `status` as "Failed".
                    await m_QuerySingleNode(m_NodeId);

                    m_QueryLogger.Debug($"Query on node {m_NodeId} completed successfully");
                    OnQueryInitSuccessfully();
                    status = "Success";
                }
            }
            catch (Exception e)
            {
                m_QueryLogger.Warn($"Failed to run query on node {m_NodeId}", e);
                // Rethrowing skips the `Stop` call below, so a failed attempt does not stop the
                // task from here.
                throw;
            }
            finally
            {
                // Runs on success, on expiry and on failure, so every attempt is recorded, with
                // status "Success", "Expired" or "Failed".
                m_QueryLogger.VerboseEvent("InitQueryOnNode", Tuple.Create<string, object>("logical_query_id", m_QueryId),
                    Tuple.Create<string, object>("node_id", m_NodeId),
                    Tuple.Create<string, object>("duration", requestLatency.ElapsedMilliseconds),
                    Tuple.Create<string, object>("status", status));
            }
            // Reached after both success and expiry, ending further runs of this task.
            Stop();
        }

        /// <summary>
        /// The null-conditional invoke makes a missing subscriber harmless. The node id is passed
        /// as the event argument.
        /// </summary>
        protected virtual void OnQueryInitSuccessfully()
        {
            QueryInitSuccessfully?.Invoke(this, m_NodeId);
        }

        protected virtual void OnQueryInitFailed()
        {
            QueryInitFailed?.Invoke(this, m_NodeId);
        }
    }
}
