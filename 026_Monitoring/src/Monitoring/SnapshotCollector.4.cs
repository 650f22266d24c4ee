/*
 * Links the entities of one collection cycle to each other and passes each monitor sample on as a
 * combined snapshot with logged statistics. RunCollectionAsync loads the sites, subscribes
 * OnMonitorDataCollected to the lazily created provider monitor and starts it. Each sample is
 * turned into a combined snapshot by Snapshot, reported to eventsLogger as statistics, failure or
 * error, and raised again through MonitorDataCollected. EnrichSnapshots attaches delivery groups,
 * catalogs and resource locations to machines, cloud connectors and catalogs. ClientFactory builds
 * delivery group and catalog clients that span all sites and need Sites loaded first, plus
 * breakdown and scheduler clients.
 */
using Cloud.Obrotro.Monitor.Model;
using ObviNex.API;
using ObviNex.API.Clients;
using ObviNex.API.MonitorData;
using ObviNex.API.Settings;
using ObviNex.API.HttpCallDecorators;
using WelteRel.API.Models;
using log4net;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Reflection;



namespace Monitoring
{
    internal partial class SnapshotCollector
    {        
        private void EnrichSnapshots(DeliverySnapshot deliverySnapshot, LocationSnapshot locationSnapshot, MonitorSnapshot monitorSnapshot)
        {
            // These two labels are updated before each step, so the catch block's log names the
            // entity and action that were running when the exception was thrown.
            string entityType = "";
            string actionType = "";
            try
            {    
                entityType = "machine";
                foreach (var machine in monitorSnapshot.Machines.Values)
                {
                    actionType = "delivery groups";
                    // The group id comes from GetSafeDesktopGroupId with defaultGroupId, the same
                    // rule GetMachineDesktopGroupId uses.
                    machine.DeliveryGroup = deliverySnapshot.DeliveryGroups.Lookup(machine.GetSafeDesktopGroupId(defaultGroupId));
                    actionType = "catalogs";
                    machine.CatalogDescriptor = deliverySnapshot.Catalogs.Lookup(machine.CatalogId.ToString());  
                }

                entityType = "cloud connector";
                actionType = "resource location";
                foreach (var cloudConnector in locationSnapshot.CloudConnectors.Values)
                {
                    // Connectors with a null or empty location are skipped and keep whatever
                    // ResourceLocation they already had.
                    if (!string.IsNullOrEmpty(cloudConnector.location))
                    {
                        cloudConnector.ResourceLocation =  locationSnapshot.ResourceLocations.Lookup(cloudConnector.location);                       
                    }
                }

                entityType = "resource location";
                // ToDictionary throws if two resource locations share a name ignoring case, such
                // as "East" and "east", or if a name is null; the failure is logged under this
                // entity and action.
                actionType = "index by name";
                // Index by name for Zone enrichment
                var locationsByName = locationSnapshot.ResourceLocations.Values.ToDictionary(loc => loc.name, StringComparer.OrdinalIgnoreCase);

                entityType = "catalogs";
                actionType = "resource location";
                // Enrich catalogs with resource locations
                foreach (var catalog in deliverySnapshot.Catalogs.Values)
                {
                    // The zone name is matched ignoring case, so a catalog zone "east" resolves to
                    // a location named "East"; catalogs without a zone name are left unchanged.
                    if (!string.IsNullOrEmpty(catalog.ZoneName))
                    {
                        catalog.ResourceLocation = locationsByName.Lookup(catalog.ZoneName);
                    }
                }

            }
            catch (Exception ex)
            {
                apiLogger.Error($"Error enriching entity {(entityType)}. Action on {(actionType)}", ex);
                // A bare throw rethrows with the original stack trace, so callers still see the
                // enrichment failure after it is logged.
                throw;
            }
        }

        private string GetMachineDesktopGroupId(Machine machine)
        {
            return machine.GetSafeDesktopGroupId(defaultGroupId);
        }

        private string GetSessionDesktopGroupId(Session session)
        {
            // A session with no machine yields an empty string instead of null.
            return session.Machine?.GetSafeDesktopGroupId(defaultGroupId) ?? string.Empty;
        }

        #region Core Functions
        
        /// <summary>   
        /// Loads the sites after acquiring a token.
        /// </summary>
        private async Task InitializeAsync()
        {         
            var token = await collectorOptions.GetToken();
            // Sites is stored on the instance, and ClientFactory checks it before building
            // per-site clients.
            Sites = await collectionClient.GetSitesAsync(httpDecorator);
        }

        public async Task<DataSet<ObviNex.API.Model.Site>> GetSites()
        {
            await InitializeAsync();
            return Sites;
        }

        // Start data collection
        public async Task RunCollectionAsync()
        {
            // Sites must be loaded before Start, because the catalog and delivery group clients
            // built by ClientFactory throw while Sites is null. Subscribing before Start means the
            // first sample is not missed.
            await InitializeAsync();
            lazyProviderMonitor.Value.SampleCollected += OnMonitorDataCollected;
            lazyProviderMonitor.Value.Start();
        }
        #endregion

        /// <summary>
        /// As an async void event handler, any exception it let escape could not reach the monitor
        /// that raised the event. The catch block therefore reports the error and still notifies
        /// subscribers.
        /// </summary>
        private async void OnMonitorDataCollected(object sender, DataCollectedEventArgs<MonitorSnapshot> e)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var snapshot = await Snapshot(e);
                stopwatch.Stop();
                // The reported duration adds this handler's processing time to the sample's own
                // duration; for example, 4 s of collection plus 0.3 s here gives 4.3 s.
                var duration = e.Duration + stopwatch.Elapsed;
                var monitor = snapshot.Monitor;
                var delivery = snapshot.Delivery;
                var location = snapshot.Location;
                if (e.IsLastSnapshotSuccessful)
                {
                    eventsLogger.ReportStatistics(e.IsFullReload, duration, monitor.Machines.Count, monitor.Sessions.Count, monitor.Applications.Count, monitor.AppInstances.Count, monitor.ConnectionFailureLogs.Count, delivery.DeliveryGroups.Count, delivery.Catalogs.Count, location.CloudConnectors.Count, location.ResourceLocations.Count);
                }
                else
                {
                    // On failure the counts are still reported, together with the last successful
                    // timestamp in UTC, which is null if no snapshot has succeeded yet.
                    eventsLogger.ReportFailure(e.IsFullReload, duration, e.LastSuccessfulSnapshotTimestamp?.UtcDateTime, monitor.Machines.Count, monitor.Sessions.Count, monitor.Applications.Count, monitor.AppInstances.Count, monitor.ConnectionFailureLogs.Count, delivery.DeliveryGroups.Count, delivery.Catalogs.Count, location.CloudConnectors.Count, location.ResourceLocations.Count, e.Exception);
                }
                // Subscribers receive the sample's own success flag, timestamp, exception and
                // reload kind, paired with the combined snapshot.
                MonitorDataCollected?.Invoke(this, new DataCollectedEventArgs<ObviNexSnapshot>(snapshot, e.IsLastSnapshotSuccessful, e.LastSuccessfulSnapshotTimestamp, duration, e.Exception, e.IsFullReload));
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                var duration = e.Duration + stopwatch.Elapsed;
                eventsLogger.ReportError(e.IsFullReload, duration, ex);
                // When processing fails here, subscribers get an empty snapshot marked
                // unsuccessful, with no last-success timestamp and the exception from this
                // handler.
                MonitorDataCollected?.Invoke(this, new DataCollectedEventArgs<ObviNexSnapshot>(new ObviNexSnapshot(), false, null, duration, ex, e.IsFullReload));
            }
        }

        /// <summary>
        /// The owner fills these public fields before calling the Create methods, and each call
        /// builds a new client from them.
        /// </summary>
        private sealed class ClientFactory
        {
            public SnapshotCollector collector;
            public IHttpCallLogger apiClient;
            public IHttpCallDecorator decorator;
            public BreakdownSettings breakdownSettings;
            public IMonitorReporter telemetry;
            public MonitorDataSchedulerConfig schedulerConfig;
            public int reloadCount;
            public DataCollectionFaultsState faultsState;

            internal IDeliveryGroupQueries CreateDeliveryGroupClient()
            {
                if (collector.Sites == null)
                {
                    throw new InvalidOperationException("Sites must be initialized before accessing delivery group client. Call Start() or GetSites() first.");
                }
                // Sites is copied with ToList when the client is built, and a DeliveryGroupClient
                // is created through the lambda for each site id.
                return new MultiSiteDeliveryGroupClient(collector.Sites.ToList(), siteId => new DeliveryGroupClient(collector.eventsLogger, apiClient, collector.collectorOptions, siteId));
            }

            internal ICatalogClient CreateCatalogClient()
            {
                if (collector.Sites == null)
                {
                    throw new InvalidOperationException("Sites must be initialized before accessing catalog client. Call Start() or GetSites() first.");
                }
                return new MultiSiteCatalogClient(collector.Sites.ToList(), siteId => new SiteCatalogClient(collector.eventsLogger, apiClient, collector.collectorOptions, siteId));
            }

            internal IReportSource CreateBreakdownClient()
            {
                // Reading lazyMonitorClient.Value here creates the monitor client if it does not
                // exist yet.
                return new BreakdownManager(collector.lazyMonitorClient.Value, decorator, new BreakdownFilterProvider(), breakdownSettings);
            }

            internal IDataCollector CreateMonitorClient()
            {
                // Reading lazyCatalogClient.Value creates the catalog client, which throws if
                // Sites has not been loaded.
                return new MonitorDataScheduler(telemetry, collector.reportClient, collector.lazyCatalogClient.Value, collector.httpDecorator, schedulerConfig, reloadCount, faultsState);
            }
        }
    }
}
