/*
 * Runs as a repeating job that pulls new Citrix registration failure events from the cluster and
 * copies each one into the local GlobalRegistrationFailureEvents table. It then opens, closes or
 * updates local RegistrationFailureIncidents records from those events. Each tick runs three steps
 * in order: detect and process new events, throttled local cleanup, then throttled remote cleanup
 * on every cluster node. DDC events are first enriched with VDA machine data from the ComputerView
 * table, which is fetched in one batched query per tick. Shared state is the sliding query window
 * in _nextRequestEventTimeFilter and the two cleanup timestamps. Stopping the job wipes both local
 * tables and resets the cleanup timestamps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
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
using static CalnoRix.Extentions;

namespace GarvoRa.Core.IncidentManagement;

/// <summary>
/// A job driven by RepetitiveAsyncJob; the base class calls GetJobInterval, OnStarting, OnStopping
/// and DoJob, and this class keeps its state between ticks in the nullable fields below.
/// </summary>
internal class CitrixIncidentManagementJob : RepetitiveAsyncJob
{
    private static readonly ILog Log = LogManager.GetLogger(nameof(CitrixIncidentManagementJob));

    private readonly MonitorCluster _monitorCluster;

    private readonly IRecordsDB _recordsDb;

    private readonly IComputersComponent _computersComponent;

    private readonly IRepositoryTree _repositoryTree;

    /// <summary>
    /// Lower bound, exclusive, on EventRecordingTimeUTC for the next cluster query. Null means
    /// DateTime.MinValue, so the first scan reads the whole remote table. OnStopping does not reset
    /// it, so after a restart the window resumes where it left off.
    /// </summary>
    private DateTime? _nextRequestEventTimeFilter = null;

    /// <summary>
    /// Local-clock time of the last local cleanup; null forces cleanup on the next tick. OnStopping
    /// resets it so a restarted job cleans at once.
    /// </summary>
    private DateTime? _lastTimeWhenObsoleteLocalDataWasRemoved = null;

    /// <summary>
    /// Local-clock time of the last remote cleanup on the cluster nodes. It works like the local
    /// timestamp but on a 30-minute period.
    /// </summary>
    private DateTime? _lastTimeWhenObsoleteRemoteDataWasRemoved = null;

    public CitrixIncidentManagementJob(MonitorCluster monitorCluster, IRecordsDB recordsDb, IComputersComponent computersComponent, IRepositoryTree repositoryTree)
    {
        // Every dependency is required; construction fails fast instead of failing later inside a
        // tick.
        _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
        _recordsDb = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
        _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
        _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
    }

    /// <summary>
    /// The base job uses this to space ticks five seconds apart; each tick does at most one query
    /// pass plus any due cleanup.
    /// </summary>
    protected override TimeSpan GetJobInterval()
    {
        return TimeSpan.FromSeconds(5.0);
    }

    protected override void OnStarting()
    {
        Log.Info("event_name=StartedCitrixIncidentManagementJob");
    }

    protected override void OnStopping()
    {
        Log.Info("event_name=StoppingCitrixIncidentManagementJob");

        // A single transaction clears both tables together. Because the local copies are gone, the
        // incident logic on the next start sees no previously known events or open incidents.
        var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);

        RemoveAllRecordsFromTable("GlobalRegistrationFailureEvents", transaction);
        RemoveAllRecordsFromTable("RegistrationFailureIncidents", transaction);

        transaction.Commit();

        // Both cleanup timestamps are cleared so a restarted job cleans up on its first tick
        // instead of waiting out the old throttle period.
        _lastTimeWhenObsoleteLocalDataWasRemoved = null;
        _lastTimeWhenObsoleteRemoteDataWasRemoved = null;

        Log.Info("event_name=StoppedCitrixIncidentManagementJob");
    }

    private void RemoveAllRecordsFromTable(string tableName, DBTransaction transaction)
    {
        // The keys are copied into a list first and then handed to RemoveRecordsFromTable, which
        // queues the removals on the caller's transaction.
        List<string> eventIds = _recordsDb.GetTableRecords(tableName)
            .Select(it => it.Key)
            .ToList();

        RemoveRecordsFromTable(tableName, eventIds, transaction);
    }

    /// <summary>
    /// Adds one removal per id to the given transaction; the caller owns the transaction and
    /// commits it after all removals for both tables have been added.
    /// </summary>
    private static void RemoveRecordsFromTable(string tableName, IReadOnlyCollection<string> recordIds, DBTransaction dbTransaction)
    {
        foreach (var recordId in recordIds)
        {
            dbTransaction.RemoveRecord(tableName, recordId, false);
        }
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. The order matters: new events are processed
    /// before cleanup, so events fetched in this tick are stored before the retention filters run.
    /// </summary>
    protected override Task DoJob(CancellationToken token)
    {
        Log.Debug("event_name=ExecutingCitrixIncidentManagementJob");

        try
        {
            DetectAndProcessNewRegistrationFailureEvents();
            RemoveObsoleteLocalData();
            RemoveObsoleteRemoteData();
        }
        catch (Exception e)
        {
            // The exception is logged and rethrown, so a failure in detection or local cleanup
            // also skips the steps after it for this tick.
            Log.Error("event_name=CitrixIncidentManagementJobFailed", e);
            throw;
        }

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Fetches unseen events and enriches DDC events with VDA machine data. Each event is stored
    /// locally, then one of three paths runs: open an incident, close incidents, or correlate the
    /// event with an open incident.
    /// </summary>
    private void DetectAndProcessNewRegistrationFailureEvents()
    {
        var registrationFailureEvents = GetNewRegistrationFailureEvents();
        if (registrationFailureEvents.Count > 0)
        {
            // Only DDC events that are not duplicates and name a VDA need enrichment. Names are
            // deduplicated case-insensitively so each VDA is queried once, e.g. "vda01" and
            // "VDA01" become one lookup.
            List<string> vdaHostnames = registrationFailureEvents
                .Where(it => it.MachineType == ZalriVioSchema.MachineType.DDC && !it.IsDuplicate && !string.IsNullOrEmpty(it.VDAName))
                .Select(it => it.VDAName)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // One batched lookup for the whole tick instead of one cluster query per event; the
            // result is keyed case-insensitively by FQDN.
            Dictionary<string, ZalriVioRecordData> vdaMachineByHostname = QueryVdaMachines(vdaHostnames);

            foreach (var registrationFailureEvent in registrationFailureEvents)
            {
                // Same predicate as the hostname list above, so every event checked here had its
                // name included in the lookup.
                if (registrationFailureEvent.MachineType == ZalriVioSchema.MachineType.DDC && !registrationFailureEvent.IsDuplicate && !string.IsNullOrEmpty(registrationFailureEvent.VDAName))
                {
                    if (vdaMachineByHostname.TryGetValue(registrationFailureEvent.VDAName, out ZalriVioRecordData vdaMachine))
                    {
                        RegistrationFailureEventMapper.EnrichWithVdaData(registrationFailureEvent.RecordData, vdaMachine);
                    }
                    else
                    {
                        // Enrichment is best effort: an event whose VDA name matches no returned
                        // FQDN is still stored and processed, only without VDA details.
                        Log.Info($"event_name=DdcEventWasNotEnrichedFromVda machine_name={registrationFailureEvent.VDAName} event_id={registrationFailureEvent.EventId}");
                    }
                }

                // Every event is stored before any incident logic runs, including duplicates and
                // non-DDC events. AssignIncidentIdToRegistrationFailureEvent looks events up in
                // this local table by id, so the incident paths below can only link an event that
                // already exists here.
                AddNewRegistrationFailureEvent(registrationFailureEvent.RecordData);

                // The first match wins. A DDC failure that needs a new incident opens one.
                // Otherwise a DDC BrokerHardRegistration event closes incidents. Any other event
                // with a VDA name that passes the static check is correlated. For example, a DDC
                // failure skipped because an incident from that DDC is already open falls through
                // to the correlation branch and raises that incident's DDC count.
                if (registrationFailureEvent.MachineType == ZalriVioSchema.MachineType.DDC && ShouldCreateIncident(registrationFailureEvent))
                {
                    OpenRegistrationFailureIncident(registrationFailureEvent);
                }
                else if (registrationFailureEvent.MachineType == ZalriVioSchema.MachineType.DDC && registrationFailureEvent.EventType == RegistrationFailureEventType.BrokerHardRegistration)
                {
                    CloseRegistrationFailureIncidents(registrationFailureEvent);
                }
                else if (ShouldCreateIncident(registrationFailureEvent.MachineType, registrationFailureEvent.EventType) &&
                string.IsNullOrEmpty(registrationFailureEvent.VDAName) == false)
                {
                    CorrelateWithRegistrationFailureEvents(registrationFailureEvent);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns events newer than the current window that are not yet in the local table. It also
    /// moves the window forward, but only when the cluster returned at least one event.
    /// </summary>
    private List<RegistrationFailureEvent> GetNewRegistrationFailureEvents()
    {
        var requestEventTimeFilter = _nextRequestEventTimeFilter ?? DateTime.MinValue;
        // The scan start is captured before the query runs, so the next window is based on when
        // this scan began, not on when it ended.
        var currentScanStartTimeUtc = DateTime.UtcNow;

        var stopwatch = Stopwatch.StartNew();

        Log.Debug($"event_name=CollectingRegistrationFailureEvents requestEventTimeFilter={requestEventTimeFilter}");

        var registrationFailureEvents = QueryNewRegistrationFailureEvents(requestEventTimeFilter);

        Log.Debug($"event_name=CollectedRegistrationFailureEvents requestEventTimeFilter={requestEventTimeFilter} count={registrationFailureEvents.Count} total_time={stopwatch.ElapsedMilliseconds}");

        if (registrationFailureEvents.Count > 0)
        {
            // Keys of the local table are compared case-insensitively with each fetched EventId to
            // drop events processed in an earlier tick.
            var knownEventIds = _recordsDb.GetTableRecords("GlobalRegistrationFailureEvents")
                .Select(it => it.Key)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            registrationFailureEvents = registrationFailureEvents
                .Where(it => knownEventIds.Contains(it.EventId) == false)
                .ToList();

            // The next window overlaps this one by 60 seconds: a scan started at 10:00:00 UTC sets
            // the next filter to 09:59:00. Events in that overlap are fetched again and removed by
            // the known-id check above. An empty result keeps the old filter, so the window never
            // moves past a gap.
            _nextRequestEventTimeFilter = currentScanStartTimeUtc - TimeSpan.FromSeconds(60.0);
        }

        return registrationFailureEvents;
    }

    /// <summary>
    /// Builds a query for every schema field of RegistrationFailureEvents, filtered strictly
    /// greater than the window bound and sorted oldest first. QueryCluster then follows pages of
    /// 1000 until the reported total is reached.
    /// </summary>
    private List<RegistrationFailureEvent> QueryNewRegistrationFailureEvents(DateTime requestEventTimeFilter)
    {
        QueryParams eventQueryParams = new QueryParams
        {
            Schema = "Main",
            Table = "RegistrationFailureEvents",

            Fields = ZalriVioSchemaFactory.Schema["RegistrationFailureEvents"].GetFields()
                .Select(it => new QueryFieldsParams
                {
                    FieldName = it.Name
                })
                .ToArray(),

            Filter = new QueryPredicate
            {
                Operator = "gt",
                Field = new DateTimeUpdate
                {
                    PropertyName = "EventRecordingTimeUTC",
                    Value = requestEventTimeFilter
                }
            },

            Sort = new[]
            {
                new QuerySortParams
                {
                    FieldName = "EventRecordingTimeUTC",
                    SortDirection = QuerySortDirection.Asc
                }
            },

            Page = new QueryPageParams
            {
                PageSize = 1000,
                Offset = 0
            },

            UserContext = new PrincipleContext
            {
                PrincipleType = 1,
                Name = "BelmeZo"
            }
        };

        return QueryCluster(eventQueryParams)
            .Select(it => new RegistrationFailureEvent(it))
            .ToList();
    }

    /// <summary>
    /// Maps each returned machine's FQDN to its record, using a case-insensitive dictionary. An
    /// empty input returns an empty dictionary without querying the cluster. A later record with
    /// the same FQDN overwrites an earlier one.
    /// </summary>
    private Dictionary<string, ZalriVioRecordData> QueryVdaMachines(IReadOnlyCollection<string> vdaMachineHostnames)
    {
        var vdaMachinesByHostname = new Dictionary<string, ZalriVioRecordData>(StringComparer.OrdinalIgnoreCase);
        if (vdaMachineHostnames.Count == 0)
        {
            return vdaMachinesByHostname;
        }

        var stopwatch = Stopwatch.StartNew();

        Log.Debug($"event_name=QueryingVdaMachines inputMachineCount={vdaMachineHostnames.Count}");

        var pageSize = 1000;
        var offset = 0;
        // Hostnames are sent in chunks of at most 1000 so each OR filter stays bounded; 2500 names
        // give chunks of 1000, 1000 and 500.
        while (offset < vdaMachineHostnames.Count)
        {
            var pageItemCount = Math.Min(pageSize, vdaMachineHostnames.Count - offset);
            var pageMachineHostnames = vdaMachineHostnames.Skip(offset).Take(pageItemCount).ToList();

            foreach(var vdaMachine in QueryVdaMachinesPage(pageMachineHostnames))
            {
                // The key comes from the returned FQDN, not from the requested name, so an event's
                // VDAName must equal the FQDN, ignoring case, to find its machine.
                vdaMachinesByHostname[(string)vdaMachine.Properties["FQDN"].Value] = vdaMachine;
            }

            offset += pageItemCount;
        }

        Log.Debug($"event_name=QueriedVdaMachines  inputMachineCount={vdaMachineHostnames.Count} outputMachineCount={vdaMachinesByHostname.Count} total_time={stopwatch.ElapsedMilliseconds}");

        return vdaMachinesByHostname;
    }

    /// <summary>
    /// Builds one OR filter with one FQDN condition per hostname and requests only the VDA fields
    /// used for enrichment. Results are paged through QueryCluster.
    /// </summary>
    private List<ZalriVioRecordData> QueryVdaMachinesPage(IReadOnlyCollection<string> vdaMachineHostnames)
    {
        QueryParams vdaQueryParams = new QueryParams
        {
            Schema = "Main",
            Table = "ComputerView",

            Fields = new[]
            {
                "FQDN",
                "ObjectGuid",
                "XDeskVDAversion",
                "sIPAddresses",
                "XDSiteGuid",
                "xdSiteName",
                "DeliveryGroupId",
                "XDeskCatalogName",
                "XDeskGroup",
                "HostName",
                "xdMaintenceMode",
                "oActiveSessions",
                "oDisconnectedSessions",
                "xdVDAFolderPath"
            }
            .Select(it => new QueryFieldsParams
            {
                FieldName = it
            })
            .ToArray(),

            Filter = new QueryLogicalParams
            {
                LogicalOperator = "or",

                Items = vdaMachineHostnames.Select(it => ClusterDataProvider.CreateFilter("FQDN", it)).ToArray(),
            },

            Page = new QueryPageParams
            {
                PageSize = 1000,
                Offset = 0
            },

            UserContext = new PrincipleContext
            {
                PrincipleType = 1,
                Name = "BelmeZo"
            }
        };

        return QueryCluster(vdaQueryParams).ToList();
    }

    /// <summary>
    /// A lazy iterator: no request is sent until the caller enumerates, which every caller here
    /// does with ToList. It advances queryParams.Page.Offset in place, so each call must pass its
    /// own QueryParams instance.
    /// </summary>
    private IEnumerable<ZalriVioRecordData> QueryCluster(QueryParams queryParams)
    {
        while (true)
        {
            var stopwatch = Stopwatch.StartNew();
            Log.Debug($"event_name=QueryingCluster tableName={queryParams.Table} offset={queryParams.Page.Offset}");

            var response = _monitorCluster.LocalNode.QueryCluster(queryParams);
            var queryResults = response.Response;

            Log.Debug($"event_name=QueriedCluster tableName={queryParams.Table} offset={queryParams.Page.Offset} is_success={queryResults.Success} returned={queryResults.Returned} total={queryResults.Total} total_time={stopwatch.ElapsedMilliseconds}");

            if (queryResults.Success == false)
            {
                Log.Warn($"event_name=FailedToQueryCluster tableName={queryParams.Table} error_code='{queryResults.ErrorCode}' error='{queryResults.Error}'");
                // A failed page throws out of the enumeration, which discards the partial list in
                // the caller and propagates up to DoJob.
                throw new InvalidOperationException($"Cluster query for {queryParams.Table} has failed");
            }

            // An empty page ends the loop even if the reported total has not been reached, so it
            // cannot spin on a server that stops returning rows.
            if (queryResults.Returned == 0)
            {
                break;
            }

            foreach (var dataRecord in response.Dataset)
            {
                yield return dataRecord;
            }

            // Paging example: Total 2300 with pages of 1000, 1000 and 300 moves the offset to
            // 1000, 2000 and 2300, and the loop stops once the offset reaches the total.
            queryParams.Page.Offset += queryResults.Returned;

            if (queryParams.Page.Offset >= queryResults.Total)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Copies the event into the local table under the same record id, keeping only the properties
    /// that the GlobalRegistrationFailureEvents schema defines. The record is added directly,
    /// outside any transaction.
    /// </summary>
    private void AddNewRegistrationFailureEvent(ZalriVioRecordData eventData)
    {
        var registrationFailureEventData = new ZalriVioRecordData("GlobalRegistrationFailureEvents", eventData.RecordId);

        foreach (var propertyUpdate in eventData.Properties)
        {
            if (ZalriVioSchemaFactory.Schema.ContainsField("GlobalRegistrationFailureEvents", propertyUpdate.PropertyName))
            {
                registrationFailureEventData.AddOrUpdateProperty(propertyUpdate.PropertyName, propertyUpdate.Value);
            }
        }

        var recordParams = (GlobalRegistrationFailureEventRecordCreationParam)_recordsDb.CreateCreationParams(registrationFailureEventData);

        // The parent folder comes from the event's FolderPath; GetEventFolder falls back to the
        // root folder when no folder matches.
        recordParams.ParentFolder = GetEventFolder(eventData);

        var registrationFailureEvent = (RegistrationFailureEventRecord)_recordsDb.CreateRecord(recordParams);

        _recordsDb.AddRecord(registrationFailureEvent, false);

        Log.Debug($"event_name=AddedGlobalRegistrationFailureEvent event_id={eventData.RecordId}");
    }
    
    /// <summary>
    /// The lookup result is cast as a folder record, so a path that resolves to a non-folder record
    /// also ends in the root-folder fallback with a warning.
    /// </summary>
    private paFolderRecord GetEventFolder(ZalriVioRecordData eventData)
    {
        var folderPath = (eventData.GetPropertyValueOrDefault("FolderPath", string.Empty)).ToString();
        var eventFolder = _repositoryTree.FindRecordByPath(folderPath) as paFolderRecord;

        if (eventFolder != null)
        {
            return eventFolder;
        }

        Log.Warn($"event_name=GlobalRegistrationFailureEventFolderPathIsNoFound Path={folderPath}");

        return _repositoryTree.GetRootFolder();
    }

    private void OpenRegistrationFailureIncident(RegistrationFailureEvent registrationFailureEvent)
    {
        // The incident id is a new GUID in hyphenated "D" form and serves both as record id and as
        // the IncidentID property.
        var incidentId = Guid.NewGuid().ToString("D");

        var incidentData = new ZalriVioRecordData("RegistrationFailureIncidents", incidentId);

        incidentData.AddOrUpdateProperty("IncidentID", incidentId);
        incidentData.AddOrUpdateProperty("VDAHostname", registrationFailureEvent.VDAName);
        incidentData.AddOrUpdateProperty("VDAHostId", registrationFailureEvent.VDAHostId);
        incidentData.AddOrUpdateProperty("IncidentStartTimeUTC", registrationFailureEvent.EventRecordingTimeUTC);
        incidentData.AddOrUpdateProperty("IncidentStatus", ZalriVioSchema.IncidentStatus.Open);

        // For a DDC event this is the event's MachineName; it becomes the incident's DDCHostname
        // and later limits which existing events are linked.
        string initialDdcHostname = ExtractDdcMachineHostname(registrationFailureEvent);

        incidentData.AddOrUpdateProperty("DDCHostname", initialDdcHostname);
        incidentData.AddOrUpdateProperty("DeregistrationReasonCode", (ZalriVioSchema.CitrixDeregistrationReasonCode)registrationFailureEvent.RecordData.Properties["DeregistrationReasonCode"].Value);
        incidentData.AddOrUpdateProperty("DeregistrationReasonMessage", (string)registrationFailureEvent.RecordData.Properties["DeregistrationReason"].Value);
        incidentData.AddOrUpdateProperty("DDCVersion", (string)registrationFailureEvent.RecordData.Properties["DDCVersion"].Value);
        incidentData.AddOrUpdateProperty("VolatileFolderPath", (string)registrationFailureEvent.RecordData.Properties["VolatileFolderPath"].Value);

        // The opening DDC event counts as the first correlated DDC event, so a new incident starts
        // at one DDC event and zero VDA events.
        incidentData.AddOrUpdateProperty("CorrelatedDDCEventsCount", GetPerfDataInstance(1));
        incidentData.AddOrUpdateProperty("CorrelatedVDAEventsCount", GetPerfDataInstance(0));

        // Runs after the explicit properties are set; mapping only fills empty targets, so the
        // VolatileFolderPath written above is kept unless it is null or whitespace.
        MapEventDetailsToIncident(registrationFailureEvent.RecordData, incidentData);

        // Earlier local events for the same VDA are adopted when they have no incident yet, are
        // not the opening event, and pass the static VDA-disconnection check. DDC events also
        // qualify only if their MachineName equals this incident's DDC hostname.
        var eventsToBeAssociatedWithIncident = _recordsDb.QueryRecordsByPropertyValue(
                "GlobalRegistrationFailureEvents",
                "VDAName",
                registrationFailureEvent.VDAName
            )
            .Cast<RegistrationFailureEventRecord>()
            .Where(it => string.IsNullOrEmpty((string)it.Properties["IncidentId"].Value))
            .Where(it => !string.Equals(it.ID, registrationFailureEvent.EventId, StringComparison.OrdinalIgnoreCase))
            .Where(it => ShouldCreateIncident((ZalriVioSchema.MachineType)it.Properties["MachineType"].Value, (int)it.Properties["EventID"].Value))
            .Where(it => IsFirstConnectionFailureAfterVdaBoot(it, initialDdcHostname))
            .ToList();

        // One transaction covers linking the opening event, correlating adopted events and
        // inserting the incident, so all of them commit together.
        var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);
        AssignIncidentIdToRegistrationFailureEvent(registrationFailureEvent.EventId, incidentId, transaction);

        foreach (var eventToBeAssociatedWithIncident in eventsToBeAssociatedWithIncident)
        {
            CorrelateWithRegistrationFailureEvents(
                eventToBeAssociatedWithIncident.GetRecordData(),
                incidentData,
                transaction
            );

            Log.Debug($"event_name=AssignedIncidentForExistingRegistrationFailureEvent machine_name={registrationFailureEvent.VDAName} event_id={eventToBeAssociatedWithIncident.ObjectGuid} incident_id={incidentId}");
        }

        // The incident record is built only after the loop, so its correlated counters and mapped
        // details include every adopted event.
        incidentData.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);

        var incidentRecordParams = CreateIncidentRecordCreationParams(registrationFailureEvent.VDAName, incidentData);

        var incidentRecord = (RegistrationFailureIncidentRecord)_recordsDb.CreateRecord(incidentRecordParams);

        transaction.AddRecord(incidentRecord, false);

        transaction.Commit();

        Log.Debug($"event_name=OpenedRegistrationFailureIncident machine_name={registrationFailureEvent.VDAName} event_id={registrationFailureEvent.EventId} incident_id={incidentId}");
    }

    private RegistrationFailureIncidentRecordCreationParam CreateIncidentRecordCreationParams(string vdaHostname, ZalriVioRecordData incidentRecordData)
    {
        // The VDA machine guid and the folder found by FindVdaMachine go into the creation
        // parameters; the folder becomes the incident's parent.
        MonitorRecordHelper.FindVdaMachine(_computersComponent, _repositoryTree, Log, vdaHostname, out Guid? vdaMachineGuid, out paFolderRecord foundVdaMachine);

        var recordParams = (RegistrationFailureIncidentRecordCreationParam)_recordsDb.CreateCreationParams(incidentRecordData);

        recordParams.VdaMachineGuid = vdaMachineGuid;
        recordParams.ParentFolder = foundVdaMachine;

        return recordParams;
    }

    /// <summary>
    /// Closes every open incident for the VDA, not only the selected one. The selected incident,
    /// the newest one from the event's DDC or else the newest overall, is the only one that gets
    /// the event linked. Example: open incidents from DDC-A at 09:00 and from DDC-B at 09:05 with a
    /// DDC-A event close both, and the event links to the 09:00 incident.
    /// </summary>
    private void CloseRegistrationFailureIncidents(RegistrationFailureEvent brokerHardRegistrationEvent)
    {
        var incidentRecords = GetOpenIncidentsForVda(brokerHardRegistrationEvent.VDAName);

        if (incidentRecords.Count == 0)
        {
            Log.Warn($"event_name=MissingOpenRegistrationFailureIncidentForBrokerHardRegistrationEvent machine_name={brokerHardRegistrationEvent.VDAName} event_id={brokerHardRegistrationEvent.EventId}");
            // With no open incident the event stays stored locally without an IncidentId.
            return;
        }

        var incidentDdcHostname = ExtractDdcMachineHostname(brokerHardRegistrationEvent);

        RegistrationFailureIncidentRecord latestOpenIncidentForVda;
        if (incidentRecords.Count > 1)
        {
            Log.Warn($"event_name=MultipleOpenRegistrationFailureIncidents machine_name={brokerHardRegistrationEvent.VDAName} event_id={brokerHardRegistrationEvent.EventId} count={incidentRecords.Count}");

            if (string.IsNullOrEmpty(incidentDdcHostname) == false)
            {
                // Incidents are sorted by start time, so LastOrDefault picks the newest open
                // incident raised by the same DDC.
                latestOpenIncidentForVda = incidentRecords.LastOrDefault(it => string.Equals((string)it.Properties["DDCHostname"].Value, incidentDdcHostname, StringComparison.OrdinalIgnoreCase));

                if (latestOpenIncidentForVda == null)
                {
                    Log.Warn($"event_name=NoMatchingDdcIncidentForBrokerHardRegistration machine_name={brokerHardRegistrationEvent.VDAName} ddc_hostname={incidentDdcHostname} event_id={brokerHardRegistrationEvent.EventId}");
                    latestOpenIncidentForVda = incidentRecords.Last();
                }
            }
            else
            {
                latestOpenIncidentForVda = incidentRecords.Last();
            }
        }
        else
        {
            latestOpenIncidentForVda = incidentRecords.Single();
        }

        var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);

        var latestIncidentId = (string)latestOpenIncidentForVda.Properties["IncidentID"].Value;

        foreach (var incidentRecord in incidentRecords)
        {
            var incidentId = (string)incidentRecord.Properties["IncidentID"].Value;

            var incidentData = incidentRecord.GetRecordData();

            incidentData.AddOrUpdateProperty("IncidentEndTimeUTC", brokerHardRegistrationEvent.EventRecordingTimeUTC);
            incidentData.AddOrUpdateProperty("IncidentStatus", ZalriVioSchema.IncidentStatus.Closed);
            incidentData.AddOrUpdateProperty("ResolutionMethod", ZalriVioSchema.IncidentResolutionMethod.VdaSuccessfulRegistration);
            // Duration is measured from the incident start to the registration event's recording
            // time, e.g. 09:00 to 09:12 UTC gives 12 minutes.
            incidentData.AddOrUpdateProperty("ResolutionDuration", brokerHardRegistrationEvent.EventRecordingTimeUTC - (DateTime)incidentRecord.Properties["IncidentStartTimeUTC"].Value);
            incidentData.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);

            // Details from the registration event only fill fields still empty on each incident,
            // and the closing event also counts as one more correlated DDC event.
            MapEventDetailsToIncident(brokerHardRegistrationEvent.RecordData, incidentData);
            IncrementPerfDataPropertyValue(incidentData, "CorrelatedDDCEventsCount");

            transaction.Update(incidentData);

            Log.Debug($"event_name=ClosedRegistrationFailureIncident machine_name={brokerHardRegistrationEvent.VDAName} event_id={brokerHardRegistrationEvent.EventId} incident_id={incidentId}");
        }

        //Link the broker hard registration event to the latest incident
        AssignIncidentIdToRegistrationFailureEvent(brokerHardRegistrationEvent.EventId, latestIncidentId, transaction);

        transaction.Commit();
    }

    /// <summary>
    /// Open incidents for a VDA, sorted oldest first by start time so that Last() returns the
    /// newest.
    /// </summary>
    private IReadOnlyCollection<RegistrationFailureIncidentRecord> GetOpenIncidentsForVda(string vdaHostname)
    {
        return _recordsDb.QueryRecordsByPropertyValue(
                "RegistrationFailureIncidents",
                "VDAHostname",
                vdaHostname
            )
            .Cast<RegistrationFailureIncidentRecord>()
            .Where(it => (ZalriVioSchema.IncidentStatus)it.Properties["IncidentStatus"].Value == ZalriVioSchema.IncidentStatus.Open)
            .OrderBy(it => (DateTime)it.Properties["IncidentStartTimeUTC"].Value)
            .ToList();
    }

    /// <summary>
    /// Returns the newest open incident for the VDA. If a DDC hostname is given, only incidents
    /// from that DDC count, so it returns false when the open incidents all belong to other DDCs.
    /// </summary>
    private bool GetOpenIncidentForVdaOrDdc(string vdaHostname, string ddcHostname, out RegistrationFailureIncidentRecord incidentRecord)
    {
        var incidentRecords = GetOpenIncidentsForVda(vdaHostname);

        if (incidentRecords.Count == 0)
        {
            incidentRecord = null;
            return false;
        }

        if (string.IsNullOrEmpty(ddcHostname) == false)
        {
            incidentRecord = incidentRecords.LastOrDefault(it => string.Equals((string)it.Properties["DDCHostname"].Value, ddcHostname, StringComparison.OrdinalIgnoreCase));
        }
        else
        {
            incidentRecord = incidentRecords.Last();
        }

        return incidentRecord != null;
    }

    /// <summary>
    /// Events not from a DDC always qualify. A DDC event qualifies only if its MachineName equals
    /// the given hostname, ignoring case; OpenRegistrationFailureIncident passes the incident's DDC
    /// hostname here.
    /// </summary>
    private static bool IsFirstConnectionFailureAfterVdaBoot(RegistrationFailureEventRecord eventRecord, string vdaHostname)
    {
        if ((ZalriVioSchema.MachineType)eventRecord.Properties["MachineType"].Value != ZalriVioSchema.MachineType.DDC)
        {
            return true;
        }

        return
            string.Equals(
                (string)eventRecord.Properties["MachineName"].Value,
                vdaHostname,
                StringComparison.OrdinalIgnoreCase
                );
    }

    /// <summary>
    /// Resolves the event in the local table; an id with no local record is logged and skipped,
    /// with no update queued.
    /// </summary>
    private void AssignIncidentIdToRegistrationFailureEvent(string eventId, string incidentId, DBTransaction transaction)
    {
        var globalRegistrationFailureEvent = (RegistrationFailureEventRecord)_recordsDb.GetRecord("GlobalRegistrationFailureEvents", eventId);

        if (globalRegistrationFailureEvent == null)
        {
            Log.Warn($"event_name=GlobalRegistrationFailureEventNotFound event_id={eventId}");
            return;
        }

        AssignIncidentIdToRegistrationFailureEvent(globalRegistrationFailureEvent, incidentId, transaction);
    }

    /// <summary>
    /// Sets IncidentId on a copy of the record data and queues the update; nothing changes until
    /// the caller commits.
    /// </summary>
    private static void AssignIncidentIdToRegistrationFailureEvent(RegistrationFailureEventRecord eventRecord, string incidentId, DBTransaction transaction)
    {
        var data = eventRecord.GetRecordData();

        data.AddOrUpdateProperty("IncidentId", incidentId);

        transaction.Update(data);
    }

    /// <summary>
    /// Returns false only for VDA events whose id equals EventIdDisconnectionFromDdc; every other
    /// machine type or event id returns true.
    /// </summary>
    private static bool ShouldCreateIncident(ZalriVioSchema.MachineType machineType, int eventId)
    {
        return machineType != ZalriVioSchema.MachineType.VDA ||
                eventId != RegistrationFailureEvent.EventIdDisconnectionFromDdc;
    }

    /// <summary>
    /// Indicates if shall create an incident with a given connection error code.
    /// </summary>
    /// <returns><see langword="true"/> if shall create a registration failure incident for a given registration failure connection error code; otherwise, <see langword="false"/>.</returns>
    private bool ShouldCreateIncident(RegistrationFailureEvent registrationFailureEvent)
    {
        // Three checks run in order, and each can veto: the event type, the reason code, and
        // whether an incident is already open for this VDA and DDC.
        bool isVdaOrDdcFailureEvent =
            registrationFailureEvent.EventType == RegistrationFailureEventType.RegistrationFailure ||
            registrationFailureEvent.EventType == RegistrationFailureEventType.DeregistrationSucceeded;

        if (isVdaOrDdcFailureEvent == false)
        {
            return false; //Shall not create failure incidents based on other event types
        }

        var reasonCode = (ZalriVioSchema.CitrixDeregistrationReasonCode)registrationFailureEvent.RecordData.Properties["DeregistrationReasonCode"].Value;
        if (ShouldCreateRegistrationFailureIncidentForConnectionErrorCode(reasonCode) == false)
        {
            Log.Debug($"event_name=SkippedIncidentCreationForGracefulDeregistration machine_name={registrationFailureEvent.VDAName} event_id={registrationFailureEvent.EventId} event_type={registrationFailureEvent.EventType} reason_code={reasonCode}");
            return false;
        }

        // Duplicates are prevented only per VDA and DDC pair: an open incident from DDC-A does not
        // stop an event from DDC-B from opening a second incident for the same VDA.
        var ddcHostname = ExtractDdcMachineHostname(registrationFailureEvent);
        if (GetOpenIncidentForVdaOrDdc(registrationFailureEvent.VDAName, ddcHostname, out RegistrationFailureIncidentRecord incidentRecord))
        {
            Log.Debug($"event_name=SkippedIncidentCreationDueToExistingIncident machine_name={registrationFailureEvent.VDAName} ddc_hostname={ddcHostname} event_id={registrationFailureEvent.EventId} incident_id={incidentRecord.ObjectGuid}");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Indicates if shall create an incident for a given registration failure connection error code.
    /// </summary>
    private static bool ShouldCreateRegistrationFailureIncidentForConnectionErrorCode(ZalriVioSchema.CitrixDeregistrationReasonCode? reasonCode)
    {
        //Skip incident creation for graceful deregistrations
        if (reasonCode == null)
        {
            return true; //This property value is optional and shall be a strict sense missing
        }

        // The seven codes below are treated as graceful deregistrations that need no incident; any
        // other value, listed in the enum or not, creates one.
        switch (reasonCode.Value)
        {
            case ZalriVioSchema.CitrixDeregistrationReasonCode.BrokerRestart:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.AdminInitiated:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.MachineRegistrationInactive:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.UnregistrationRequestByAgent:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.AgentOperationTimeoutFailure:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.AgentOperationProcessFailure:
            case ZalriVioSchema.CitrixDeregistrationReasonCode.ClientRequestCancellation:
                return false;

            default:
                return true;
        }
    }

    /// <summary>
    /// For an event not from a DDC, the DDC hostname comes from its DeliveryController property, so
    /// the event joins the newest open incident for that VDA and controller. With no match it stays
    /// unlinked.
    /// </summary>
    private void CorrelateWithRegistrationFailureEvents(RegistrationFailureEvent registrationFailureEvent)
    {
        var ddcHostname = ExtractDdcMachineHostname(registrationFailureEvent);
        if (GetOpenIncidentForVdaOrDdc(registrationFailureEvent.VDAName, ddcHostname, out RegistrationFailureIncidentRecord incidentRecord) == false)
        {
            Log.Debug($"event_name=MissingOpenRegistrationFailureIncidentForEvent machine_name={registrationFailureEvent.VDAName} ddc_hostname={ddcHostname} machine_type={registrationFailureEvent.MachineType} event_id={registrationFailureEvent.EventId}");
            return;
        }

        // Each correlation outside incident opening uses its own transaction and commits
        // immediately.
        var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);
        CorrelateWithRegistrationFailureEvents(registrationFailureEvent.RecordData, incidentRecord.GetRecordData(), transaction);
        transaction.Commit();
    }

    /// <summary>
    /// The incident data is changed in memory before the update is queued, so the queued update
    /// carries the new counters and details; then the event gets the incident's record id.
    /// </summary>
    private void CorrelateWithRegistrationFailureEvents(ZalriVioRecordData eventData, ZalriVioRecordData incidentData, DBTransaction transaction)
    {
        UpdateIncidentRecord(eventData, incidentData);

        transaction.Update(incidentData);

        AssignIncidentIdToRegistrationFailureEvent(eventData.RecordId, incidentData.RecordId, transaction);
    }

    /// <summary>
    /// VDA and DDC events increment their own counters; other machine types change no counter but
    /// still map details and refresh LastUpdateTimeUTC.
    /// </summary>
    private static void UpdateIncidentRecord(ZalriVioRecordData eventData, ZalriVioRecordData incidentData)
    {
        Log.Debug($"event_name=UpdateIncidentRecordData machine_name={(string)eventData.Properties["VDAName"].Value} event_id={eventData.RecordId} incident_id={incidentData.RecordId}");

        MapEventDetailsToIncident(eventData, incidentData);

        switch ((ZalriVioSchema.MachineType)eventData.Properties["MachineType"].Value)
        {
            case ZalriVioSchema.MachineType.VDA:
                IncrementPerfDataPropertyValue(incidentData, "CorrelatedVDAEventsCount");
                break;
            case ZalriVioSchema.MachineType.DDC:
                IncrementPerfDataPropertyValue(incidentData, "CorrelatedDDCEventsCount");
                break;
        }

        incidentData.AddOrUpdateProperty("LastUpdateTimeUTC", DateTime.UtcNow);
    }

    private static void MapEventDetailsToIncident(ZalriVioRecordData eventData, ZalriVioRecordData incidentData)
    {
        // The local function captures both records so each mapping line only names the source and
        // target properties.
        void AddOrUpdatePropertyValueFrom(string sourcePropertyName, string incidentPropertyName)
        {
            AddOrUpdateIncidentPropertyValueFromEvent(eventData, sourcePropertyName, incidentData, incidentPropertyName);
        }
    
        AddOrUpdatePropertyValueFrom("XDSiteGuid", "XDSiteGuid");
        AddOrUpdatePropertyValueFrom("xdSiteName", "CitrixSiteName");
        AddOrUpdatePropertyValueFrom("VDAAgentVersion", "VDAVersion");
        AddOrUpdatePropertyValueFrom("VDAIP", "VDAIPAddress");
        AddOrUpdatePropertyValueFrom("MachineCatalogName", "CatalogName");
        AddOrUpdatePropertyValueFrom("DeliveryGroupId", "DeliveryGroupId");
        AddOrUpdatePropertyValueFrom("DeliveryGroupName", "DeliveryGroupName");
        AddOrUpdatePropertyValueFrom("HypervisorName", "HypervisorConnectionName");
        AddOrUpdatePropertyValueFrom("VDAInMaintenanceMode", "VDAInMaintenanceMode_AtIncident");
        AddOrUpdatePropertyValueFrom("UserSessionCount", "UserSessionCount_AtIncident");
        AddOrUpdatePropertyValueFrom("VolatileFolderPath", "VolatileFolderPath");
        AddOrUpdatePropertyValueFrom("SourceType", "SourceType");
    }

    /// <summary>
    /// Fills a target only when it is empty, so the first event carrying a value wins. Example:
    /// CitrixSiteName "SiteA" stays when a later event has "SiteB", but an empty or whitespace
    /// string is replaced. A null source changes nothing, and non-string targets such as false or 0
    /// count as already set.
    /// </summary>
    private static void AddOrUpdateIncidentPropertyValueFromEvent(ZalriVioRecordData eventRecordData, string sourcePropertyName, ZalriVioRecordData incidentRecordData, string targetPropertyName)
    {
        var sourcePropertyValue = eventRecordData.GetPropertyValueOrDefault(sourcePropertyName, null);
        if (sourcePropertyValue == null)
        {
            return;
        }

        var targetPropertyValue = incidentRecordData.GetPropertyValueOrDefault(targetPropertyName, null);
        bool isEmptyPropertyValue = targetPropertyValue == null || (targetPropertyValue is string && string.IsNullOrWhiteSpace((targetPropertyValue as string)));
        if (!isEmptyPropertyValue)
        {
            return;
        }

        incidentRecordData.AddOrUpdateProperty(targetPropertyName, sourcePropertyValue);
    }

    /// <summary>
    /// A missing counter, or one that is not PerfData, counts as 0 and becomes 1. Otherwise
    /// fCurrentValue plus one is stored as a new PerfData instance.
    /// </summary>
    private static void IncrementPerfDataPropertyValue(ZalriVioRecordData incidentRecordData, string performanceCounterValueName)
    {
        var counterValue = incidentRecordData.GetPropertyValueOrDefault(performanceCounterValueName, null) as PerfData;
        var curValue = counterValue?.fCurrentValue ?? 0f;

        ++curValue;

        incidentRecordData.AddOrUpdateProperty(performanceCounterValueName, GetPerfDataInstance(curValue));
    }

    /// <summary>
    /// The history timestamp uses the local clock, unlike the UTC times on the incident properties.
    /// </summary>
    private static PerfData GetPerfDataInstance(float value)
    {
        return new PerfData
        {
            LastValue = new HistoryValue()
            {
                Value = value,
                TimeStamp = DateTime.Now
            },
            Tag = String.Empty
        };
    }

    /// <summary>
    /// Runs at most once a minute by the local clock. Rows are removed by age alone, so an incident
    /// still open after 4 hours is deleted like a closed one.
    /// </summary>
    private void RemoveObsoleteLocalData()
    {
        DateTime currentTime = DateTime.Now;

        if (_lastTimeWhenObsoleteLocalDataWasRemoved != null && currentTime - _lastTimeWhenObsoleteLocalDataWasRemoved < TimeSpan.FromMinutes(1.0))
        {
            return;
        }

        var maxRetainedRecordDuration = TimeSpan.FromHours(4.0);
        // The cutoff is inclusive and in UTC: at 14:00 UTC, events recorded and incidents started
        // at or before 10:00 UTC are removed.
        var obsoleteRecords = DateTime.UtcNow - maxRetainedRecordDuration;

        List<string> oldRegistrationFailureEventIds = _recordsDb.GetTableRecords("GlobalRegistrationFailureEvents")
            .Where(it => (DateTime)it.Value.Properties["EventRecordingTimeUTC"].Value <= obsoleteRecords)
            .Select(it => it.Key)
            .ToList();

        List<string> oldRegistrationFailureIncidentIds = _recordsDb.GetTableRecords("RegistrationFailureIncidents")
            .Where(it => (DateTime)it.Value.Properties["IncidentStartTimeUTC"].Value <= obsoleteRecords)
            .Select(it => it.Key)
            .ToList();

        var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);

        RemoveRecordsFromTable("GlobalRegistrationFailureEvents", oldRegistrationFailureEventIds, transaction);
        RemoveRecordsFromTable("RegistrationFailureIncidents", oldRegistrationFailureIncidentIds, transaction);

        transaction.Commit();

        // The timestamp is set only after the commit, so a failure before this point makes the
        // next tick try again.
        _lastTimeWhenObsoleteLocalDataWasRemoved = currentTime;

        Log.Debug($"event_name=RemovedObsoleteRegistrationFailureData globalRegistrationFailureEventsCount={oldRegistrationFailureEventIds.Count} registrationFailureIncidents={oldRegistrationFailureIncidentIds.Count}");
    }

    /// <summary>
    /// Runs at most every 30 minutes and asks every node to delete its own registration failure
    /// events older than 4 hours and connection failure logs older than 1 hour.
    /// </summary>
    private void RemoveObsoleteRemoteData()
    {
        DateTime currentTime = DateTime.Now;

        if (_lastTimeWhenObsoleteRemoteDataWasRemoved != null && currentTime - _lastTimeWhenObsoleteRemoteDataWasRemoved < TimeSpan.FromMinutes(30.0))
        {
            return;
        }

        var maxRetainedEventRecordDuration = TimeSpan.FromHours(4.0);
        var obsoleteEventRecordTime = DateTime.UtcNow - maxRetainedEventRecordDuration;

        var maxRetainedRegistrationLogRecordDuration = TimeSpan.FromHours(1.0);
        var obsoleteRegistrationLogTime = DateTime.UtcNow - maxRetainedRegistrationLogRecordDuration;

        // The node list is copied before the loop, and each node has its own try/catch, so one
        // failing node does not stop cleanup on the others.
        foreach (var node in _monitorCluster.Nodes.ToArray())
        {
            try
            {
                Log.Debug($"event_name=RemoveObsoleteRemoteData node={node.Name} latestObsoleteRecordTimeForRegistrationFailureEvents={obsoleteEventRecordTime} latestObsoleteRecordTimeForCitrixConnectionFailureLogs={obsoleteRegistrationLogTime}");

                var registrationFailureEventsService = node.GetRegistrationFailureEventsService();

                registrationFailureEventsService.Proxy.DeleteRegistrationFailureEvents(obsoleteEventRecordTime);
                registrationFailureEventsService.Proxy.DeleteCitrixConnectionFailureLogs(obsoleteRegistrationLogTime);
            }
            catch (Exception e)
            {
                Log.Error($"event_name=RemoveObsoleteRemoteDataFailed node=" + node.Name, e);
            }
        }

        // The timestamp is set even when some nodes failed, so those nodes wait for the next
        // 30-minute window.
        _lastTimeWhenObsoleteRemoteDataWasRemoved = currentTime;

        Log.Debug($"event_name=RemovedObsoleteRegistrationFailureRemoteDataCompleted");
    }

    /// <summary>
    /// For a DDC event the DDC hostname is the event's MachineName; for any other machine type it
    /// is the DeliveryController property.
    /// </summary>
    private static string ExtractDdcMachineHostname(RegistrationFailureEvent eventRecord)
    {
        if (eventRecord.MachineType != ZalriVioSchema.MachineType.DDC)
        {
            return (string)eventRecord.RecordData.Properties["DeliveryController"].Value;
        }

        return (string)eventRecord.RecordData.Properties["MachineName"].Value;
    }
}
