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

namespace Monitoring
{
    /// <summary>
    /// The monitor data the scheduler's jobs collect: a schedule request (the full reload) reads
    /// every entity in the breakdown's scope into a MonitorSnapshotStore; the other requests read
    /// what changed since the last collection and merge it into the store. Each collection is
    /// reported through DataCollected with the store's snapshot, its entities linked by their ids;
    /// a failed one with the last successful time and its exception.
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
        private MonitorSnapshotStore store;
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

                // Without a full reload there is nothing to merge changes into.
                bool fullReload = request is ScheduleRequest || store == null;
                var stopwatch = Stopwatch.StartNew();
                try
                {
                    if (fullReload)
                        store = LoadAllAsync().GetAwaiter().GetResult();
                    else
                        store.MergeFrom(LoadChangesAsync(lastSuccess.Value).GetAwaiter().GetResult());
                    lastSuccess = new DateTimeOffset(request.RequestDateTime);
                    result = new DataCollectedEventArgs<MonitorSnapshot>(LinkedSnapshot(store), true, lastSuccess, stopwatch.Elapsed, null, fullReload);
                }
                catch (Exception ex)
                {
                    log.Error($"Monitor data collection ({typeof(TRequest).Name}) failed", ex);
                    reporter.LogException(ex);
                    result = new DataCollectedEventArgs<MonitorSnapshot>(store == null ? new MonitorSnapshot() : LinkedSnapshot(store), false, lastSuccess, stopwatch.Elapsed, ex, fullReload);
                }
            }

            DataCollected?.Invoke(this, result);
            return result.IsLastSnapshotSuccessful;
        }

        private async Task<MonitorSnapshotStore> LoadAllAsync()
        {
            await scopeSource.FetchAsync(CancellationToken.None);
            var scope = scopeSource.Report;
            return new MonitorSnapshotStore(
                await client.GetMachinesAsync(decorator, scope, pageSize, faultsState),
                await client.GetSessionsAsync(decorator, scope, pageSize, faultsState),
                await client.GetApplicationsAsync(decorator, pageSize, faultsState),
                await client.GetApplicationInstancesAsync(decorator, scope, pageSize, faultsState),
                await client.GetConnectionFailureLogsAsync(decorator, scope, pageSize, faultsState),
                await client.GetConnectionsAsync(decorator, scope, pageSize, faultsState),
                await client.GetCatalogsAsync(decorator, pageSize, faultsState),
                await client.GetUsersAsync(decorator, pageSize, faultsState));
        }

        /// <summary>
        /// The changes, less those outside the breakdown's scope. The scope is judged by links the
        /// answers leave out (a session's machine, an instance's or a connection's session, a
        /// failure's machine), so the changes are linked first, to the changes and the store.
        /// </summary>
        private async Task<MonitorSnapshot2> LoadChangesAsync(DateTimeOffset since)
        {
            var diff = new MonitorSnapshot2(
                await client.GetMachinesDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetSessionsDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetApplicationsDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetApplicationInstancesDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetConnectionFailureLogsDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetConnectionsDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetCatalogsDeltaAsync(decorator, pageSize, since, faultsState),
                await client.GetUsersDeltaAsync(decorator, pageSize, since, faultsState));
            Link(diff, diff, store);
            diff.ApplyFilter(scopeSource.Report);
            return diff;
        }

        /// <summary>
        /// The store's snapshot, after each kept entity's links that the answers left out are set
        /// from the ids it holds (a session's machine and user, an instance's session and
        /// application, a connection's and a failure's session, a failure's machine), since the
        /// snapshot's criteria read them. A link set in an earlier cycle gives way to the entity the
        /// store now holds, since a merge replaces the changed ones.
        /// </summary>
        private static MonitorSnapshot LinkedSnapshot(MonitorSnapshotStore source)
        {
            Link(source, source);
            return source.ToSnapshot();
        }

        /// <summary>
        /// Sets the entities' links from the ids they hold, each to the entity the first of the
        /// sources holds under that id.
        /// </summary>
        private static void Link(IMonitorCache entities, params IMonitorCache[] sources)
        {
            T Find<TKey, T>(Func<IMonitorCache, IReadOnlyDictionary<TKey, T>> set, TKey key) where T : class =>
                sources.Select(source => set(source).TryGetValue(key, out var entity) ? entity : null).FirstOrDefault(entity => entity != null);

            foreach (var session in entities.Sessions.Values)
            {
                session.Machine = Find(s => s.Machines, session.MachineId?.ToString() ?? string.Empty) ?? session.Machine;
                session.User = Find(s => s.Users, session.UserId ?? 0) ?? session.User;
            }
            foreach (var instance in entities.ApplicationInstances.Values)
            {
                instance.Session = Find(s => s.Sessions, instance.SessionKey.ToString()) ?? instance.Session;
                instance.Application = Find(s => s.Applications, instance.ApplicationId?.ToString() ?? string.Empty) ?? instance.Application;
            }
            foreach (var connection in entities.Connections.Values)
            {
                connection.Session = Find(s => s.Sessions, connection.SessionKey.ToString()) ?? connection.Session;
            }
            foreach (var failure in entities.ConnectionFailureLogs.Values)
            {
                failure.Session = Find(s => s.Sessions, failure.SessionKey.ToString()) ?? failure.Session;
                failure.Machine = Find(s => s.Machines, failure.MachineId ?? string.Empty) ?? failure.Machine;
            }
        }
    }
}
