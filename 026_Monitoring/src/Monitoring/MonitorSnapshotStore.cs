/*
 * Keeps dictionaries of monitored entities keyed by id, exposes them as read-only views, applies
 * incremental diffs to them in place, and builds filtered copies as snapshots. The store holds the
 * dictionaries it is given rather than copies. MergeFrom therefore changes them for every store,
 * built through WithOverrides, that shares them. ToSnapshot copies only entries whose
 * SatisfySnapshotCriteria is true, and it leaves catalogs and users out.
 */
using Cloud.Obrotro.Monitor.Model;
using ObviNex.API;
using WelteRel.API;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Monitoring
{
    internal class MonitorSnapshotStore : IMonitorCache
    {
        private readonly Dictionary<string, Machine> _machines;
        private readonly Dictionary<string, Session> _sessions;
        private readonly Dictionary<string, Application> _applications;
        private readonly Dictionary<long, ApplicationInstance> _applicationInstances;
        private readonly Dictionary<long, ConnectionFailureLog> _connectionFailureLogs;
        private readonly Dictionary<long, Connection> _connections;
        private readonly Dictionary<string, Catalog> _catalogs;
        private readonly Dictionary<long, User> _users;

        public MonitorSnapshotStore(
            Dictionary<string, Machine> machines,
            Dictionary<string, Session> sessions,
            Dictionary<string, Application> applications,
            Dictionary<long, ApplicationInstance> applicationInstances,
            Dictionary<long, ConnectionFailureLog> connectionFailureLogs,
            Dictionary<long, Connection> connections,
            Dictionary<string, Catalog> catalogs,
            Dictionary<long, User> users)
        {
            // Every argument is required, and a null one throws ArgumentNullException naming that
            // argument.
            _machines = machines ?? throw new ArgumentNullException(nameof(machines));
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _applications = applications ?? throw new ArgumentNullException(nameof(applications));
            _applicationInstances = applicationInstances ?? throw new ArgumentNullException(nameof(applicationInstances));
            _connectionFailureLogs = connectionFailureLogs ?? throw new ArgumentNullException(nameof(connectionFailureLogs));
            _connections = connections ?? throw new ArgumentNullException(nameof(connections));
            _catalogs = catalogs ?? throw new ArgumentNullException(nameof(catalogs));
            _users = users ?? throw new ArgumentNullException(nameof(users));
        }

        /// <summary>
        /// Each view is the live dictionary behind an interface, not a copy, so it shows later
        /// MergeFrom updates.
        /// </summary>
        public IReadOnlyDictionary<string, Machine> Machines => _machines;

        public IReadOnlyDictionary<string, Session> Sessions => _sessions;

        public IReadOnlyDictionary<string, Application> Applications => _applications;

        public IReadOnlyDictionary<long, ApplicationInstance> ApplicationInstances => _applicationInstances;

        public IReadOnlyDictionary<long, ConnectionFailureLog> ConnectionFailureLogs => _connectionFailureLogs;

        public IReadOnlyDictionary<long, Connection> Connections => _connections;

        public IReadOnlyDictionary<string, Catalog> Catalogs => _catalogs;

        public IReadOnlyDictionary<long, User> Users => _users;

        public MonitorSnapshot ToSnapshot()
        {
            // Catalogs and Users are not set here. Each set collection is a new dictionary holding
            // the same entity objects. For example, machines A (criteria true) and B (false) give
            // a snapshot whose Machines holds only A.
            return new MonitorSnapshot()
            {
                Machines = TakeSnapshot(Machines),
                Sessions = TakeSnapshot(Sessions),
                Applications = TakeSnapshot(Applications),
                AppInstances = TakeSnapshot(ApplicationInstances),
                ConnectionFailureLogs = TakeSnapshot(ConnectionFailureLogs),
                Connections = TakeSnapshot(Connections),
            };
        }

        /// <summary>
        /// A null argument keeps this store's dictionary, and only a non-null one replaces it. The
        /// new store shares every dictionary that was not replaced, so merging into either store
        /// changes both.
        /// </summary>
        public MonitorSnapshotStore WithOverrides(
            Dictionary<string, Machine> machines = null,
            Dictionary<string, Session> sessions = null,
            Dictionary<string, Application> applications = null,
            Dictionary<long, ApplicationInstance> applicationInstances = null,
            Dictionary<long, ConnectionFailureLog> connectionFailureLogs = null,
            Dictionary<long, Connection> connections = null,
            Dictionary<string, Catalog> catalogs = null,
            Dictionary<long, User> users = null)
        {
            return new MonitorSnapshotStore(
                machines ?? _machines,
                sessions ?? _sessions,
                applications ?? _applications,
                applicationInstances ?? _applicationInstances,
                connectionFailureLogs ?? _connectionFailureLogs,
                connections ?? _connections,
                catalogs ?? _catalogs,
                users ?? _users
            );
        }

        /// <summary>
        /// A null diff, or a null dictionary in it, throws at the first access. The merges run in
        /// sequence, so a failure partway leaves earlier collections already updated.
        /// </summary>
        public void MergeFrom(MonitorSnapshot2 diff)
        {
            MergeInto(_machines, diff.Machines);
            MergeInto(_sessions, diff.Sessions);
            MergeInto(_applications, diff.Applications);
            MergeInto(_applicationInstances, diff.ApplicationInstances);
            MergeInto(_connectionFailureLogs, diff.ConnectionFailureLogs);
            MergeInto(_connections, diff.Connections);
            MergeInto(_catalogs, diff.Catalogs);
            MergeInto(_users, diff.Users);
        }

        private static void MergeInto<TKey, TEntity>(
            Dictionary<TKey, TEntity> cache,
            IReadOnlyDictionary<TKey, TEntity> diff) where TEntity : ISnapshotEntity<TKey>
        {
            // This is an upsert: a key in the diff replaces the cached value or is added, and
            // nothing is removed. For example, with cache {1:a, 2:b} and diff {2:c, 3:d}, the
            // cache becomes {1:a, 2:c, 3:d}.
            foreach (var kvp in diff)
                cache[kvp.Key] = kvp.Value;
        }

        private static Dictionary<TKey, TEntity> TakeSnapshot<TKey, TEntity>(
            IReadOnlyDictionary<TKey, TEntity> cache) where TEntity : ISnapshotEntity<TKey>
        {
            // Filtering reads SatisfySnapshotCriteria on each value at call time, and an empty
            // cache yields an empty dictionary. Keys stay unique because they come from a
            // dictionary.
            return cache.Where(kvp => kvp.Value.SatisfySnapshotCriteria)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
