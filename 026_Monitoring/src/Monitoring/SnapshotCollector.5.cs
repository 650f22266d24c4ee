/*
 * Builds a monitoring snapshot by getting a token, loading the site list, and then running four
 * report queries for machines, applications, application instances and sessions. The report calls
 * are timed, and their results are combined into a MonitorSnapshot. Success or failure is wrapped
 * in event args and handed to Snapshot. A nested closure class holds the location, delivery and
 * filter state that its loaders share with the owning collector.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ObviNex.API;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        internal async Task<ObviNexSnapshot> CollectSnapshotAsync(int index)
        {
            // The token and site calls run before the try block, so an exception from either
            // reaches the caller and is not reported through Snapshot.
            await collectorOptions.GetToken();

            Sites = await collectionClient.GetSitesAsync(httpDecorator);

            // Timing starts after Sites is loaded, so the elapsed time covers only the report
            // queries.
            var stopwatch = Stopwatch.StartNew();

            try
            {
                var context = lazyCatalogClient.Value.Report;

                // Each query is awaited before the next one starts, and each receives the same
                // index and faultsState.
                var machines = await reportClient.GetMachinesAsync(httpDecorator, context, index, faultsState);
                var applications = await reportClient.GetApplicationsAsync(httpDecorator, index, faultsState);
                var appInstances =
                    await reportClient.GetApplicationInstancesAsync(httpDecorator, context, index, faultsState);
                var sessions = await reportClient.GetSessionsAsync(httpDecorator, context, index, faultsState);

                stopwatch.Stop();

                var monitor = new MonitorSnapshot
                {
                    AppInstances = appInstances,
                    Sessions = sessions,
                    Applications = applications,
                    Machines = machines
                };

                return await Snapshot(new DataCollectedEventArgs<MonitorSnapshot>(monitor, true,
                    DateTimeOffset.UtcNow, stopwatch.Elapsed, null, false));
            }
            catch (Exception ex)
            {
                // On failure Snapshot receives an empty MonitorSnapshot, a false success flag, no
                // timestamp, and the caught exception.
                stopwatch.Stop();

                return await Snapshot(new DataCollectedEventArgs<MonitorSnapshot>(new MonitorSnapshot(),
                    false, null, stopwatch.Elapsed, ex, false));
            }
        }

        private sealed partial class CollectionClosure
        {
            public LocationSnapshot Locations;

            public Task<System.Collections.Generic.Dictionary<string, DeliveryGroup>> DeliveryGroupsTask;

            public DeliverySnapshot Delivery;

            public BreakdownScopeFilter Filter;

            public SnapshotCollector Owner;

            internal async Task LoadResourceLocations()
            {
                // The resulting dictionary is keyed by each location's id.
                Locations.ResourceLocations = await Owner.collectionClient
                    .GetResourceLocationsAsync(Owner.httpDecorator)
                    .ToDictionaryAsync(location => location.id)
                    .TraceError("ResourceLocations");
            }

            internal Task GetDeliveryGroupsTask()
            {
                return DeliveryGroupsTask;
            }

            /// <summary>
            /// Inclusion depends only on whether Filter allows the group's Id.
            /// </summary>
            internal bool IsDeliveryGroupIncluded(DeliveryGroup deliveryGroup)
            {
                return Filter.IsScopeAllowed(deliveryGroup.Id);
            }
        }
    }
}
