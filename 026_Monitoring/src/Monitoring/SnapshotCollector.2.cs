/*
 * Builds delivery-group and machine statistics from a monitor snapshot and decides whether a
 * failed collection may fall back to older data. The enrich helpers group sessions, connections,
 * applications or machines by an id string, reduce each group to counts or averages, and pass the
 * results to Enrich together with a target dictionary and an action that writes into the matching
 * entry. UpdateUnassignedGroup adds a synthetic group for machines with no desktop group.
 * HasGroupChanges compares incoming groups against the cachedDeliveryGroups field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObviNex.API;
using ObviNex.API.Extensions;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using Cloud.Obrotro.Monitor.Model;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        /// <summary>
        /// Gathers machines whose DesktopGroup is null into a group stored under defaultGroupId;
        /// with no such machines nothing is written, so an entry already in the dictionary stays as
        /// it was.
        /// </summary>
        private void UpdateUnassignedGroup(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            List<Machine> desktopsForDeliveryGroup = monitorSnapshot.Machines.Values.Where(x => x.DesktopGroup == null).ToList();

            if (desktopsForDeliveryGroup.Count == 0)
            {
                return;
            }

            // The id set lets each session-count pass below test membership in constant time
            // instead of rescanning the machine list per session.
            HashSet<Guid> desktopIdsSupportingDelegatedAdministration = new HashSet<Guid>(desktopsForDeliveryGroup.Select(x => x.Id));

            DeliveryGroup unassignedDesktopsGroup = CreateUnassignedGroup(defaultGroupId);

            unassignedDesktopsGroup.TotalDesktops = desktopsForDeliveryGroup.Count;
            // A machine counts here if it is not single-session or is unregistered; e.g. one
            // multi-session registered, one single unregistered and one single registered machine
            // give 2.
            unassignedDesktopsGroup.DesktopsUnregistered = desktopsForDeliveryGroup.Count(x => x.SessionSupport != SessionSupport.Single || x.RegistrationState == RegistrationState.Unregistered);

            // Sessions with a null Machine are skipped before the id lookup, so they never count
            // toward the unassigned group.
            unassignedDesktopsGroup.DesktopsDisconnected = monitorSnapshot.Sessions.Values.Count(x => x.Machine != null && desktopIdsSupportingDelegatedAdministration.Contains(x.Machine.Id) && x.SessionState == SessionState.Disconnected);
            unassignedDesktopsGroup.SessionCount = monitorSnapshot.Sessions.Values.Count(x => x.Machine != null && desktopIdsSupportingDelegatedAdministration.Contains(x.Machine.Id) && x.SessionType == SessionType.Desktop);

            // The indexer overwrites any earlier unassigned entry under the same id rather than
            // throwing on a duplicate key.
            deliverySnapshot.DeliveryGroups[unassignedDesktopsGroup.Id] = unassignedDesktopsGroup;
        }

        /// <summary>
        /// Id and Uuid share one value, so the group is addressed by the same string either way.
        /// </summary>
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
        /// The two Except checks catch added or removed keys; once both pass the key sets are
        /// equal, so the indexer lookup in the loop cannot miss.
        /// </summary>
        private bool HasGroupChanges(Dictionary<string, DeliveryGroup> newlyReceivedDeliveryGroups)
        {
            if (cachedDeliveryGroups.Keys.Except(newlyReceivedDeliveryGroups.Keys).Any())
            {
                return true;
            }

            if (newlyReceivedDeliveryGroups.Keys.Except(cachedDeliveryGroups.Keys).Any())
            {
                return true;
            }

            foreach (KeyValuePair<string, DeliveryGroup> pair in newlyReceivedDeliveryGroups)
            {
                // Names are compared ignoring case, so a rename that only changes letter case does
                // not count as a change.
                if (!string.Equals(pair.Value.Name, cachedDeliveryGroups[pair.Key].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns quietly when the latest snapshot succeeded; on failure it tolerates stale data
        /// only within maxSnapshotAgeMinutes, otherwise it throws the collection's exception.
        /// </summary>
        private void HandleDataCollected(DataCollectedEventArgs<MonitorSnapshot> dataCollectedEventArgs)
        {
            if (dataCollectedEventArgs.IsLastSnapshotSuccessful)
            {
                return;
            }

            // Get the time of the last successful snapshot.
            // if the time of the last successful snapshot was just N minutes or closer, we will use the previously collected data
            // otherwise we will throw the exception
            if (dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp != null)
            {
                // For example, a last success 3 minutes ago with a limit of 5 gives 3 <= 5, so the
                // older data is kept with a warning; 6 minutes would fall through to the throw.
                double timeDiffInMinutes = (DateTime.UtcNow - dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp.Value.UtcDateTime).TotalMinutes;

                if (timeDiffInMinutes <= maxSnapshotAgeMinutes)
                {
                    apiLogger.Warn($"Use of not latest monitor snapshot: we use previously collected at: {dataCollectedEventArgs.LastSuccessfulSnapshotTimestamp}");
                    return;
                }
            }

            // Also reached when no successful snapshot has ever been recorded.
            throw dataCollectedEventArgs.Exception;
        }

        /// <summary>
        /// Sessions without a machine are grouped under the empty-string key; each group's average
        /// logon duration and session count are written onto the matching machine.
        /// </summary>
        private static void EnrichMachinesWithSessions(MonitorSnapshot monitorSnapshot)
        {
            monitorSnapshot.Sessions.Values.GroupBy(x => x.Machine?.Id.ToString() ?? string.Empty)
                .Select(x => new { machineId = x.Key, averageLogOnDuration = x.Average(y => y.LogOnDuration), count = x.Count() })
                .Enrich(monitorSnapshot.Machines, x => x.machineId, (x, machine) =>
                {
                    machine.AverageLogOnDuration = x.averageLogOnDuration;
                    machine.ActiveSessionsCount = x.count;
                });
        }

        /// <summary>
        /// Connections with no machine are dropped first; machines that have no connections are not
        /// passed to Enrich, so this pass leaves their ConnectionStatistics untouched.
        /// </summary>
        private static void EnrichMachinesWithConnections(MonitorSnapshot monitorSnapshot, DateTimeOffset referenceTime)
        {
            monitorSnapshot.Connections.Values.Where(x => x.Machine != null).GroupBy(x => x.Machine.Id)
                .Select(x => new { machineId = x.Key.ToString(), connectionStatistics = BuildConnectionStatistics(x.ToList(), referenceTime) })
                .Enrich(monitorSnapshot.Machines, x => x.machineId, (x, machine) => machine.ConnectionStatistics = x.connectionStatistics);
        }

        /// <summary>
        /// Both windows end at referenceTime, so every connection in the five-minute item is also
        /// in the fifteen-minute one.
        /// </summary>
        private static ConnectionStatistics BuildConnectionStatistics(IReadOnlyCollection<Connection> connections, DateTimeOffset referenceTime)
        {
            ConnectionStatisticsItem fiveMinuteStatistics = BuildConnectionStatisticsItem(connections, referenceTime - TimeSpan.FromMinutes(5));
            ConnectionStatisticsItem fifteenMinuteStatistics = BuildConnectionStatisticsItem(connections, referenceTime - TimeSpan.FromMinutes(15));
            return new ConnectionStatistics(fiveMinuteStatistics, fifteenMinuteStatistics);
        }

        /// <summary>
        /// Only connections created strictly after the cutoff count; with referenceTime 10:00, a
        /// connection from 9:52 counts in the fifteen-minute window only, and one from exactly 9:55
        /// is outside the five-minute window.
        /// </summary>
        private static ConnectionStatisticsItem BuildConnectionStatisticsItem(IEnumerable<Connection> extractedConnections, DateTimeOffset cutoffTime)
        {
            int successfulEstablishmentCount = 0;
            int failedEstablishmentCount = 0;
            foreach (Connection connection in extractedConnections.Where(x => x.CreatedDate > cutoffTime))
            {
                if (IsSuccessfulConnection(connection))
                {
                    successfulEstablishmentCount += 1;
                }
                else
                {
                    failedEstablishmentCount += 1;
                }
            }

            return new ConnectionStatisticsItem(successfulEstablishmentCount, failedEstablishmentCount);
        }

        /// <summary>
        /// A connection with no establishment date, even one that has not failed yet, is counted as
        /// failed.
        /// </summary>
        private static bool IsSuccessfulConnection(Connection connection)
        {
            return connection.EstablishmentDate.HasValue && connection.ConnectionFailureLog == null;
        }

        private static void EnrichDeliveryGroupsWithApplications(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            // Flattens every application into one tuple per desktop-group link, resolving the
            // delivery group by DesktopGroupId and storing null when the snapshot has no such
            // group.
            List<(string DeliveryGroupId, Application application, string DesktopGroupId, DeliveryGroup DeliveryGroupObject)> appsAndDeliveryGroups =
                monitorSnapshot.Applications.Values.SelectMany(x =>
                    x.DesktopGroups.Select(dg =>
                        (DeliveryGroupId: dg.Id, application: x, dg.DesktopGroupId, DeliveryGroupObject: deliverySnapshot.DeliveryGroups.ContainsKey(dg.DesktopGroupId) ? deliverySnapshot.DeliveryGroups[dg.DesktopGroupId] : (DeliveryGroup)null)))
                    .ToList();

            // NumberOfApps is grouped by the link's Id, which can differ from the DesktopGroupId
            // used for the lookup above.
            appsAndDeliveryGroups.GroupBy(x => x.DeliveryGroupId)
                .Select(x => new { deliveryGroupId = x.Key, count = x.Count() })
                .Enrich(deliverySnapshot.DeliveryGroups, x => x.deliveryGroupId, (x, dg) => dg.NumberOfApps = x.count);

            appsAndDeliveryGroups.GroupBy(x => x.application.Id)
                .Select(x => new
                {
                    applicationId = x.Key,
                    totalSessionsCount = x.Select(y => y.application.Metadata
                        .FirstOrDefault(me => me.Name == $"Delta_DG_{y.DesktopGroupId}_TotalSessions")?.Data.AsInt()).FirstOrDefault(),
                    activeSessionsCount = x.Select(y => y.application.Metadata
                        .FirstOrDefault(me => me.Name == $"Delta_DG_{y.DesktopGroupId}_Sessions")?.Data.AsInt()).FirstOrDefault(),
                    deliveryGroups = x.Select(y => y.DeliveryGroupObject).ToList()
                })
                .Enrich(monitorSnapshot.Applications, x => x.applicationId, (x, ap) =>
                {
                    ap.ActiveSessionsCount = x.activeSessionsCount;
                    ap.TotalSessionsCount = x.totalSessionsCount;
                    // Links whose delivery group was not found are removed here, so the list holds
                    // only resolved groups.
                    ap.DeliveryGroups = x.deliveryGroups.Where(dg => dg != null).ToList();
                });
        }

        private void EnrichDeliveryGroupsWithMachineCounts(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot)
        {
            // GetMachineDesktopGroupId supplies the key, which is matched against the
            // delivery-group dictionary keys.
            IEnumerable<IGrouping<string, Machine>> machinesGroupedByDesktopGroup = monitorSnapshot.Machines.Values.GroupBy(GetMachineDesktopGroupId);

            machinesGroupedByDesktopGroup
                .Select(x => new
                {
                    desktopGroupId = x.Key,
                    activeMachinesCount = x.Count(y => y.SessionSupport == SessionSupport.Single && y.RegistrationState == RegistrationState.Registered),

                    registeredSingleUserMachines = x.Count(y => y.SessionSupport == SessionSupport.Single && y.RegistrationState == RegistrationState.Registered),
                    unregisteredSingleUserMachines = x.Count(y => y.SessionSupport == SessionSupport.Single && y.RegistrationState == RegistrationState.Unregistered),

                    registeredMultiUserMachines = x.Count(y => y.SessionSupport == SessionSupport.Multi && y.RegistrationState == RegistrationState.Registered),
                    unregisteredMultiUserMachines = x.Count(y => y.SessionSupport == SessionSupport.Multi && y.RegistrationState == RegistrationState.Unregistered),

                    registeredMachines = x.Count(y => y.RegistrationState == RegistrationState.Registered),
                    unregisteredMachines = x.Count(y => y.RegistrationState == RegistrationState.Unregistered)
                })
                .Enrich(
                        deliverySnapshot.DeliveryGroups,
                    deliveryGroup => deliveryGroup.desktopGroupId,
                    (deliveryGroupStatistic, deliveryGroup) =>
                    {
                        deliveryGroup.ActiveMachinesCount = deliveryGroupStatistic.activeMachinesCount;

                        deliveryGroup.RegisteredSingleUserMachines = deliveryGroupStatistic.registeredSingleUserMachines;
                        deliveryGroup.UnregisteredSingleUserMachines = deliveryGroupStatistic.unregisteredSingleUserMachines;

                        deliveryGroup.RegisteredMultiUserMachines = deliveryGroupStatistic.registeredMultiUserMachines;
                        deliveryGroup.UnregisteredMultiUserMachines = deliveryGroupStatistic.unregisteredMultiUserMachines;

                        deliveryGroup.RegisteredMachines = deliveryGroupStatistic.registeredMachines;
                        deliveryGroup.UnregisteredMachines = deliveryGroupStatistic.unregisteredMachines;
                    });
        }
    }
}
