/*
 * Builds a combined snapshot from one collected monitor snapshot. It loads resource locations,
 * delivery groups, catalogs and cloud connector data in parallel, then narrows the delivery groups
 * by the catalog client's breakdown filter. It then rekeys and reduces the monitor records and
 * runs a fixed chain of enrichment and aggregation steps. A successful run is stored in
 * LastSnapshot and cachedDeliveryGroups. On failure, a LastSnapshot no older than
 * maxSnapshotAgeMinutes is returned instead of the error. Provider log entries are queued through
 * an OnInvokeEnd handler that is attached only for the duration of the call.
 */
using ObviNex.API;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using ObviNex.API.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {

        /// <summary>
        /// Any error in loading or aggregation reaches the outer catch. That catch either returns
        /// the previous snapshot or rethrows.
        /// </summary>
        public async Task<ObviNexSnapshot> Snapshot(DataCollectedEventArgs<MonitorSnapshot> CollectedData)
        {
            try
            {
                HandleDataCollected(CollectedData);
                // The monitor snapshot's dictionaries are replaced in place below, and this same
                // object becomes the Monitor part of the result.
                MonitorSnapshot monitorSnapshot = (MonitorSnapshot)CollectedData.Snapshot;
                // Both start empty. The closure's loaders fill them, and the enrichment steps
                // below add to them.
                LocationSnapshot locationSnapshot = new LocationSnapshot { };
                DeliverySnapshot deliverySnapshot = new DeliverySnapshot { };

                if (providerLogEnabled)
                {
                    // The matching unsubscribe is in the finally block, so the handler is removed
                    // on success, on fallback and on rethrow alike.
                    collectorOptions.OnInvokeEnd += QueueLogEntry;
                }

                // The delivery group request starts before the parallel loads and is keyed by Id.
                // It is shared through the closure and awaited again below, so it is only fetched
                // once.
                var deliverygroups = HelperExtensions.TraceError(HelperExtensions.ToDictionaryAsync(lazyMonitorClient.Value.GetDeliveryGroupsAsync(httpDecorator), y => y.Id), "DeliveryGroups");
                // The closure is the shared state for the parallel loaders. Its Filter is set only
                // after they finish, and is used only by the group filtering below.
                var closure = new CollectionClosure { Owner = this, Locations = locationSnapshot, Delivery = deliverySnapshot, DeliveryGroupsTask = deliverygroups };
                List<Func<Task>> functions = new List<Func<Task>>
                {
                    closure.LoadResourceLocations,
                    closure.GetDeliveryGroupsTask,
                    closure.RefreshCatalogs
                };

                // Only one of the two cloud connector loads is added: directly, or through the
                // connector lookup, which the first such request fills.
                if (connectionBreakdownsMatch && !snapshotBuilder.IsLoading)
                {
                    functions.Add(closure.RefreshCloudConnectors);
                }
                else
                {
                    functions.Add(closure.RefreshLocationData);
                }

                // execute all.
                await Task.WhenAll(functions.Select(f => Task.Run(() => f())));

                //Full reload detection of the change in DG
                var currentDeliveryGroups = await deliverygroups;
                // The filter must be set on the closure before IsDeliveryGroupIncluded runs in the
                // Where below.
                var filter = closure.Filter = lazyCatalogClient.Value.Report;
                // If the filter takes everything, or its subject is not delivery groups, the full
                // dictionary is used unchanged.
                if (!filter.TakesAll && filter.FilterSubject == BreakdownFilterSubject.DeliveryGroups)
                {
                    // The change check is skipped when this collection is already a full reload. A
                    // detected change only requests a refresh, and this snapshot still proceeds
                    // with the data already loaded.
                    if (CollectedData.IsFullReload == false
                        && HasGroupChanges(currentDeliveryGroups))
                    {
                        lazyProviderMonitor.Value.Refresh();
                        apiLogger.Info($"Full data reload was triggered due to detected amendments in delivery groups");
                    }

                    // Only the groups whose id the breakdown's scope allows are kept.
                    deliverySnapshot.DeliveryGroups = currentDeliveryGroups.Values.Where(closure.IsDeliveryGroupIncluded).ToDictionary(y => y.Id);
                }
                else
                {
                    // The fetched dictionary itself is used, not a copy, so it is the same object
                    // later kept in cachedDeliveryGroups.
                    deliverySnapshot.DeliveryGroups = currentDeliveryGroups;
                }

                //Stats
                monitorSnapshot.AppInstancesHttpCallsStat = httpDecorator.Stats[EntityType.ApplicationInstances];
                // The call counters are read only after every parallel load has finished, so they
                // include those requests.
                monitorSnapshot.ApplicationsHttpCallsStat = httpDecorator.Stats[EntityType.Applications];
                monitorSnapshot.MachinesHttpCallsStat = httpDecorator.Stats[EntityType.Computers];
                monitorSnapshot.SessionsHttpCallsStat = httpDecorator.Stats[EntityType.Sessions];
                monitorSnapshot.UsersHttpCallsStat = httpDecorator.Stats[EntityType.Users];
                monitorSnapshot.ConnectionFailureLogHttpCallsStat = httpDecorator.Stats[EntityType.ConnectionFailureLogs];
                monitorSnapshot.ConnectionsHttpCallsStat = httpDecorator.Stats[EntityType.Connections];
                locationSnapshot.ResourceLocationsHttpCallsStat = httpDecorator.Stats[EntityType.ResourceLocations];
                locationSnapshot.CloudConnectorsHttpCallsStat = httpDecorator.Stats[EntityType.CloudConnectors];
                deliverySnapshot.CatalogsHttpCallsStat = httpDecorator.Stats[EntityType.Catalogs];
                deliverySnapshot.DeliveryGroupsHttpCallsStat = httpDecorator.Stats[EntityType.DeliveryGroups];

                // Each step below overwrites this label first, so an error log names the step that
                // was running when it failed.
                string stage = string.Empty;
                try
                {
                    // Each Name group keeps its record with the latest CreatedDate, keyed by the
                    // machine id as the failure counter and the enrichment steps look it up.
                    stage = "filtering to only the latest out of each computer record.";
                    //Filtering Machine records so that only latest record of each machine is saved
                    monitorSnapshot.Machines = monitorSnapshot.Machines.Values
                        .GroupBy(computer => computer.Name) // Group by hostname
                        .Select(group => group.OrderByDescending(computer => computer.CreatedDate).First()) // Select the latest machine
                        .ToDictionary(computer => computer.Id.ToString());

                    stage = "creating applications dictionary";
                    // Keyed by the application id, as the instance statistics look it up.
                    monitorSnapshot.Applications = monitorSnapshot.Applications.Values.ToDictionary(y => y.Id.ToString());

                    stage = "creating ConnectionFailureLogs dictionary";
                    // ToDictionary throws on a repeated Id. The catch below logs that under this
                    // stage and rethrows it.
                    monitorSnapshot.ConnectionFailureLogs = monitorSnapshot.ConnectionFailureLogs.Values.ToDictionary(c => c.Id);

                    stage = "handling unassigned machines";
                    // This runs after the machine reduction, so it works on at most one record per
                    // machine name.
                    UpdateUnassignedGroup(deliverySnapshot, monitorSnapshot);


                    stage = "creating deduplicated application instances dictionary";
                    // Instances are deduplicated before they are keyed by Id.
                    monitorSnapshot.AppInstances = ApplicationInstanceFilters.RemoveDuplicateInstances(monitorSnapshot.AppInstances.Values).ToDictionary(y => y.Id);

                    // This runs only after machines, applications, failure logs and instances have
                    // been rekeyed, so its lookups use the new keys.
                    stage = "associating entities";
                    //Associating entities
                    EnrichSnapshots(deliverySnapshot, locationSnapshot, monitorSnapshot);


                    stage = "grouping connection failures by desktop group id.";
                    //Grouping connection failures by desktop group id.
                    var startTime = DateTime.UtcNow.AddHours(-1);

                    // The window is the last hour. For example, at 12:00 UTC, failures from 11:00
                    // onward are counted against the reduced Machines dictionary. The per-group
                    // counts are later passed to the delivery group session step.
                    Dictionary<string, int> connectionFailureRecordsByDesktopGroup = MachineFailureCounter.CountFailuresByDesktopGroup(monitorSnapshot.ConnectionFailureLogs.Values, monitorSnapshot.Machines, startTime, defaultGroupId);
                    //Only Active Sessions
                    stage = "filter out non active sessions";
                    // Inactive sessions are dropped before any session aggregation. The machine
                    // and delivery group session figures below therefore count active sessions
                    // only.
                    monitorSnapshot.Sessions = monitorSnapshot.Sessions.Where(s => s.Value.IsSessionActive == true).ToDictionary(y => y.Key, y => y.Value);

                    //Extensive
                    if (connectionBreakdownsMatch)
                    {
                        stage = "user extraction from application instance";
                        // Users are built only when connection breakdowns match, the same
                        // condition that chose the direct cloud connector load above.
                        BuildUsers(monitorSnapshot);
                    }

                    // One timestamp is taken for both connection aggregations, so the delivery
                    // group and machine figures share the same reference time.
                    DateTimeOffset aggregationTime = DateTimeOffset.UtcNow;

                    //Aggregations
                    ////Application instance Aggregation on computer level
                    stage = "application instance aggregation on machine level";
                    // The application instance aggregations run first, and the session, machine
                    // and connection aggregations follow in a fixed order.
                    EnrichMachineStatistics(monitorSnapshot);

                    ////Application instance aggregation on session level
                    stage = "application instance aggregation on session level";
                    EnrichSessionStatistics(monitorSnapshot);

                    ////Application instance aggregation on application level
                    stage = "application instance aggregation on application level";
                    EnrichApplicationStatistics(monitorSnapshot);

                    ////Session aggregation on computer level
                    stage = "session aggregation on computer level";
                    EnrichMachinesWithSessions(monitorSnapshot);

                    ////Session aggregation on desktop group
                    stage = "session aggregation on delivery group level";
                    // This consumes the failure counts computed above.
                    EnrichDeliveryGroupsWithSessions(deliverySnapshot, monitorSnapshot, connectionFailureRecordsByDesktopGroup);

                    ////Machine aggregation on desktop group
                    stage = "macine aggregation on delivery group level";
                    EnrichDeliveryGroupsWithMachineCounts(deliverySnapshot, monitorSnapshot);

                    ////Connection aggregation on desktop group
                    stage = "connection aggregation on delivery group level";
                    EnrichDeliveryGroupsWithConnections(deliverySnapshot, monitorSnapshot, aggregationTime);

                    ////Desktop group and application aggregation
                    stage = "application-delivery group aggregations";
                    EnrichDeliveryGroupsWithApplications(deliverySnapshot, monitorSnapshot);

                    ////Connection aggregation on computer
                    stage = "connection aggregation on computer level";
                    EnrichMachinesWithConnections(monitorSnapshot, aggregationTime);
                }
                catch (Exception e)
                {
                    apiLogger.Error($"Error while aggregating obvinex data - {stage}", e);
                    // The rethrow goes to the outer catch, which may still return an earlier
                    // snapshot.
                    throw;
                }

                // Time comes from the collection's last successful timestamp in UTC. The fallback
                // below measures age from this value.
                ObviNexSnapshot newCloudSnapshot = new ObviNexSnapshot
                {
                    Sites = (List<ObviNex.API.Model.Site>)Sites,
                    Location = locationSnapshot,
                    Delivery = deliverySnapshot,
                    Monitor = monitorSnapshot,
                    Time = CollectedData.LastSuccessfulSnapshotTimestamp.Value.UtcDateTime
                };

                // Queued log entries are flushed together with the finished snapshot. The failure
                // path flushes them with null instead.
                FlushLogEntries(newCloudSnapshot);
                // LastSnapshot is replaced only after a complete build, so a failed run leaves the
                // previous one available for fallback.
                LastSnapshot = newCloudSnapshot;

                // The stored dictionary is the unfiltered one fetched this run.
                cachedDeliveryGroups = currentDeliveryGroups;

                return newCloudSnapshot;
            }
            catch (Exception)
            {
                FlushLogEntries(null);
                // For example, with maxSnapshotAgeMinutes set to 15, a last snapshot stamped 10
                // minutes ago is returned. At 20 minutes, or with no last snapshot at all, the
                // original exception is rethrown.
                if (LastSnapshot != null && (DateTime.UtcNow - LastSnapshot.Time).TotalMinutes <= maxSnapshotAgeMinutes)
                {
                    apiLogger.Warn(string.Format("Returning last snapshot from time {0}", LastSnapshot?.Time));
                    return LastSnapshot;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                if (providerLogEnabled)
                {
                    // This removes the handler added at the start, so repeated calls do not stack
                    // up handlers.
                    collectorOptions.OnInvokeEnd -= QueueLogEntry;
                }
            }
        }
    }
}
