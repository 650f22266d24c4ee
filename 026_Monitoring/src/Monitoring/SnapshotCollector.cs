/*
 * Builds the clients that collect monitoring snapshots and records per-request API log entries,
 * writing them out as one debug message per snapshot. The constructor sets up a shared
 * ClientFactory and wraps four of its create methods in Lazy, so each of those clients is built on
 * first use, while the cloud platform client and the report collector are built at once. Log
 * entries arrive through QueueLogEntry, possibly from several threads, and FlushLogEntries drains
 * them, filling in how many items of each entity the new snapshot holds. Stop detaches the data
 * handler from the provider monitor and stops it.
 */
using ObviNex.API;
using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;
using ObviNex.API.Settings;
using WelteRel.API.Models;
using WelteRel.API.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Monitoring
{
	internal partial class SnapshotCollector
	{
		private static readonly log4net.ILog apiLogger = log4net.LogManager.GetLogger("ObviNex.API");
		private static readonly log4net.ILog providerLogger = log4net.LogManager.GetLogger("ObviNex.API.Provider");
		/// <summary>
		/// A concurrent bag, so requests running in parallel can queue entries without locking;
		/// draining it gives no guaranteed order.
		/// </summary>
		private readonly ConcurrentBag<APILogEntry> apiLogEntries = new ConcurrentBag<APILogEntry>();
		private readonly bool providerLogEnabled;
		private readonly IMonitorReporter eventsLogger;
		private AuthenticationClient collectorOptions;
		private readonly IHttpCallDecorator httpDecorator;
		private readonly DataCollectionFaultsState faultsState;
		private CloudPlatformClient collectionClient;
		private readonly Lazy<IDeliveryGroupQueries> lazyMonitorClient;
		private readonly Lazy<ICatalogClient> lazyDeliveryClient;
		private MonitorDataCollector reportClient;
		private int maxSnapshotAgeMinutes;
		private readonly Lazy<IDataCollector> lazyProviderMonitor;
		private readonly Lazy<IReportSource> lazyCatalogClient;
		private readonly ICloudConnectorCache snapshotBuilder;
		private readonly bool connectionBreakdownsMatch;

		private Dictionary<string, DeliveryGroup> cachedDeliveryGroups = new Dictionary<string, DeliveryGroup>();
		private readonly string defaultGroupId;

		public event EventHandler<DataCollectedEventArgs<ObviNexSnapshot>> MonitorDataCollected;

		public DataSet<Site> Sites { get; private set; }
		public ObviNexSnapshot LastSnapshot { get; private set; }
		public MonitorDataQueryURLFactory ODataUriFactory { get; private set; }

		public SnapshotCollector(
			IMonitorReporter dataCollectorEventsLogger,
			IHttpCallLogger httpCallLogger,
			AuthenticationClient resourceAccessor,
			IHttpCallDecorator httpCallDecorator,
			MonitorDataSchedulerConfig monitorDataSchedulerConfig,
			int monitorApiTimeoutMins,
			DataCollectionFaultsState dataCollectionFaultsState,
			string apiHost,
			string region,
			bool useCustomerBasedURI,
			BreakdownSettings breakdownSettings,
			string scheduleBasedDataCollectionEntityName)
		{
			var factory = new ClientFactory();
			factory.apiClient = httpCallLogger;
			factory.decorator = httpCallDecorator;
			factory.breakdownSettings = breakdownSettings;
			factory.telemetry = dataCollectorEventsLogger;
			factory.schedulerConfig = monitorDataSchedulerConfig;
			factory.reloadCount = monitorApiTimeoutMins;
			factory.faultsState = dataCollectionFaultsState;
			// The factory keeps a reference back to this collector, so the clients it creates can
			// reach this instance.
			factory.collector = this;

			// Read from the registry, and 10 minutes when the value is absent.
			this.maxSnapshotAgeMinutes = RegistryHelper.GetRegistryValueData<int>("SnapshotCacheTimeoutMinutes", 10);

			this.eventsLogger = dataCollectorEventsLogger ?? throw new ArgumentNullException(nameof(dataCollectorEventsLogger));
			this.collectorOptions = resourceAccessor;
			this.httpDecorator = httpCallDecorator;
			this.faultsState = dataCollectionFaultsState;

			ODataUriFactory = new MonitorDataQueryURLFactory();
			// A null or empty region leaves the factory's own default region in place.
			if (string.IsNullOrEmpty(region) == false)
				ODataUriFactory.Region = region;
			ODataUriFactory.UseCustomerBasedURI = useCustomerBasedURI;

			this.collectionClient = new CloudPlatformClient(dataCollectorEventsLogger, httpCallLogger, this.collectorOptions);
			this.reportClient = new MonitorDataCollector(dataCollectorEventsLogger, httpCallLogger, this.collectorOptions, apiHost, this.ODataUriFactory, null);

			this.lazyMonitorClient = new Lazy<IDeliveryGroupQueries>(factory.CreateDeliveryGroupClient);
			this.lazyDeliveryClient = new Lazy<ICatalogClient>(factory.CreateCatalogClient);
			this.lazyCatalogClient = new Lazy<IReportSource>(factory.CreateBreakdownClient);
			this.snapshotBuilder = new SnapshotBuilder(this.collectionClient, breakdownSettings);

			// True when no breakdown settings are given, or when the current connection breakdown
			// is the first configured one. First() throws if settings are given with an empty
			// ConnectionBreakdowns.
			this.connectionBreakdownsMatch = breakdownSettings == null || breakdownSettings.CurrentConnectionBreakdown == breakdownSettings.ConnectionBreakdowns.First();

			// Any non-zero registry value turns provider logging on, and a missing value (0)
			// leaves it off.
			this.providerLogEnabled = Convert.ToBoolean(RegistryHelper.GetRegistryValueData<int>("EnableProviderLog", 0));
			this.lazyProviderMonitor = new Lazy<IDataCollector>(factory.CreateMonitorClient);

			this.defaultGroupId = scheduleBasedDataCollectionEntityName;
		}

		public void Stop()
		{
			// Reading Value creates the provider monitor if it was never used, so Stop always has
			// an instance to unhook and stop.
			lazyProviderMonitor.Value.SampleCollected -= OnMonitorDataCollected;
			lazyProviderMonitor.Value.Stop();
		}

		private void QueueLogEntry(APILogEntry entityInfo)
		{
			if (entityInfo != null)
			{
				// Called before the entry is queued, so it is already prepared when
				// FlushLogEntries reads it.
				entityInfo.ReadEntityFromUrl();
				apiLogEntries.Add(entityInfo);
			}
		}

		private void FlushLogEntries(ObviNexSnapshot newSnapshot)
		{
			// With nothing queued, no debug message is written at all.
			if (apiLogEntries.Any() == false)
			{
				return;
			}

			var builder = new StringBuilder();

			// Entries queued by other threads while this loop runs are taken too, so they land in
			// this snapshot's message.
			while (apiLogEntries.IsEmpty == false)
			{
				if (apiLogEntries.TryTake(out var item))
				{
					// Any Retrieved value already on the entry is replaced by the count from the
					// new snapshot.
					item.Retrieved = GetEntityCount(item.Entity, newSnapshot);

					builder
						.Append(FormatField("Entity", item.Entity))
						.Append(FormatField("Time", item.Time))
						.Append(FormatField("DurationInMS", item.DurationInMS))
						.Append(FormatField("ResponseSize", item.ResponseSize))
						.Append(FormatField("Retrieved", item.Retrieved))
						.Append(FormatField("Success", item.Success))
						.Append(FormatField("Total", item.Total))
						.Append(FormatField("Uri", item.Uri))
						.Append(FormatField("ErrorMessage", item.ErrorMessage))
						.Append(FormatField("HttpStatusCode", item.HttpStatusCode))
						.Append(FormatField("IsThrottlingError", item.IsThrottlingError))
						;

					// Each entry becomes one line of the message.
					builder.AppendLine();
				}
			}

			providerLogger.Debug(builder.ToString());
		}

		/// <summary>
		/// Maps an entity name to the size of the matching collection in the snapshot. A null
		/// snapshot or an unknown name gives 0; for example "Catalogs" returns
		/// snapshot.Delivery.Catalogs.Count.
		/// </summary>
		private static int GetEntityCount(string entityName, ObviNexSnapshot snapshot)
		{
			if (snapshot == null)
			{
				return 0;
			}

			switch (entityName)
			{
				case "Machines":
					return snapshot.Monitor.Machines.Count;
				case "DeliveryGroups":
					return snapshot.Delivery.DeliveryGroups.Count;
				case "CloudConnectors":
					return snapshot.Location.CloudConnectors.Count;
				case "ResourceLocations":
					return snapshot.Location.ResourceLocations.Count;
				case "Catalogs":
					return snapshot.Delivery.Catalogs.Count;
				case "Applications":
					return snapshot.Monitor.Applications.Count;
				case "ApplicationInstances":
					return snapshot.Monitor.AppInstances.Count;
				default:
					return 0;
			}
		}


		/// <summary>
		/// A null value drops the field entirely. Otherwise FormatField("Success", true) gives
		/// "Success=True, ", so each line ends with a trailing ", ".
		/// </summary>
		private static string FormatField(string infoLabel, object infoValue)
		{
			return infoValue != null ? $"{infoLabel}={infoValue}, " : string.Empty;
		}
	}
}
