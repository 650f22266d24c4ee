/*
 * Turns the local cluster node's monitoring duties on and off as the role is assigned and removed.
 * Activation subscribes to this node's partition assignment records, registers the metrics
 * aggregator and two correlation jobs with the task scheduler, starts partition syncing and
 * auto-connect, and exposes two named services on the local node. The first snapshot of
 * assignments and every later dispatched change become save or delete change events. These events
 * first adjust the connection logger's data-source counters and are then handed to the partitioned
 * repository adapter. Deactivation undoes these steps and deletes this node's assignment records.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigurationService;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.Services;

#endregion

namespace ZalriVio.ClusterMonitor {
	public class MonitoringRoleActivationHandler : BaseRoleActivationHandler {
		#region Data

		/// <summary>
		/// Every instance shares the same named "ClusterMonitor" logger.
		/// </summary>
		ILog logger = LogManager.GetLogger("ClusterMonitor");
		private readonly MonitorCluster localNode;
		private readonly IPublicConfiguration publicConfiguration;
		private readonly IPartitionManager partitionManager;
		private readonly IPartitionedRepositoryTreeADapter partitionRepositoryAdapter;
		/// <summary>
		/// Stays null until the first activation, and is kept after deactivation disposes it.
		/// </summary>
		private DBRecordObservable partitionToRecordObserver;
		private readonly IInformationSourceManager informationSourceManager;
		private readonly ITaskScheduler taskScheuler;
		private readonly IRecordsDB recordsDB;
		private readonly IAggregationMetricsManager aggregationMetricsManager;
		private ILicenseRestrictionsOperations licenseRestrictionsService;
		private IUploaderDriver uploaderService;
		private readonly IConnectionsMetricsLogger connectionLogger;
		/// <summary>
		/// These two job fields act as "registered" markers: null means the job is not scheduled,
		/// so activation registers a job only when its field is null and deactivation clears the
		/// field.
		/// </summary>
		private EventsForCorrelationCleanupJob eventsForCorrelationCleanupJob;
		private ConnectionFailureSecurityCorrelationJob connectionFailureSecurityCorrelationJob;

		#endregion

		public MonitoringRoleActivationHandler(MonitorCluster cluster, IPartitionManager partitionManager, IPartitionedRepositoryTreeADapter treeAdpater,
			IPublicConfiguration puclicConfiguration, IInformationSourceManager informationSourceManager, IAggregationMetricsManager aggregationMetrixManager,
			ITaskScheduler taskSchedualer, IRecordsDB recordsDb) {
			localNode = cluster;
			partitionRepositoryAdapter = treeAdpater;
			publicConfiguration = puclicConfiguration;
			this.partitionManager = partitionManager;
			this.informationSourceManager = informationSourceManager;
			this.aggregationMetricsManager = aggregationMetrixManager;
			taskScheuler = taskSchedualer;
			this.recordsDB = recordsDb;
			// Resolved once through a null-conditional chain, so it can be null; the counter
			// updates and the counter reset both skip their work in that case.
			connectionLogger = informationSourceManager?.Engine?.AgentManager?.ConnectionsProvider?.MetricsLogger;
		}

		public override eRoleStatus ActivateRole(Guid roleAssignmentId) {
			// The base result is ignored, and this method returns Accepted whatever the base call
			// returned.
			var result = base.ActivateRole(roleAssignmentId);

			logger.Info("Activation Monitoring Role");

			subscribeToAssignmentRecords();

			initMetricProducers();

			partitionManager.SyncPartitions();

			informationSourceManager.EnableAutoConnect = true;

			activateLicenseRestrictionService();

			activateUploaderService();

			initializeCorrelationJobs();

			return eRoleStatus.Accepted;
		}

		private void initializeCorrelationJobs() {
			// Both correlation jobs are built with the same settings provider instance.
			var settingsProvider = new ConnectionFailureSecurityCorrelationSettingsProvider(ServiceDirector.GetService<IOrganizationSettingsComponent>());
			if (eventsForCorrelationCleanupJob == null) {
				eventsForCorrelationCleanupJob = new EventsForCorrelationCleanupJob(recordsDB, settingsProvider);
				taskScheuler.RegisterRepetetiveJob(eventsForCorrelationCleanupJob);
			}

			if (connectionFailureSecurityCorrelationJob == null) {
				connectionFailureSecurityCorrelationJob = new ConnectionFailureSecurityCorrelationJob(localNode, recordsDB, settingsProvider);
				taskScheuler.RegisterRepetetiveJob(connectionFailureSecurityCorrelationJob);
			}
		}

		private void activateLicenseRestrictionService() {
			// The direct cast throws InvalidCastException if the registered ISystem is not a
			// paConsoleEngine.
			var engine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
			// The service is published under a fixed name, and
			// deactivateLicenseRestrictionsService closes it by that same string, so the two must
			// match.
			licenseRestrictionsService = new LicenseRestrictionsOperations(engine.RestrictionsManager);
			// expose service
			IService serviceRef = localNode.LocalNode.CreateService<ILicenseRestrictionsOperations>(licenseRestrictionsService, "LicenseRestrictionsOperationsService");
		}

		private void activateUploaderService() {
			var repository = ServiceDirector.GetService<IHistoricalReportingFactory>();
			// As with the license service, the name passed to CreateService must equal the one
			// passed to CloseService on deactivation.
			uploaderService = new UploaderDriverService(repository.PacketManager);
			// expose service
			IService serviceRef = localNode.LocalNode.CreateService<IUploaderDriver>(uploaderService, "UploaderDriverService");
		}

		private void initMetricProducers() {
			// The aggregation metrics manager is itself the repeating job, and deactivation
			// removes this same instance from the scheduler.
			taskScheuler.RegisterRepetetiveJob(aggregationMetricsManager);
		}

		private void subscribeToAssignmentRecords() {
			// A new observer is built only when there is none or the existing one reports
			// Activated as false, so activating again while subscribed adds no second
			// subscription.
			if (!(partitionToRecordObserver != null && partitionToRecordObserver.Activated)) {
				// Create a resource descriptor for subscribing to the partition assignments of the local node
				var resDesc = new ResourceDescriptor("PartitionToRecord", RecordsDBQueryType.PropertyIndex) {
					IndexProperty = "NodeObjectGuid", Key = localNode.LocalNode.ID
				};

				// Register for the elements
				partitionToRecordObserver = localNode.GetRecordsDB().CreateRecordObservable(resDesc);

				// Set a descriptive owner name
				partitionToRecordObserver.Stats.Owner = "MonitorRole";

				// declare a snapshot handler
				partitionToRecordObserver.OnSnapshot(onInitialAssignmentsReady);

				// Install dispatch delegate
				partitionToRecordObserver.OnDispatch(onAssignmentsDispatched);

				// Ok, commit the observation request, this informs the data source to provide us 
				// with a list of the elements and to inform us if any further changes occur
				partitionToRecordObserver.Activate();
			}
		}

		private void applyAssignmentChanges(IList<paRecord> partitionRecords, ConnectionType currentAgentConnections) {
			// Every record in a snapshot counts as an addition; for example, three assignment
			// records become three Save events.
			var changeEvents = partitionRecords.Select(p => new AssignmentChangeEvent(new PartitionToRecordAccessor(p), RecordEventType.Save)).ToList();
			updateMetrixProducers(changeEvents, currentAgentConnections);
			partitionRepositoryAdapter.ApplyAssignmentChanges(changeEvents);
		}

		private void onAssignmentsReady(OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> buffer,
			ConnectionType currentAgentConnection) {
			var changeEvents = new List<AssignmentChangeEvent>();
			// Adds map to Save and removes map to Delete, in the order Run delivers them; the
			// update handler is null, so updated records produce no event. For example, two adds
			// and one remove give [Save, Save, Delete].
			buffer.Run(args => changeEvents.Add(new AssignmentChangeEvent(new PartitionToRecordAccessor(args.Record), RecordEventType.Save)),
				args => { changeEvents.Add(new AssignmentChangeEvent(new PartitionToRecordAccessor(args.Record), RecordEventType.Delete)); }, null);

			// Counters are adjusted from the same event list before the adapter applies it.
			updateMetrixProducers(changeEvents, currentAgentConnection);
			partitionRepositoryAdapter.ApplyAssignmentChanges(changeEvents);
		}

		// ReSharper disable once SuggestBaseTypeForParameter
		private void updateMetrixProducers(List<AssignmentChangeEvent> changeEvents, ConnectionType currentAgentConnection) {
			if (connectionLogger != null) {
				foreach (var agentToPartitionChange in changeEvents) {
					// The subject's ItemType, cast to int, is the data-source value the logger
					// counts under.
					int dataSources = (int)agentToPartitionChange.Subject.ItemType;

					// Only Save and Delete change counters; any other event type falls through
					// with no effect.
					switch (agentToPartitionChange.EventType) {
						case RecordEventType.Save:
							connectionLogger.IncrementDataSources(dataSources, currentAgentConnection);
							break;
						case RecordEventType.Delete:
							connectionLogger.DecrementDataSources(dataSources, currentAgentConnection);
							break;
					}
				}
			}
		}


		public override eRoleStatus DeActivateRole(Guid roleAssignmentId) {
			// Like activation, this ignores the base result and reports Removed.
			var result = base.DeActivateRole(roleAssignmentId);

			deActivateMonitoringRoles();

			return eRoleStatus.Removed;
		}

		private void deActivateMonitoringRoles() {
			partitionManager.StopSyncing();

			aggregationMetricsManager.Stop();

			var isRemoved = taskScheuler.Remove(aggregationMetricsManager);
			//Stop auto connection, this will also disconnect all.
			informationSourceManager.EnableAutoConnect = false;
			informationSourceManager.DisconnectAll(null, false);

			// The field keeps the disposed observer, and a later activation creates a replacement
			// only if that observer's Activated flag reads false.
			partitionToRecordObserver.Dispose();

			clearPartitionToPackedRecordDB();

			resetConnectionCounters();

			deactivateLicenseRestrictionService();

			deactiveUploaderService();

			deactiveSecurityCorrelationJobs();
		}

		private void deactiveSecurityCorrelationJobs() {
			// Only this last teardown step is guarded, so a scheduler failure here is logged
			// instead of escaping DeActivateRole.
			try {
				logger.Info("Stopping Security Correlation Jobs");
				if (eventsForCorrelationCleanupJob != null) {
					taskScheuler.Remove(eventsForCorrelationCleanupJob);
					// Clearing the field lets initializeCorrelationJobs create and register a
					// fresh job on the next activation.
					eventsForCorrelationCleanupJob = null;
					logger.Info("Stopped EventsForCorrelationCleanupJob");
				}

				if (connectionFailureSecurityCorrelationJob != null) {
					var removedSecurityCorrelationjob = taskScheuler.Remove(connectionFailureSecurityCorrelationJob);
					connectionFailureSecurityCorrelationJob = null;
					logger.Info("Stopped ConnectionFailureSecurityCorrelationJob");
				}
			} catch (Exception exception) {
				logger.Error("Error stopping Security Correlation Jobs", exception);
			}
		}

		private void resetConnectionCounters() {
			if (connectionLogger != null) {
				// Zeroes the data-source counts that updateMetrixProducers built up from
				// assignment events.
				connectionLogger.ResetDataSources();
			}
		}

		private void deactivateLicenseRestrictionService() {
			localNode.LocalNode.CloseService("LicenseRestrictionsOperationsService");
		}

		private void deactiveUploaderService() {
			localNode.LocalNode.CloseService("UploaderDriverService");
		}

		private void clearPartitionToPackedRecordDB() {
			// The adapter's result is discarded. The records DB is then queried with the same
			// table, index property and node ID as the subscription, and every matching assignment
			// row is deleted.
			var _ = partitionRepositoryAdapter.ClearAllAssignments();
			var recordsDB = localNode.GetRecordsDB();
			recordsDB.BulkDelete(recordsDB.QueryRecordsByPropertyValue("PartitionToRecord", "NodeObjectGuid", localNode.LocalNode.ID));
		}

		private void onInitialAssignmentsReady(IList<paRecord> records) {
			// Snapshot records and dispatched changes are both counted as inbound connections.
			applyAssignmentChanges(records, ConnectionType.Inbound);
		}

		private void onAssignmentsDispatched(OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> buffer) {
			onAssignmentsReady(buffer, ConnectionType.Inbound);
		}
	}
}
