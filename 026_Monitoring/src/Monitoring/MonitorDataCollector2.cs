using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cloud.Obrotro.Monitor.Model;
using ObviNex.API;
using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.MonitorData;
using WelteRel.API;

namespace Monitoring
{
    /// <summary>
    /// The monitor data the scheduler's jobs collect: a schedule request (the full reload) reads
    /// every entity in the breakdown's scope; the other requests read what changed since the last
    /// collection and merge it into the entities kept. Each collection is reported through
    /// DataCollected, a failed one with the last successful time and its exception.
    /// </summary>
    internal class MonitorDataCollector2 : IDataMonitor
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ObviNex.API");
        private readonly IMonitorReporter reporter;
        private readonly MonitorDataCollector client;
        private readonly IReportSource scopeSource;
        private readonly IHttpCallDecorator decorator;
        private readonly int pageSize;
        private readonly DataCollectionFaultsState faultsState;
        private readonly object collectLock = new object();
        private MonitorSnapshot current;
        private DateTimeOffset? lastSuccess;
        private bool started;

        public event EventHandler<DataCollectedEventArgs<MonitorSnapshot>> DataCollected;

        public MonitorDataCollector2(IMonitorReporter reporter, MonitorDataCollector client, IReportSource scopeSource, IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultsState)
        {
            this.reporter = reporter;
            this.client = client;
            this.scopeSource = scopeSource;
            this.decorator = decorator;
            this.pageSize = pageSize;
            this.faultsState = faultsState;
        }

        /// <summary>
        /// The first full reload starts at once; the scheduled requests follow.
        /// </summary>
        public void Start()
        {
            started = true;
            Task.Run(() => Collect<ScheduleRequest>());
        }

        public void Stop()
        {
            started = false;
        }

        public bool Collect<TRequest>() where TRequest : RequestBase, new()
        {
            var request = new TRequest();
            DataCollectedEventArgs<MonitorSnapshot> result;
            lock (collectLock)
            {
                if (!started)
                {
                    return false;
                }

                // Without a full snapshot there is nothing to merge changes into.
                bool fullReload = request is ScheduleRequest || current == null;
                var stopwatch = Stopwatch.StartNew();
                try
                {
                    var snapshot = fullReload ? LoadAllAsync().GetAwaiter().GetResult() : LoadChangesAsync(lastSuccess.Value).GetAwaiter().GetResult();
                    current = snapshot;
                    lastSuccess = new DateTimeOffset(request.RequestDateTime);
                    result = new DataCollectedEventArgs<MonitorSnapshot>(Copy(snapshot), true, lastSuccess, stopwatch.Elapsed, null, fullReload);
                }
                catch (Exception ex)
                {
                    log.Error($"Monitor data collection ({typeof(TRequest).Name}) failed", ex);
                    reporter.LogException(ex);
                    result = new DataCollectedEventArgs<MonitorSnapshot>(current == null ? new MonitorSnapshot() : Copy(current), false, lastSuccess, stopwatch.Elapsed, ex, fullReload);
                }
            }

            DataCollected?.Invoke(this, result);
            return result.IsLastSnapshotSuccessful;
        }

        private async Task<MonitorSnapshot> LoadAllAsync()
        {
            await scopeSource.FetchAsync(CancellationToken.None);
            var scope = scopeSource.Report;
            return new MonitorSnapshot
            {
                Machines = await client.GetMachinesAsync(decorator, scope, pageSize, faultsState),
                Sessions = await client.GetSessionsAsync(decorator, scope, pageSize, faultsState),
                Applications = await client.GetApplicationsAsync(decorator, pageSize, faultsState),
                AppInstances = await client.GetApplicationInstancesAsync(decorator, scope, pageSize, faultsState),
                ConnectionFailureLogs = await client.GetConnectionFailureLogsAsync(decorator, scope, pageSize, faultsState),
                Connections = await client.GetConnectionsAsync(decorator, scope, pageSize, faultsState)
            };
        }

        /// <summary>
        /// Changed entities replace the kept ones of the same key; those that no longer meet the
        /// snapshot's criteria are dropped, and the breakdown's scope is applied again.
        /// </summary>
        private async Task<MonitorSnapshot> LoadChangesAsync(DateTimeOffset since)
        {
            var snapshot = Copy(current);
            Merge(snapshot.Machines, await client.GetMachinesDeltaAsync(decorator, pageSize, since, faultsState));
            Merge(snapshot.Sessions, await client.GetSessionsDeltaAsync(decorator, pageSize, since, faultsState));
            Merge(snapshot.Applications, await client.GetApplicationsDeltaAsync(decorator, pageSize, since, faultsState));
            Merge(snapshot.AppInstances, await client.GetApplicationInstancesDeltaAsync(decorator, pageSize, since, faultsState));
            Merge(snapshot.ConnectionFailureLogs, await client.GetConnectionFailureLogsDeltaAsync(decorator, pageSize, since, faultsState));
            Merge(snapshot.Connections, await client.GetConnectionsDeltaAsync(decorator, pageSize, since, faultsState));

            new MonitorSnapshot2(snapshot.Machines, snapshot.Sessions, snapshot.Applications, snapshot.AppInstances, snapshot.ConnectionFailureLogs,
                snapshot.Connections, new Dictionary<string, Catalog>(), new Dictionary<long, User>()).ApplyFilter(scopeSource.Report);
            return snapshot;
        }

        private static void Merge<TKey, TEntity>(Dictionary<TKey, TEntity> kept, Dictionary<TKey, TEntity> changed) where TEntity : ISnapshotEntity<TKey>
        {
            foreach (var pair in changed)
            {
                if (pair.Value.SatisfySnapshotCriteria)
                    kept[pair.Key] = pair.Value;
                else
                    kept.Remove(pair.Key);
            }
        }

        /// <summary>
        /// The snapshot builder replaces and filters the dictionaries it is given, so each report
        /// gets its own.
        /// </summary>
        private static MonitorSnapshot Copy(MonitorSnapshot source)
        {
            return new MonitorSnapshot
            {
                Machines = new Dictionary<string, Machine>(source.Machines),
                Sessions = new Dictionary<string, Session>(source.Sessions),
                Applications = new Dictionary<string, Application>(source.Applications),
                AppInstances = new Dictionary<long, ApplicationInstance>(source.AppInstances),
                ConnectionFailureLogs = new Dictionary<long, ConnectionFailureLog>(source.ConnectionFailureLogs),
                Connections = new Dictionary<long, Connection>(source.Connections)
            };
        }
    }
}
