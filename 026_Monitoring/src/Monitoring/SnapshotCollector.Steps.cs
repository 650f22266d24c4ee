using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Obrotro.Monitor.Model;
using ObviNex.API;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using ConnectionStatistics = ObviNex.API.Model.ConnectionStatistics;
using DeliveryGroup = ObviNex.API.Model.DeliveryGroup;

namespace Monitoring
{
    /// <summary>
    /// The aggregation steps of Snapshot in the form this code's model has (the lambdas that
    /// SnapshotCollector.7 to .10 and .12 hold in compiled form); SnapshotCollector.2 and .3 are
    /// another version of them.
    /// </summary>
    internal partial class SnapshotCollector
    {
        /// <summary>
        /// Builds a synthetic group for machines with no desktop group. When no such machine
        /// exists, no group is added.
        /// </summary>
        private void UpdateUnassignedGroup(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            List<Machine> unassignedMachines = monitorSnapshot.Machines.Values.Where(x => !x.DesktopGroupId.HasValue).ToList();

            if (unassignedMachines.Count == 0)
            {
                return;
            }

            HashSet<Guid> machineIds = new HashSet<Guid>(unassignedMachines.Select(x => x.Id));

            DeliveryGroup unassignedDesktopsGroup = CreateUnassignedGroup(defaultGroupId);

            unassignedDesktopsGroup.TotalDesktops = unassignedMachines.Count;
            // Registration state 2 is unregistered (1 is registered, as Machine.IsAvailable reads it).
            unassignedDesktopsGroup.DesktopsUnregistered = unassignedMachines.Count(x => x.CurrentRegistrationState == 2);
            // Connection state 2 is disconnected, 5 active.
            unassignedDesktopsGroup.DesktopsDisconnected = monitorSnapshot.Sessions.Values.Count(x => x.MachineId.HasValue && machineIds.Contains(x.MachineId.Value) && x.ConnectionState == 2);
            unassignedDesktopsGroup.SessionCount = monitorSnapshot.Sessions.Values.Count(x => x.MachineId.HasValue && machineIds.Contains(x.MachineId.Value) && x.IsDesktopSession);

            deliverySnapshot.DeliveryGroups[unassignedDesktopsGroup.Id] = unassignedDesktopsGroup;
        }

        private static DeliveryGroup CreateUnassignedGroup(string idAndUuid)
        {
            return new DeliveryGroup
            {
                Id = idAndUuid,
                Uuid = idAndUuid,
                Name = "Unassigned Machines"
            };
        }

        /// <summary>
        /// Group membership counts as changed if either side has an id the other lacks, or if any
        /// name differs, ignoring case.
        /// </summary>
        private bool HasGroupChanges(Dictionary<string, DeliveryGroup> newlyReceivedDeliveryGroups)
        {
            if (cachedDeliveryGroups.Keys.Except(newlyReceivedDeliveryGroups.Keys).Any()
                || newlyReceivedDeliveryGroups.Keys.Except(cachedDeliveryGroups.Keys).Any())
            {
                return true;
            }

            return newlyReceivedDeliveryGroups.Any(pair => !string.Equals(pair.Value.Name, cachedDeliveryGroups[pair.Key].Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns when the latest collection succeeded or the last success is no older than
        /// maxSnapshotAgeMinutes; otherwise rethrows the collection's exception.
        /// </summary>
        private void HandleDataCollected(DataCollectedEventArgs<MonitorSnapshot> dataCollectedEventArgs)
        {
            if (dataCollectedEventArgs.IsLastSnapshotSuccessful)
            {
                return;
            }

            if (dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp != null
                && (DateTime.UtcNow - dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp.Value.UtcDateTime).TotalMinutes <= maxSnapshotAgeMinutes)
            {
                apiLogger.Warn($"Use of not latest monitor snapshot: we use previously collected at: {dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp}");
                return;
            }

            throw dataCollectedEventArgs.Exception;
        }

        /// <summary>
        /// Average logon duration and active session count per machine id.
        /// </summary>
        private static void EnrichMachinesWithSessions(MonitorSnapshot monitorSnapshot)
        {
            monitorSnapshot.Sessions.Values.GroupBy(s => string.Format("{0}", s.MachineId))
                .Select(g => new { Key = g.Key, AvgLogon = g.Select(s => s.LogOnDuration).Average(), SessionCount = g.Count(s => s.IsSessionActive) })
                .Enrich(monitorSnapshot.Machines, x => x.Key, (x, machine) =>
                {
                    machine.AvgLogonDuration = x.AvgLogon;
                    machine.CurrentSessionCount = x.SessionCount;
                });
        }

        private static void EnrichMachinesWithConnections(MonitorSnapshot monitorSnapshot, DateTimeOffset referenceTime)
        {
            monitorSnapshot.Connections.Values.Where(c => c.Session?.Machine != null).GroupBy(c => c.Session.Machine.Id)
                .Select(g => new { Key = g.Key.ToString(), ConnectionStatistics = BuildConnectionStatistics(g.ToList(), referenceTime) })
                .Enrich(monitorSnapshot.Machines, x => x.Key, (x, machine) => machine.ConnectionStatistics = x.ConnectionStatistics);
        }

        /// <summary>
        /// Connections established (and not failed) or not within the last 5 and 15 minutes
        /// before referenceTime.
        /// </summary>
        private static ConnectionStatistics BuildConnectionStatistics(IReadOnlyCollection<Connection> connections, DateTimeOffset referenceTime)
        {
            return new ConnectionStatistics(
                BuildConnectionStatisticsItem(connections, referenceTime - TimeSpan.FromMinutes(5)),
                BuildConnectionStatisticsItem(connections, referenceTime - TimeSpan.FromMinutes(15)));
        }

        private static ConnectionStatisticsItem BuildConnectionStatisticsItem(IEnumerable<Connection> connections, DateTimeOffset cutoffTime)
        {
            var recent = connections.Where(x => x.CreatedDate > cutoffTime).ToList();
            int successful = recent.Count(IsSuccessfulConnection);
            return new ConnectionStatisticsItem(successful, recent.Count - successful);
        }

        private static bool IsSuccessfulConnection(Connection connection)
        {
            return connection.EstablishmentDate.HasValue && connection.ConnectionFailureLog == null;
        }

        /// <summary>
        /// Per delivery group, the number of distinct application names published to it; per
        /// application, the machines (and available machines) of its groups and the groups.
        /// </summary>
        private static void EnrichDeliveryGroupsWithApplications(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            var records = monitorSnapshot.Applications.Values.SelectMany(app => app.GetConfiguredDeliveryGroups()
                .Select(dgid => new { AppId = app.Id.ToString(), App = app, DGId = dgid, DG = deliverySnapshot.DeliveryGroups.Lookup(dgid) }))
                .ToList();

            records.GroupBy(r => r.DGId)
                .Select(g => new { DGId = g.Key, DistinctApplicationCount = g.Select(r => r.App.Name).Distinct().Count() })
                .Enrich(deliverySnapshot.DeliveryGroups, x => x.DGId, (x, dg) => dg.DistinctCountPublishedApplications = x.DistinctApplicationCount);

            records.GroupBy(r => r.AppId)
                .Select(g => new
                {
                    AppId = g.Key,
                    PublishedOn = g.Sum(r => r.DG?.ComputerCount),
                    PublishedOnAvailable = g.Sum(r => r.DG?.AvaialableMachineCount),
                    DGs = g.Select(r => r.DG).Where(dg => dg != null).ToList()
                })
                .Enrich(monitorSnapshot.Applications, x => x.AppId, (x, application) =>
                {
                    application.PublishedOnComputerCount = x.PublishedOn.GetValueOrDefault();
                    application.PublishedOnAvaiableComputerCount = x.PublishedOnAvailable.GetValueOrDefault();
                    application.DeliveryGroups = x.DGs;
                });
        }

        private void EnrichDeliveryGroupsWithMachineCounts(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            monitorSnapshot.Machines.Values.GroupBy(GetMachineDesktopGroupId)
                .Select(g => new
                {
                    Key = g.Key,
                    InstanceCount = g.Sum(m => m.AppInstanceCount),
                    ApplicationsInUse = g.SelectMany(m => m.NamesOfAppsInUse ?? new List<string>()).Distinct().Count(),
                    AvailableMachines = g.Count(m => m.IsAvailable()),
                    NeverRegisteredMachines = g.Count(m => m.IsNeverRegistered()),
                    PreparingMachines = g.Count(m => m.IsPreparing),
                    // Fault state 1 is no fault (0 is unknown).
                    FaultedMachines = g.Count(m => m.FaultState != 1),
                    ComputersCount = g.Count()
                })
                .Enrich(deliverySnapshot.DeliveryGroups, x => x.Key, (x, deliveryGroup) =>
                {
                    deliveryGroup.ApplicationInstanceCount = x.InstanceCount;
                    deliveryGroup.AvaialableMachineCount = x.AvailableMachines;
                    deliveryGroup.DistinctCountApplicationInUse = x.ApplicationsInUse;
                    deliveryGroup.ComputerCount = x.ComputersCount;
                    deliveryGroup.PreparingDesktops = x.PreparingMachines;
                    deliveryGroup.NeverRegisteredDesktops = x.NeverRegisteredMachines;
                    deliveryGroup.DesktopsFaulted = x.FaultedMachines;
                });
        }

        /// <summary>
        /// Failed connections of the last hour, desktop sessions in use and active sessions per
        /// delivery group.
        /// </summary>
        private void EnrichDeliveryGroupsWithSessions(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot, Dictionary<string, int> failedSessions)
        {
            failedSessions.Enrich(deliverySnapshot.DeliveryGroups, x => x.Key, (x, deliveryGroup) => deliveryGroup.FailedSessions = x.Value);

            monitorSnapshot.Sessions.Values.GroupBy(GetSessionDesktopGroupId)
                .Select(g => new { Key = g.Key, DesktopSessions = g.Count(s => s.IsDesktopSession), Sessions = g.Count(s => s.IsSessionActive) })
                .Enrich(deliverySnapshot.DeliveryGroups, x => x.Key, (x, deliveryGroup) =>
                {
                    deliveryGroup.PublishedDesktopsInUse = x.DesktopSessions;
                    deliveryGroup.UserSessions = x.Sessions;
                });
        }

        private void EnrichDeliveryGroupsWithConnections(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot, DateTimeOffset timestamp)
        {
            monitorSnapshot.Connections.Values
                .Select(c => new { Connection = c, DeliveryGroupId = c.Session == null ? null : c.Session.Machine?.GetSafeDesktopGroupId(defaultGroupId) })
                .Where(x => x.DeliveryGroupId != null)
                .GroupBy(x => x.DeliveryGroupId, x => x.Connection)
                .Select(g => new { Key = g.Key, ConnectionStatistics = BuildConnectionStatistics(g.ToList(), timestamp) })
                .Enrich(deliverySnapshot.DeliveryGroups, x => x.Key, (x, deliveryGroup) => deliveryGroup.ConnectionStatistics = x.ConnectionStatistics);
        }

        /// <summary>
        /// One descriptor per user of the open application instances that have a user and session.
        /// </summary>
        private static void BuildUsers(MonitorSnapshot source)
        {
            source.Users = source.AppInstances.Values
                .Where(i => !i.EndDate.HasValue)
                .Where(i => i.User != null && i.Session != null)
                .GroupBy(i => i.UserIdentifier)
                .Select(g => new UserDescriptor
                {
                    Sid = g.Key,
                    Upn = g.First().User.Upn,
                    SessionsKeys = g.Select(i => i.SessionKey.ToString()).Distinct().ToList(),
                    ComputersIds = g.Select(i => i.MachineId).Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList(),
                    NamesOfAppInUse = g.Where(i => i.Application != null).Select(i => i.Application.Name).Distinct().ToList()
                })
                .ToDictionary(d => d.Sid);
        }

        /// <summary>
        /// Per application, from its open instances: sessions by connection state (5 active, 2
        /// disconnected), sessions, machines, instances, users and the average logon duration.
        /// </summary>
        private static void EnrichApplicationStatistics(MonitorSnapshot source)
        {
            source.AppInstances.Values
                .Where(i => !i.EndDate.HasValue)
                .GroupBy(i => i.ApplicationId?.ToString() ?? string.Empty)
                .Select(g =>
                {
                    Dictionary<int, int> countsByState = g.GroupBy(i => i.ConnectionState).ToDictionary(s => s.Key, s => s.Count());
                    List<string> sessionIds = g.Select(i => i.SessionKey.ToString()).Distinct().ToList();
                    List<string> computerIds = g.Select(i => i.MachineId).Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
                    return new
                    {
                        ApplicationId = g.Key,
                        ActiveSessionsCount = countsByState.Lookup(5),
                        DisconnectedSessionsCount = countsByState.Lookup(2),
                        SessionIds = sessionIds,
                        ComputerIds = computerIds,
                        InstanceCount = g.Count(),
                        UserCount = g.Select(i => i.UserIdentifier).Where(u => !string.IsNullOrEmpty(u)).Distinct().Count(),
                        AvgLogonDuration = g.Select(i => i.Session?.LogOnDuration).Average()
                    };
                })
                .Enrich(source.Applications, x => x.ApplicationId, (x, application) =>
                {
                    application.ActiveSessionsCount = x.ActiveSessionsCount;
                    application.DisconnectedSessionsCount = x.DisconnectedSessionsCount;
                    application.SessionCount = x.SessionIds.Count;
                    application.RunningOnComputerCount = x.ComputerIds.Count;
                    application.InstanceCount = x.InstanceCount;
                    application.UserCount = x.UserCount;
                    application.AvgLogonDuration = x.AvgLogonDuration;
                    application.SessionIds = x.SessionIds;
                    application.RunningOnComputerIds = x.ComputerIds;
                });
        }

        /// <summary>
        /// Per session, the ids, names and paths of the distinct applications of its open
        /// instances, ordered by name.
        /// </summary>
        private static void EnrichSessionStatistics(MonitorSnapshot source)
        {
            source.AppInstances.Values
                .Where(i => i.ApplicationId.HasValue && i.Application != null)
                .Where(i => !i.EndDate.HasValue)
                .GroupBy(i => i.SessionKey.ToString())
                .Select(g =>
                {
                    var distinctApplications = g.GroupBy(i => i.ApplicationId).Select(a => a.First()).OrderBy(i => i.Application.Name).ToList();
                    return new
                    {
                        SessionKey = g.Key,
                        ApplicationIds = distinctApplications.Select(i => i.ApplicationId.ToString()).ToList(),
                        NamesOfAppInUse = distinctApplications.Select(i => i.Application.Name).ToList(),
                        PathsOfAppsInUse = distinctApplications.Select(i => i.Application.Path).ToList()
                    };
                })
                .Enrich(source.Sessions, x => x.SessionKey, (x, session) =>
                {
                    session.ApplicationIds = x.ApplicationIds;
                    session.NamesOfAppInUse = x.NamesOfAppInUse;
                    session.PathsOfAppsInUse = x.PathsOfAppsInUse;
                });
        }

        /// <summary>
        /// Per machine, its open instances, distinct applications and the names of those in use.
        /// </summary>
        private static void EnrichMachineStatistics(MonitorSnapshot source)
        {
            source.AppInstances.Values
                .Where(i => !i.EndDate.HasValue)
                .GroupBy(i => i.MachineId ?? string.Empty)
                .Select(g => new
                {
                    MachineId = g.Key,
                    InstanceCount = g.Count(),
                    ApplicationCount = g.Select(i => i.ApplicationId).Distinct().Count(id => id.HasValue),
                    NamesOfAppsInUse = g.Select(i => i.Application?.Name).Distinct().Where(name => name != null).ToList()
                })
                .Enrich(source.Machines, x => x.MachineId, (x, machine) =>
                {
                    machine.AppInstanceCount = x.InstanceCount;
                    machine.ApplicationCount = x.ApplicationCount;
                    machine.NamesOfAppsInUse = x.NamesOfAppsInUse;
                });
        }
    }
}
