/*
 * Holds one snapshot of monitoring data as eight keyed collections (machines, sessions,
 * applications, application instances, connection failure logs, connections, catalogs, users) and
 * exposes each as a read-only view. The dictionaries are the caller's own objects, kept by
 * reference. ApplyFilter can later narrow them in place to the delivery groups a scope filter
 * allows. Each filtered collection finds its group by walking its own chain of references, so
 * removals made here are visible to any holder of those dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Obrotro.Monitor.Model;
using ObviNex.API.Settings;

namespace Monitoring
{
    class MonitorSnapshot2 : IMonitorCache
    {
        /// <summary>
        /// Set once in the constructor and never replaced; only ApplyFilter removes entries from
        /// them.
        /// </summary>
        private readonly Dictionary<string, Machine> _Machines;
        private readonly Dictionary<string, Session> _Sessions;
        private readonly Dictionary<string, Application> _Applications;
        private readonly Dictionary<long, ApplicationInstance> _ApplicationInstances;
        private readonly Dictionary<long, ConnectionFailureLog> _ConnectionFailureLogs;
        private readonly Dictionary<long, Connection> _Connections;
        private readonly Dictionary<string, Catalog> _Catalogs;
        private readonly Dictionary<long, User> _Users;

        public MonitorSnapshot2(
            Dictionary<string, Machine> machines,
            Dictionary<string, Session> sessions,
            Dictionary<string, Application> applications,
            Dictionary<long, ApplicationInstance> applicationInstances,
            Dictionary<long, ConnectionFailureLog> connectionFailureLogs,
            Dictionary<long, Connection> connections,
            Dictionary<string, Catalog> catalogs,
            Dictionary<long, User> users
            )
        {
            // Any null dictionary throws ArgumentNullException naming that parameter; empty
            // dictionaries are accepted.
            _Machines = machines ?? throw new ArgumentNullException(nameof(machines));
            _Sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _Applications = applications ?? throw new ArgumentNullException(nameof(applications));
            _ApplicationInstances = applicationInstances ?? throw new ArgumentNullException(nameof(applicationInstances));
            _ConnectionFailureLogs = connectionFailureLogs ?? throw new ArgumentNullException(nameof(connectionFailureLogs));
            _Connections = connections ?? throw new ArgumentNullException(nameof(connections));
            _Catalogs = catalogs ?? throw new ArgumentNullException(nameof(catalogs));
            _Users = users ?? throw new ArgumentNullException(nameof(users));
        }

        /// <summary>
        /// Returns the stored dictionary itself as a read-only view, so it reflects any removals
        /// ApplyFilter has made.
        /// </summary>
        public IReadOnlyDictionary<string, Machine> Machines
        {
            get { return _Machines; }
        }

        public IReadOnlyDictionary<string, Session> Sessions
        {
            get { return _Sessions; }
        }

        public IReadOnlyDictionary<string, Application> Applications
        {
            get { return _Applications; }
        }

        public IReadOnlyDictionary<long, ApplicationInstance> ApplicationInstances
        {
            get { return _ApplicationInstances; }
        }

        public IReadOnlyDictionary<long, ConnectionFailureLog> ConnectionFailureLogs
        {
            get { return _ConnectionFailureLogs; }
        }

        public IReadOnlyDictionary<long, Connection> Connections
        {
            get { return _Connections; }
        }

        public IReadOnlyDictionary<string, Catalog> Catalogs
        {
            get { return _Catalogs; }
        }

        public IReadOnlyDictionary<long, User> Users
        {
            get { return _Users; }
        }

        public void ApplyFilter(BreakdownScopeFilter filter)
        {
            // A filter that takes everything leaves all collections untouched.
            if (filter.TakesAll) return;
            // Any other subject throws before a dictionary is touched, so a rejected filter never
            // leaves the snapshot partly filtered.
            if (filter.FilterSubject != BreakdownFilterSubject.DeliveryGroups)
            {
                throw new NotSupportedException(string.Format("Breakdown filter subject is not supported: {0}", filter.FilterSubject));
            }

            // Each collection reaches its group id through its own navigation chain. A null at any
            // step yields a null id, and whether that entry stays is up to IsScopeAllowed(null).
            // Applications, catalogs and users are not filtered.
            DoFilterByDesktopGroups(_Machines, x => x.DesktopGroupId?.ToString(), filter);
            DoFilterByDesktopGroups(_Sessions, x => x.Machine?.DesktopGroupId?.ToString(), filter);
            DoFilterByDesktopGroups(_ApplicationInstances, x => x.Session?.Machine?.DesktopGroupId?.ToString(), filter);
            DoFilterByDesktopGroups(_ConnectionFailureLogs, x => x.Machine?.DesktopGroupId?.ToString(), filter);
            DoFilterByDesktopGroups(_Connections, x => x.Session?.Machine?.DesktopGroupId?.ToString(), filter);
        }

        /// <summary>
        /// Removes from dict every entry whose extracted group id the filter rejects; accepted
        /// entries keep their keys and values.
        /// </summary>
        private static void DoFilterByDesktopGroups<TId,TItem>(Dictionary<TId, TItem> dict, Func<TItem, string> getDesktopGroupId, BreakdownScopeFilter filter)
        {
            // ToList copies the entries first, so the loop does not enumerate the dictionary it
            // removes from.
            foreach(var item in dict.ToList())
            {
                // The id is compared as a string, e.g. a DesktopGroupId of 42 is checked as "42".
                var desktopGroupId = getDesktopGroupId(item.Value);
                if (!filter.IsScopeAllowed(desktopGroupId))
                {
                    dict.Remove(item.Key);
                }
            }
        }

    }
}
