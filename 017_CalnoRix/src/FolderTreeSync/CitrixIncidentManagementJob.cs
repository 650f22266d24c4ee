/*
 * Pulls newly recorded registration failure events from the cluster every few seconds, stores each
 * one as a local GlobalRegistrationFailureEvents record and correlates them into
 * RegistrationFailureIncidents records. An event from a DesktopStudioDDC machine with a
 * problematic deregistration reason opens a new incident. A DDC event with StatusCode11 closes
 * every open incident for its VDA, and other qualifying events are counted against a matching open
 * incident. NextRequestEventTimeFilter carries the query's lower time bound from one run to the
 * next. Two throttle timestamps limit local cleanup to once a minute and remote cleanup to once
 * every 30 minutes. OnStopping wipes both local tables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace FolderTreeSync
{
	//Correlate registration failures

	/// <summary>
	/// Citrix incident management based on Citrix broker registration failures.
	/// </summary>
	/// <seealso cref="CalnoRix.ZalriVio.Client.RepetitiveAsyncJob" />
	class CitrixIncidentManagementJob : RepetitiveAsyncJob
	{
		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(nameof(CitrixIncidentManagementJob));
		private readonly MonitorCluster cMonitorCluster;
		private readonly IRecordsDB cRecordsDb;
		private readonly IComputersComponent cComputersComponent;
		private readonly IRepositoryTree cRepositoryTree;
		/// <summary>
		/// Lower bound for the next event query. It stays null until a query first returns events,
		/// so the first run asks for everything after DateTime.MinValue.
		/// </summary>
		private DateTime? NextRequestEventTimeFilter { get; set; }
		/// <summary>
		/// Local-time throttle stamps for the two cleanup passes. Null forces the pass to run on
		/// the next DoJob call.
		/// </summary>
		private DateTime? LastTimeWhenObsoleteLocalDataWasRemoved { get; set; }
		private DateTime? LastTimeWhenObsoleteRemoteDataWasRemoved { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CitrixIncidentManagementJob"/> class.
		/// </summary>
		/// <param name="monitorCluster">The monitor cluster.</param>
		/// <param name="recordsDb">The records database.</param>
		/// <param name="computersComponent">The computers component.</param>
		/// <param name="repositoryTree">The repository tree.</param>
		/// <exception cref="System.ArgumentNullException">
		/// monitorCluster
		/// or
		/// recordsDb
		/// or
		/// computersComponent
		/// or
		/// repositoryTree
		/// </exception>
		public CitrixIncidentManagementJob(MonitorCluster monitorCluster, IRecordsDB recordsDb,
			IComputersComponent computersComponent, IRepositoryTree repositoryTree)
		{
			// Every dependency is required; a null argument fails construction instead of failing
			// later inside a job run.
			cMonitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
			cRecordsDb = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
			cComputersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
			cRepositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
		}

		/// <inheritdoc />
		protected override TimeSpan GetJobInterval()
		{
			// The job runs often. The heavier cleanup work is throttled separately by the two
			// timestamps.
			return TimeSpan.FromSeconds(5);
		}

		/// <inheritdoc />
		protected override void OnStarting()
		{
			Logger.Info($"event_name=StartedCitrixIncidentManagementJob");
		}

		/// <inheritdoc />
		protected override void OnStopping()
		{
			Logger.Info($"event_name=StoppingCitrixIncidentManagementJob");

			// Both tables are cleared in one transaction, so the two removals are committed
			// together.
			var dbTransaction = cRecordsDb.CreateTransaction();
			RemoveRegistrationFailureRecordsByType("GlobalRegistrationFailureEvents", dbTransaction);
			RemoveRegistrationFailureRecordsByType("RegistrationFailureIncidents", dbTransaction);
			dbTransaction.Commit();

			// Clearing the throttle stamps makes both cleanups run on the first pass after a
			// restart. NextRequestEventTimeFilter is not reset, so querying resumes from its last
			// value.
			LastTimeWhenObsoleteLocalDataWasRemoved = null;
			LastTimeWhenObsoleteRemoteDataWasRemoved = null;

			Logger.Info($"event_name=StoppedCitrixIncidentManagementJob");
		}

		/// <summary>
		/// Removes the registration failure records by record type.
		/// </summary>
		/// <param name="recordType">Type of the record.</param>
		/// <param name="dbTransaction">The database transaction.</param>
		private void RemoveRegistrationFailureRecordsByType(string recordType, DBTransaction dbTransaction)
		{
			// The keys are copied into a list before any removal is staged.
			var records = cRecordsDb.GetTableRecords(recordType);
			var idList = records.Select(x => x.Key).ToList();
			RemoveRegistrationFailureRecords(recordType, idList, dbTransaction);
		}

		/// <summary>
		/// Removes the registration failure records.
		/// </summary>
		/// <param name="recordType">Type of the record.</param>
		/// <param name="recordIds">The record ids.</param>
		/// <param name="dbTransaction">The database transaction.</param>
		private static void RemoveRegistrationFailureRecords(string recordType,
			IReadOnlyCollection<string> recordIds, DBTransaction dbTransaction)
		{
			// Removals are only staged on the transaction; the caller commits. An empty id list
			// stages nothing.
			foreach (var id in recordIds)
			{
				dbTransaction.RemoveRecord(recordType, id);
			}
		}

		/// <inheritdoc />
		protected override Task DoJob(CancellationToken token)
		{
			Logger.Debug($"event_name=ExecutingCitrixIncidentManagementJob");

			// The order matters: new events are correlated first, then local and remote data are
			// aged out. An exception is logged and rethrown, so the base job sees the failure and
			// cleanup is skipped for this run.
			try
			{
				ProcessNewEvents();

				RemoveObsoleteLocalData();
				RemoveObsoleteRemoteData();
			}
			catch (Exception e)
			{
				Logger.Error($"event_name=CitrixIncidentManagementJobFailed", e);
				throw;
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Processes new events.
		/// </summary>
		private void ProcessNewEvents()
		{
			var registrationEvents = GetRegistrationEvents();
			if (registrationEvents.Count > 0)
			{
				// Collects the distinct VDA names, ignoring case, of DDC events that still lack
				// VDA data, so machine details can be fetched in batched queries rather than one
				// query per event.
				var machineNames = registrationEvents
					.Where(x => !string.IsNullOrEmpty(x.VdaName))
					.Where(x => x.MachineKind == ZalriVioSchema.MachineType.DesktopStudioDDC)
					.Where(x => !x.EnrichedFromVda)
					.Select(x => x.VdaName)
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.ToList();

				var data = GetMachines(machineNames);
				// Events arrive sorted by ascending recording time, and each handler commits its
				// own transaction. An incident opened by an earlier event in this batch is
				// therefore visible to later events in the same batch.
				foreach (var eventRecord in registrationEvents)
				{
					if (eventRecord.MachineKind == ZalriVioSchema.MachineType.DesktopStudioDDC)
					{
						if (!eventRecord.EnrichedFromVda)
						{
							if (!string.IsNullOrEmpty(eventRecord.VdaName))
							{
								if (data.TryGetValue(eventRecord.VdaName, out var vdaMachine))
								{
									// Enrichment changes RecordData before it is stored, so the
									// stored global event carries the VDA's session data.
									XenDesktopRecordEnricher.EnrichSessionCounts(eventRecord.RecordData, vdaMachine);
								}
								else
								{
									Logger.Info($"event_name=DdcEventWasNotEnrichedFromVda machine_name={eventRecord.VdaName} event_id={eventRecord.RecordIdentifier}");
								}
							}
						}
					}

					// The event must be stored before branching. The incident handlers link the
					// event by looking up its global record; if it were missing, they would log
					// GlobalRegistrationFailureEventNotFound and leave it unlinked.
					StoreEventAsRecord(eventRecord.RecordData);

					// Branch order: open a new incident, then close incidents on StatusCode11,
					// then attach the event to an existing incident. A DDC StatusCode10 event that
					// is skipped because an incident already exists falls through to the third
					// branch, since IsEventTypeWithIncident accepts every non-VDA event. It is
					// then counted against that incident.
					if (eventRecord.MachineKind == ZalriVioSchema.MachineType.DesktopStudioDDC && IsEventFromDesktopVm(eventRecord))
					{
						ProcessVmEvent(eventRecord);
					}
					else if (eventRecord.MachineKind == ZalriVioSchema.MachineType.DesktopStudioDDC &&
							 eventRecord.EventId == ResultCodes.StatusCode11)
					{
						ProcessVdaBrokerHardRegistrationFailureEvent(eventRecord);
					}
					else if (IsEventTypeWithIncident(eventRecord.MachineKind, eventRecord.EventId))
					{
						// Events without a VDA name are stored but never correlated.
						if (!string.IsNullOrEmpty(eventRecord.VdaName))
						{
							ProcessEvent(eventRecord);
						}
					}
				}
			}
		}

		private List<RecordAccessor> GetRegistrationEvents()
		{
			// With no earlier bound, the query starts from DateTime.MinValue.
			var startTime = NextRequestEventTimeFilter ?? DateTime.MinValue;
			// The time is captured before the query runs, so events recorded while the query is in
			// progress fall inside the next window.
			var now = DateTime.UtcNow;
			var sw = Stopwatch.StartNew();

			Logger.Debug($"event_name=CollectingRegistrationFailureEvents requestEventTimeFilter={startTime}");

			var registrationEvents = GetRegistrationEvents(startTime);

			Logger.Debug($"event_name=CollectedRegistrationFailureEvents requestEventTimeFilter={startTime} count={registrationEvents.Count} total_time={sw.ElapsedMilliseconds}");

			if (registrationEvents.Count > 0)
			{
				// Drops events already stored locally, compared by record id ignoring case. This
				// removes the events repeated by the 60-second overlap below.
				var eventIds = cRecordsDb.GetTableRecords("GlobalRegistrationFailureEvents")
					.Select(x => x.Key)
					.ToHashSet(StringComparer.OrdinalIgnoreCase);

				registrationEvents = registrationEvents
					.Where(x => !eventIds.Contains(x.RecordIdentifier))
					.ToList();

				// The next window starts 60 seconds before this run's start. For example, a run
				// starting at time T that returns events makes the next query ask for events after
				// T minus 60 seconds. An empty result leaves the bound unchanged.
				NextRequestEventTimeFilter = now - TimeSpan.FromSeconds(60);
			}

			return registrationEvents;
		}

		private List<RecordAccessor> GetRegistrationEvents(DateTime fromTimeUtc)
		{
			// Asks for every schema field of events strictly later than fromTimeUtc ("gt"), sorted
			// ascending by recording time. Paging starts at offset 0 with 1000 records per page.
			var queryParams = new QueryParams
			{
				Schema = "Main",
				Table = "RegistrationFailureEvents",
				Fields = ZalriVioSchemaFactory.Schema["RegistrationFailureEvents"].GetFields()
					.Select(x => new QueryFieldsParams { FieldName = x.Name })
					.ToArray(),
				Filter = new QueryPredicate
				{
					Operator = "gt",
					Field = new DateTimeUpdate { PropertyName = "EventRecordingTimeUTC", Value = fromTimeUtc },
				},
				Sort = new QuerySortParams[]
				{
					new QuerySortParams
					{
						FieldName = "EventRecordingTimeUTC",
						SortDirection = QuerySortDirection.Asc,
					},
				},
				Page = new QueryPageParams
				{
					PageSize = 1000,
					Offset = 0,
				},
				UserContext = new PrincipleContext
				{
					PrincipleType = 1,
					Name = "BelmeZo",
				},
			};
			// QueryClusterData is lazy; ToList pulls every page and surfaces any query failure
			// here.
			return QueryClusterData(queryParams)
				.Select(x => new RecordAccessor(x))
				.ToList();
		}

		private Dictionary<string, ZalriVioRecordData> GetMachines(IReadOnlyCollection<string> machineNames)
		{
			var vdaMachines = new Dictionary<string, ZalriVioRecordData>(StringComparer.OrdinalIgnoreCase);

			// An empty name list returns an empty map without querying the cluster.
			if (machineNames.Count == 0)
			{
				return vdaMachines;
			}

			var sw = Stopwatch.StartNew();

			Logger.Debug($"event_name=QueryingVdaMachines inputMachineCount={machineNames.Count}");

			// Names are sent in batches of at most 1000. For example, 2500 names are sent as
			// batches of 1000, 1000 and 500 at offsets 0, 1000 and 2000.
			int offset = 0,
				batchSize = 1000;
			while (offset < machineNames.Count)
			{
				var currentBatchSize = Math.Min(batchSize, machineNames.Count - offset);
				var machineNameBatch = machineNames.Skip(offset).Take(currentBatchSize).ToList();
				var machineDetailsList = QueryMachines(machineNameBatch);
				foreach (var machineDetails in machineDetailsList)
				{
					// Results are keyed by FQDN, ignoring case, and a duplicate FQDN overwrites
					// the earlier entry. ProcessNewEvents looks events up by VdaName, so an event
					// is only enriched when its VdaName equals a returned FQDN.
					vdaMachines[(string)machineDetails.Properties["FQDN"].Value] = machineDetails;
				}

				offset += currentBatchSize;
			}

			Logger.Debug($"event_name=QueriedVdaMachines  inputMachineCount={machineNames.Count} outputMachineCount={vdaMachines.Count} total_time={sw.ElapsedMilliseconds}");

			return vdaMachines;
		}

		private List<ZalriVioRecordData> QueryMachines(IReadOnlyCollection<string> machineNames)
		{
			// Fetches a fixed set of ComputerView columns for machines whose FQDN equals any name
			// in the batch, using an "or" over one equality filter per name.
			var queryParams = new QueryParams
			{
				Schema = "Main",
				Table = "ComputerView",
				Fields = new[] { "FQDN", "ObjectGuid", "XDeskVDAversion", "sIPAddresses", "XDSiteGuid", "xdSiteName", "DeliveryGroupId", "XDeskCatalogName", "XDeskGroup", "HostName", "xdMaintenceMode", "oActiveSessions", "oDisconnectedSessions", "xdVDAFolderPath" }
					.Select(x => new QueryFieldsParams { FieldName = x })
					.ToArray(),
				Filter = new QueryLogicalParams
				{
					LogicalOperator = "or",
					Items = machineNames.Select(x => ClusterDataProvider.CreateFilter("FQDN", x)).ToArray(),
				},
				Page = new QueryPageParams
				{
					PageSize = 1000,
					Offset = 0,
				},
				UserContext = new PrincipleContext
				{
					PrincipleType = 1,
					Name = "BelmeZo",
				},
			};
			return QueryClusterData(queryParams).ToList();
		}

		/// <summary>
		/// Queries the cluster data based on the specified query parameters.
		/// </summary>
		/// <param name="queryParams">The query parameters.</param>
		/// <returns>
		/// Project records.
		/// </returns>
		private IEnumerable<ZalriVioRecordData> QueryClusterData(QueryParams queryParams)
		{
			// This is an iterator that advances queryParams.Page.Offset in place, so each caller
			// builds a fresh QueryParams. It stops when a page returns nothing or when the offset
			// reaches Total. For example, with Total 2300 and pages of 1000, it queries offsets 0,
			// 1000 and 2000, reaches 2300 and stops.
			while (true)
			{
				var sw = Stopwatch.StartNew();

				Logger.Debug($"event_name=QueryingCluster tableName={queryParams.Table} offset={queryParams.Page.Offset}");

				var queryResponse = cMonitorCluster.LocalNode.QueryCluster(queryParams);
				var response = queryResponse.Response;

				Logger.Debug($"event_name=QueriedCluster tableName={queryParams.Table} offset={queryParams.Page.Offset} is_success={response.Success} returned={response.Returned} total={response.Total} total_time={sw.ElapsedMilliseconds}");

				if (response.Success == false)
				{
					Logger.Warn($"event_name=FailedToQueryCluster tableName={queryParams.Table} error_code='{response.ErrorCode}' error='{response.Error}'");
					// Because the method is lazy, this exception is raised while the caller
					// enumerates. It propagates up to DoJob.
					throw new InvalidOperationException($"Cluster query for {queryParams.Table} has failed");
				}

				if (response.Returned == 0)
				{
					break;
				}

				foreach (var record in queryResponse.Dataset)
				{
					yield return record;
				}

				queryParams.Page.Offset += response.Returned;

				if (queryParams.Page.Offset >= response.Total)
				{
					break;
				}
			}
		}

		private void StoreEventAsRecord(ZalriVioRecordData record)
		{
			// The local record reuses the remote RecordId. GetRegistrationEvents relies on this to
			// recognise events it has already stored.
			var globalEvent = new ZalriVioRecordData("GlobalRegistrationFailureEvents", record.RecordId);
			foreach (var propertyValueField in record.Properties)
			{
				// Only properties that exist in the GlobalRegistrationFailureEvents schema are
				// copied; all others are dropped.
				if (ZalriVioSchemaFactory.Schema.ContainsField("GlobalRegistrationFailureEvents", propertyValueField.PropertyName))
				{
					globalEvent.AddOrUpdateProperty(propertyValueField.PropertyName, propertyValueField.Value);
				}
			}

			var recordCreationParam =
				(GlobalRegistrationFailureEventRecordCreationParam)cRecordsDb.CreateCreationParams(globalEvent);
			recordCreationParam.ParentFolder = GetParentFolder(record);
			var newRecord = (GlobalRegistrationFailureEventRecord)cRecordsDb.CreateRecord(recordCreationParam);
			// The record is added directly rather than through a transaction, so it exists before
			// any incident handler runs.
			cRecordsDb.AddRecord(newRecord);

			Logger.Debug($"event_name=AddedGlobalRegistrationFailureEvent event_id={record.RecordId}");
		}

		private paFolderRecord GetParentFolder(ZalriVioRecordData eventData)
		{
			// A missing FolderPath becomes an empty path.
			var path = (eventData.GetPropertyValueOrDefault("FolderPath", string.Empty)).ToString();
			if (cRepositoryTree.FindRecordByPath(path) is paFolderRecord paFolderRecord)
			{
				return paFolderRecord;
			}

			Logger.Warn($"event_name=GlobalRegistrationFailureEventFolderPathIsNoFound Path={path}");
			// If the path is not found, or does not resolve to a paFolderRecord, the event is
			// filed under the root folder.
			return cRepositoryTree.GetRootFolder();
		}

		private void ProcessVmEvent(RecordAccessor registrationEvent)
		{
			// The new GUID in "D" format serves as both the record id and IncidentID. Because of
			// this, linking through the incident's RecordId in UpdateRegistrationIncident writes
			// the IncidentID value.
			var incidentId = Guid.NewGuid().ToString("D");
			var incidentRecord = new ZalriVioRecordData("RegistrationFailureIncidents", incidentId);
			incidentRecord.AddOrUpdateProperty("IncidentID", incidentId);
			incidentRecord.AddOrUpdateProperty("VDAHostname", registrationEvent.VdaName);
			incidentRecord.AddOrUpdateProperty("VDAHostId", registrationEvent.VdaHostId);
			incidentRecord.AddOrUpdateProperty("IncidentStartTimeUTC", registrationEvent.EventRecordingTimeUtc);
			incidentRecord.AddOrUpdateProperty("IncidentStatus", ZalriVioSchema.IncidentStatus.Open);

			var ddcName = GetDdcNameForBrokerEvent(registrationEvent);
			incidentRecord.AddOrUpdateProperty("DDCHostname", ddcName);

			incidentRecord.AddOrUpdateProperty("DeregistrationReasonCode",
				(ZalriVioSchema.CitrixDeregistrationReasonCode)registrationEvent.RecordData.Properties["DeregistrationReasonCode"].Value);
			incidentRecord.AddOrUpdateProperty("DeregistrationReasonMessage",
				(string)registrationEvent.RecordData.Properties["DeregistrationReason"].Value);
			incidentRecord.AddOrUpdateProperty("DDCVersion",
				(string)registrationEvent.RecordData.Properties["DDCVersion"].Value);
			incidentRecord.AddOrUpdateProperty("VolatileFolderPath",
				(string)registrationEvent.RecordData.Properties["VolatileFolderPath"].Value);

			// The DDC counter starts at 1 for the opening event itself; the VDA counter starts at
			// 0.
			incidentRecord.AddOrUpdateProperty("CorrelatedDDCEventsCount", CreatePerfData(1));
			incidentRecord.AddOrUpdateProperty("CorrelatedVDAEventsCount", CreatePerfData(0));

			// These values are copied after the explicit fields. CopyProperty fills only empty
			// destinations, so values set from the opening event take precedence over values from
			// events absorbed later.
			CopyDesiredProperties(registrationEvent.RecordData, incidentRecord);

			var registrationEventRecords = cRecordsDb.QueryRecordsByPropertyValue("GlobalRegistrationFailureEvents",
				"VDAName", registrationEvent.VdaName).Cast<GlobalRegistrationFailureEventRecord>();

			// Absorbs earlier stored events for the same VDA that are still unlinked. The current
			// event is excluded because it was already stored. The remaining events must be of an
			// incident type, and DDC events must come from the same DDC. Events that ProcessEvent
			// could not attach are picked up here if a later incident opens within the retention
			// window.
			var vmEvents = registrationEventRecords
				.Where(x => string.IsNullOrEmpty((string)x.Properties["IncidentId"].Value))
				.Where(x => !string.Equals(x.ID, registrationEvent.RecordIdentifier, StringComparison.OrdinalIgnoreCase))
				.Where(x => IsEventTypeWithIncident(
					(ZalriVioSchema.MachineType)x.Properties["MachineType"].Value,
					(int)x.Properties["EventID"].Value))
				.Where(x => IsGlobalEventRecordAssignableToIncident(x, ddcName))
				.ToList();

			// Linking the opening event, absorbing older events and adding the incident are
			// committed as one transaction.
			var dbTransaction = cRecordsDb.CreateTransaction();

			UpdateGlobalEventToBeLinkedWithIncident(registrationEvent.RecordIdentifier, incidentId, dbTransaction);

			foreach (var vmEvent in vmEvents)
			{
				var eventData = vmEvent.GetRecordData();
				UpdateRegistrationIncident(eventData, incidentRecord, dbTransaction);
				Logger.Debug(
					$"event_name=AssignedIncidentForExistingRegistrationFailureEvent machine_name={registrationEvent.VdaName} event_id={vmEvent.ObjectGuid} incident_id={incidentId}");
			}

			// Set after the loop, so it replaces any times written by UpdateIncidentProperties.
			incidentRecord.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);
			var incident = CreateIncidentCreationParams(registrationEvent.VdaName, incidentRecord);

			var newRecord = (RegistrationFailureIncidentRecord)cRecordsDb.CreateRecord(incident);

			dbTransaction.AddRecord(newRecord);
			dbTransaction.Commit();

			Logger.Debug($"event_name=OpenedRegistrationFailureIncident machine_name={registrationEvent.VdaName} event_id={registrationEvent.RecordIdentifier} incident_id={incidentId}");
		}

		private RegistrationFailureIncidentRecordCreationParam CreateIncidentCreationParams(string machineName, ZalriVioRecordData incidentRecord)
		{
			// Resolves the VDA's machine guid and parent folder from its name; both are stored on
			// the creation parameters.
			ComputerFolderLocator.ResolveVdaParentFolder(cComputersComponent, cRepositoryTree, Logger, machineName,
				out var vdaMachineGuid,
				out var parentFolder);

			var incident = (RegistrationFailureIncidentRecordCreationParam)cRecordsDb.CreateCreationParams(incidentRecord);
			incident.VdaMachineGuid = vdaMachineGuid;
			incident.ParentFolder = parentFolder;
			return incident;
		}

		private void CopyDesiredProperties(ZalriVioRecordData sourceRecordData, ZalriVioRecordData incidentRecord)
		{
			CopyProperty(sourceRecordData, "XDSiteGuid", incidentRecord, "XDSiteGuid");
			CopyProperty(sourceRecordData, "xdSiteName", incidentRecord, "CitrixSiteName");
			CopyProperty(sourceRecordData, "VDAAgentVersion", incidentRecord, "VDAVersion");
			CopyProperty(sourceRecordData, "VDAIP", incidentRecord, "VDAIPAddress");
			CopyProperty(sourceRecordData, "MachineCatalogName", incidentRecord, "CatalogName");
			CopyProperty(sourceRecordData, "DeliveryGroupId", incidentRecord, "DeliveryGroupId");
			CopyProperty(sourceRecordData, "DeliveryGroupName", incidentRecord, "DeliveryGroupName");
			CopyProperty(sourceRecordData, "HypervisorName", incidentRecord, "HypervisorConnectionName");
			CopyProperty(sourceRecordData, "VDAInMaintenanceMode", incidentRecord, "VDAInMaintenanceMode_AtIncident");
			CopyProperty(sourceRecordData, "UserSessionCount", incidentRecord, "UserSessionCount_AtIncident");
			CopyProperty(sourceRecordData, "VolatileFolderPath", incidentRecord, "VolatileFolderPath");
			CopyProperty(sourceRecordData, "SourceType", incidentRecord, "SourceType");
		}

		private void CopyProperty(ZalriVioRecordData sourceRecordData, string sourcePropertyName,
			ZalriVioRecordData destRecordData, string destPropertyName)
		{
			// A null source value leaves the destination untouched.
			var value = sourceRecordData.GetPropertyValueOrDefault(sourcePropertyName, null);
			if (value == null)
			{
				return;
			}

			var currentDestValue = destRecordData.GetPropertyValueOrDefault(destPropertyName, null);
			// Only a null or whitespace-only destination is overwritten. For example, "" is
			// replaced, while an existing site name is kept.
			if (currentDestValue == null || currentDestValue is string text && string.IsNullOrWhiteSpace(text))
			{
				destRecordData.AddOrUpdateProperty(destPropertyName, value);
			}
		}

		private void IncrementPerfDataCounter(ZalriVioRecordData incidentRecord, string propertyName)
		{
			// A missing counter counts as 0. The new PerfData holds the old fCurrentValue plus
			// one, so 2 becomes 3.
			var perfData = (PerfData)incidentRecord.GetPropertyValueOrDefault(propertyName, null);
			var newValue = perfData?.fCurrentValue ?? 0;
			incidentRecord.AddOrUpdateProperty(propertyName, CreatePerfData(newValue + 1));
		}

		private static PerfData CreatePerfData(float currentCount)
		{
			// The sample timestamp uses local time, while incident times use UTC.
			return new PerfData
			{
				LastValue = new HistoryValue { Value = currentCount, TimeStamp = DateTime.Now },
				Tag = string.Empty,
			};
		}

		private void ProcessVdaBrokerHardRegistrationFailureEvent(RecordAccessor eventRecord)
		{
			var incidents = GetRegistrationIncidentsByVdaMachineName(eventRecord.VdaName);
			// With no open incident, the event stays stored but is never linked to anything.
			if (incidents.Count == 0)
			{
				Logger.Warn($"event_name=MissingOpenRegistrationFailureIncidentForBrokerHardRegistrationEvent machine_name={eventRecord.VdaName} event_id={eventRecord.RecordIdentifier}");
				return;
			}

			var ddcHostname = GetDdcNameForBrokerEvent(eventRecord);

			RegistrationFailureIncidentRecord incident;

			// Chooses the incident the event will be linked to. With several open incidents, the
			// latest-started one from the same DDC is preferred, and the latest-started one
			// overall is the fallback. Unlike TryFindOpenRegistrationIncident, this path never
			// ends without a match.
			if (incidents.Count > 1)
			{
				Logger.Warn($"event_name=MultipleOpenRegistrationFailureIncidents machine_name={eventRecord.VdaName} event_id={eventRecord.RecordIdentifier} count={incidents.Count}");
				if (!string.IsNullOrEmpty(ddcHostname))
				{
					incident = incidents.LastOrDefault(x => string.Equals((string)x.Properties["DDCHostname"].Value, ddcHostname, StringComparison.OrdinalIgnoreCase));
					if (incident == null)
					{
						Logger.Warn($"event_name=NoMatchingDdcIncidentForBrokerHardRegistration machine_name={eventRecord.VdaName} ddc_hostname={ddcHostname} event_id={eventRecord.RecordIdentifier}");
						incident = incidents.Last();
					}
				}
				else
				{
					incident = incidents.Last();
				}
			}
			else
			{
				incident = incidents.Single();
			}

			var eventData = eventRecord.RecordData;
			var dbTransaction = cRecordsDb.CreateTransaction();

			var incidentId = (string)incident.Properties["IncidentID"].Value;
			// Every open incident for the VDA is closed, not only the chosen one. Each also gets
			// its DDC counter incremented. ResolutionDuration is the event time minus the incident
			// start; for example, a start at 10:00 and an event at 10:07 give 7 minutes.
			foreach (var openIncident in incidents)
			{
				var openIncidentId = (string)openIncident.Properties["IncidentID"].Value;
				var incidentRecordData = openIncident.GetRecordData();
				incidentRecordData.AddOrUpdateProperty("IncidentEndTimeUTC", eventRecord.EventRecordingTimeUtc);
				incidentRecordData.AddOrUpdateProperty("IncidentStatus", ZalriVioSchema.IncidentStatus.Closed);
				incidentRecordData.AddOrUpdateProperty("ResolutionMethod",
					ZalriVioSchema.IncidentResolutionMethod.SystemAutomation);
				incidentRecordData.AddOrUpdateProperty("ResolutionDuration",
					eventRecord.EventRecordingTimeUtc - (DateTime)openIncident.Properties["IncidentStartTimeUTC"].Value);
				incidentRecordData.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);

				CopyDesiredProperties(eventData, incidentRecordData);
				IncrementPerfDataCounter(incidentRecordData, "CorrelatedDDCEventsCount");

				dbTransaction.Update(incidentRecordData);

				Logger.Debug($"event_name=ClosedRegistrationFailureIncident machine_name={eventRecord.VdaName} event_id={eventRecord.RecordIdentifier} incident_id={openIncidentId}");
			}

			// The event is linked only to the chosen incident, in the same transaction as the
			// closures.
			UpdateGlobalEventToBeLinkedWithIncident(eventRecord.RecordIdentifier, incidentId, dbTransaction);

			dbTransaction.Commit();
		}

		private IReadOnlyCollection<RegistrationFailureIncidentRecord> GetRegistrationIncidentsByVdaMachineName(string machineName)
		{
			// Returns only open incidents, oldest start first, so Last() yields the most recently
			// started one.
			return cRecordsDb.QueryRecordsByPropertyValue("RegistrationFailureIncidents", "VDAHostname", machineName)
				.Cast<RegistrationFailureIncidentRecord>()
				.Where(x => (ZalriVioSchema.IncidentStatus)x.Properties["IncidentStatus"].Value == ZalriVioSchema.IncidentStatus.Open)
				.OrderBy(x => (DateTime)x.Properties["IncidentStartTimeUTC"].Value)
				.ToList();
		}

		private bool TryFindOpenRegistrationIncident(string machineName, string ddcHostname, out RegistrationFailureIncidentRecord incident)
		{
			var openRegistrationIncidents = GetRegistrationIncidentsByVdaMachineName(machineName);
			if (openRegistrationIncidents.Count == 0)
			{
				incident = null;
				return false;
			}

			// When a DDC name is given, only an incident from that DDC qualifies. If none matches,
			// the result is false even when other open incidents exist for the VDA.
			if (!string.IsNullOrEmpty(ddcHostname))
			{
				incident = openRegistrationIncidents.LastOrDefault(x =>
					string.Equals((string)x.Properties["DDCHostname"].Value, ddcHostname, StringComparison.OrdinalIgnoreCase));
			}
			else
			{
				// Without a DDC name, the latest-started open incident is returned.
				incident = openRegistrationIncidents.Last();
			}

			return incident != null;
		}

		private static bool IsGlobalEventRecordAssignableToIncident(GlobalRegistrationFailureEventRecord globalEventRecord, string ddcName)
		{
			// DDC events qualify only when they came from the same DDC, compared ignoring case.
			// Events from any other machine type always qualify.
			if ((ZalriVioSchema.MachineType)globalEventRecord.Properties["MachineType"].Value == ZalriVioSchema.MachineType.DesktopStudioDDC)
			{
				var eventMachineName = (string)globalEventRecord.Properties["MachineName"].Value;
				return string.Equals(eventMachineName, ddcName, StringComparison.OrdinalIgnoreCase);
			}

			return true;
		}

		private void UpdateGlobalEventToBeLinkedWithIncident(string eventId, string incidentId, DBTransaction dbTransaction)
		{
			var globalEventRecord = (GlobalRegistrationFailureEventRecord)cRecordsDb.GetRecord("GlobalRegistrationFailureEvents", eventId);
			// If the event is missing from the local table, the link is skipped with a warning
			// rather than failing the transaction.
			if (globalEventRecord == null)
			{
				Logger.Warn($"event_name=GlobalRegistrationFailureEventNotFound event_id={eventId}");
				return;
			}

			UpdateGlobalEventToBeLinkedWithIncident(globalEventRecord, incidentId, dbTransaction);
		}

		private static void UpdateGlobalEventToBeLinkedWithIncident(GlobalRegistrationFailureEventRecord globalEventRecord, string incidentId, DBTransaction dbTransaction)
		{
			var updatedEvent = globalEventRecord.GetRecordData();
			// The change is only staged; it is saved when the caller commits the transaction.
			updatedEvent.AddOrUpdateProperty("IncidentId", incidentId);
			dbTransaction.Update(updatedEvent);
		}

		private void ProcessEvent(RecordAccessor eventRecord)
		{
			var ddcHostname = GetDdcNameForBrokerEvent(eventRecord);

			// With no open incident from the same DDC, the event stays unlinked. A later
			// ProcessVmEvent for this VDA may still absorb it.
			if (!TryFindOpenRegistrationIncident(eventRecord.VdaName, ddcHostname, out var incident))
			{
				Logger.Debug($"event_name=MissingOpenRegistrationFailureIncidentForEvent machine_name={eventRecord.VdaName} ddc_hostname={ddcHostname} machine_type={eventRecord.MachineKind} event_id={eventRecord.RecordIdentifier}");
				return;
			}

			var dbTransaction = cRecordsDb.CreateTransaction();
			UpdateRegistrationIncident(eventRecord.RecordData, incident.GetRecordData(), dbTransaction);
			dbTransaction.Commit();
		}

		private void UpdateRegistrationIncident(ZalriVioRecordData eventRecordData, ZalriVioRecordData incidentRecordData, DBTransaction dbTransaction)
		{
			// The incident update is staged before the event is linked to the incident's RecordId.
			// Both are saved on the caller's commit.
			UpdateIncidentProperties(eventRecordData, incidentRecordData);
			dbTransaction.Update(incidentRecordData);

			UpdateGlobalEventToBeLinkedWithIncident(eventRecordData.RecordId, incidentRecordData.RecordId, dbTransaction);
		}

		private void UpdateIncidentProperties(ZalriVioRecordData registrationEvent, ZalriVioRecordData incident)
		{
			Logger.Debug($"event_name=UpdateIncidentRecordData machine_name={(string)registrationEvent.Properties["VDAName"].Value} event_id={registrationEvent.RecordId} incident_id={incident.RecordId}");

			CopyDesiredProperties(registrationEvent, incident);

			// VDA events raise the VDA counter and DDC events raise the DDC counter; other machine
			// types change neither.
			switch ((ZalriVioSchema.MachineType)registrationEvent.Properties["MachineType"].Value)
			{
				case ZalriVioSchema.MachineType.VDA:
					IncrementPerfDataCounter(incident, "CorrelatedVDAEventsCount");
					break;
				case ZalriVioSchema.MachineType.DesktopStudioDDC:
					IncrementPerfDataCounter(incident, "CorrelatedDDCEventsCount");
					break;
			}

			incident.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);
		}

		private void RemoveObsoleteLocalData()
		{
			var now = DateTime.Now;
			// Runs at most once a minute, measured in local time.
			if (LastTimeWhenObsoleteLocalDataWasRemoved == null || (now - LastTimeWhenObsoleteLocalDataWasRemoved) >= TimeSpan.FromMinutes(1))
			{
				// Records older than four hours are removed: events by recording time and
				// incidents by start time, whether the incident is open or closed.
				var threshold = DateTime.UtcNow - TimeSpan.FromHours(4);
				var eventRecordIdsToBeRemoved = cRecordsDb.GetTableRecords("GlobalRegistrationFailureEvents")
					.Where(x => (DateTime)x.Value.Properties["EventRecordingTimeUTC"].Value <= threshold)
					.Select(x => x.Key)
					.ToList();
				var incidentIdsToBeRemoved = cRecordsDb.GetTableRecords("RegistrationFailureIncidents")
					.Where(x => (DateTime)x.Value.Properties["IncidentStartTimeUTC"].Value <= threshold)
					.Select(x => x.Key)
					.ToList();

				var dbTransaction = cRecordsDb.CreateTransaction();
				RemoveRegistrationFailureRecords("GlobalRegistrationFailureEvents", eventRecordIdsToBeRemoved, dbTransaction);
				RemoveRegistrationFailureRecords("RegistrationFailureIncidents", incidentIdsToBeRemoved, dbTransaction);
				dbTransaction.Commit();

				LastTimeWhenObsoleteLocalDataWasRemoved = now;
				Logger.Debug($"event_name=RemovedObsoleteRegistrationFailureData globalRegistrationFailureEventsCount={eventRecordIdsToBeRemoved.Count} registrationFailureIncidents={incidentIdsToBeRemoved.Count}");
			}
		}

		private void RemoveObsoleteRemoteData()
		{
			var now = DateTime.Now;
			// Runs at most once every 30 minutes. Remote registration events older than four hours
			// and connection failure logs older than one hour are deleted.
			if (LastTimeWhenObsoleteRemoteDataWasRemoved == null || (now - LastTimeWhenObsoleteRemoteDataWasRemoved) >= TimeSpan.FromMinutes(30))
			{
				var latestObsoleteRecordTimeForRegistrationFailureEvents = DateTime.UtcNow - TimeSpan.FromHours(4);
				var latestObsoleteRecordTimeForCitrixConnectionFailureLogs = DateTime.UtcNow - TimeSpan.FromHours(1);
				// The node list is copied first. A failure on one node is logged and the loop
				// continues with the next node.
				foreach (var node in cMonitorCluster.Nodes.ToArray())
				{
					try
					{
						Logger.Debug($"event_name=RemoveObsoleteRemoteData node={node.Name} latestObsoleteRecordTimeForRegistrationFailureEvents={latestObsoleteRecordTimeForRegistrationFailureEvents} latestObsoleteRecordTimeForCitrixConnectionFailureLogs={latestObsoleteRecordTimeForCitrixConnectionFailureLogs}");
						var client = node.GetRegistrationFailureEventsService();
						client.Proxy.DeleteRegistrationFailureEvents(latestObsoleteRecordTimeForRegistrationFailureEvents);

						client.Proxy.DeleteCitrixConnectionFailureLogs(latestObsoleteRecordTimeForCitrixConnectionFailureLogs);
					}
					catch (Exception e)
					{
						Logger.Error($"event_name=RemoveObsoleteRemoteDataFailed node={node.Name}", e);
					}
				}

				// The stamp advances even if every node failed, so the next attempt waits the full
				// 30 minutes.
				LastTimeWhenObsoleteRemoteDataWasRemoved = now;
				Logger.Debug($"event_name=RemovedObsoleteRegistrationFailureRemoteDataCompleted");
			}
		}

		private static string GetDdcNameForBrokerEvent(ZalriVioSchema.MachineType machineType, ZalriVioRecordData recordData)
		{
			// For a non-DDC event, the DDC is the event's DeliveryController. For a DDC event, it
			// is the reporting machine itself.
			if (machineType != ZalriVioSchema.MachineType.DesktopStudioDDC)
			{
				return (string)recordData.Properties["DeliveryController"].Value;
			}

			return (string)recordData.Properties["MachineName"].Value;
		}

		private static string GetDdcNameForBrokerEvent(RecordAccessor eventRecord)
		{
			return GetDdcNameForBrokerEvent(eventRecord.MachineKind, eventRecord.RecordData);
		}

		private static bool IsEventTypeWithIncident(ZalriVioSchema.MachineType machineType, int eventId)
		{
			// Every event type qualifies except VDA events with StatusCode1012.
			if (machineType == ZalriVioSchema.MachineType.VDA)
			{
				return eventId != MiscConstants.StatusCode1012;
			}

			return true;
		}

		private bool IsEventFromDesktopVm(RecordAccessor eventRecord)
		{
			// A new incident is opened only for StatusCode10 or StatusCode12 events.
			if (eventRecord.EventId != ResultCodes.StatusCode10 &&
				eventRecord.EventId != ResultCodes.StatusCode12)
			{
				return false;
			}

			var recordData = eventRecord.RecordData;
			var deregistrationReasonCode = (ZalriVioSchema.CitrixDeregistrationReasonCode)recordData.Properties["DeregistrationReasonCode"].Value;
			if (!IsProblematicRegistrationReason(deregistrationReasonCode))
			{
				Logger.Debug($"event_name=SkippedIncidentCreationForGracefulDeregistration machine_name={eventRecord.VdaName} event_id={eventRecord.RecordIdentifier} event_type={eventRecord.EventId} reason_code={deregistrationReasonCode}");
				return false;
			}

			var ddcHostname = GetDdcNameForBrokerEvent(eventRecord);
			// An open incident for the same VDA and DDC suppresses a new one. The event is then
			// counted against that incident through the third branch of ProcessNewEvents.
			if (TryFindOpenRegistrationIncident(eventRecord.VdaName, ddcHostname, out var existingIncident))
			{
				Logger.Debug($"event_name=SkippedIncidentCreationDueToExistingIncident machine_name={eventRecord.VdaName} ddc_hostname={ddcHostname} event_id={eventRecord.RecordIdentifier} incident_id={existingIncident.ObjectGuid}");
				return false;
			}

			return true;
		}

		private static bool IsProblematicRegistrationReason(ZalriVioSchema.CitrixDeregistrationReasonCode? value)
		{
			// A missing reason counts as problematic.
			if (!value.HasValue)
				return true;

			switch (value.Value)
			{
				// These reasons are treated as non-problematic and open no incident; every other
				// reason is problematic.
				case ZalriVioSchema.CitrixDeregistrationReasonCode.LocalMachineDeregistered:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.CommandReceivedFromBrokerDeregistered:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.DeliveryGroupIsMaintenance:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.DDCAssignmentRequestForRegistrar:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.RegistrarNotAvailable:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.RegistrationTimedOut:
				case ZalriVioSchema.CitrixDeregistrationReasonCode.ForshadowingComplete:
					return false;

				default:
					return true;
			}
		}
	}
}
