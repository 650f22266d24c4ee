/*
 * Watches several record tables, the agent connection stream and record severity changes, and
 * turns each relevant change into continued incident observations for incident triggers.
 * StartObserving registers the handlers. Most handlers filter the record, ask the incidents
 * inspector (and, for advanced triggers, a lazily resolved triggers manager) which creation
 * parameters apply, and pass them to CreateAndAddContinuedIncidents. HandleContinuedIncident picks
 * the observation class from the trigger type and stores it in one of five two-level maps, keyed
 * by record id and then by a sub-key. Removing a record or a channel disposes and drops that
 * record's stored observations. ObserveRecordsByTableForScheduled runs one scheduled trigger over
 * every record of a table.
 */
using log4net;
using Microsoft.Win32;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.ConnectionCheckProviders;
using CalnoRix.ZalriVio.Client.Incidents.Observer;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Common.Interfaces;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;
using CalnoRix.Kernel;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// defines method for DBObserver which observe multiple db tables
    /// </summary>
    public class TriggersObserver : DBObserver, IContinuedComputerDownIncidentsProvider
    {
        /// <summary>
        /// Logger for general observer messages. Scheduled-trigger runs log separately through
        /// triggerLogger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("TriggersObserver");

        /// <summary>
        /// Source of record queries and of the record, channel and field observables created in
        /// StartObserving and ObserveComplexTrigger.
        /// </summary>
        private readonly IRecordsDB RecordsDB;
        /// <summary>
        /// Raises RecordSeverityChanged, which is subscribed in StartObserving and unsubscribed in
        /// StopObserving.
        /// </summary>
        private readonly IStressProvider StressProvider;
        /// <summary>
        /// Raises ConnectionDisrupted, which OnMachineLoseConnection handles. The same subscribe
        /// and unsubscribe pairing as StressProvider applies.
        /// </summary>
        private readonly IAgentsManager AgentsManager;
        /// <summary>
        /// Decides which continued incidents each kind of event produces. The record-added and
        /// record-updated paths call it with ?., but the session, process, event and computer-down
        /// handlers call it directly, so those handlers require it to be non-null.
        /// </summary>
        private IIncidentsInspector IncidentsInspector;
        /// <summary>
        /// Supplies the independent-site mode, the aggregator roles and the current site id that
        /// ShouldLogRecord combines to accept or skip folder records.
        /// </summary>
        private readonly IIndependentSitesHelper IndependentSitesHelper;
        /// <summary>
        /// Observables for the Sessions, XD_Sessions, Processes and Events tables, created and
        /// activated in StartObserving. XDSessionsTableObservable stays null when the registry
        /// setting turns that table off.
        /// </summary>
        DBRecordObservable SessionsTableObservable;
        DBRecordObservable XDSessionsTableObservable;
        DBRecordObservable ProcessesTableObservable;
        DBRecordObservable EventsTableObservable;
        /// <summary>
        /// Resolved from the ISystem service on the first added or updated record, inside the lock.
        /// It stays null until then.
        /// </summary>
        ITriggersManager triggersManager;

        /// <summary>
        /// holds relevant ContinuedIncidents objects <see cref="ContinuedIncidentsObservation"/>.
        /// key is the record Id, value is a dictionary with a sub-key (string) and value (<see cref="ContinuedIncidentsObservation"/>)
        /// </summary>
        MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidents = new MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation>();

        /// <summary>
        /// holds relevant ContinuedIncidents objects for advanced triggers <see cref="ContinuedIncidentsObservation"/>.
        /// key is the record Id, value is a dictionary with a sub-key (string) and value (<see cref="ContinuedIncidentsObservation"/>)
        /// </summary>
        MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedAdvancedIncidents = new MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation>();

        /// <summary>
        /// holds the ContinuedComputerDown incidents <see cref="ContinuedIncidentsObservation"/>.
        /// key is the ComputerDown Incident Id (=Machine Record Id), value is a dictionary with a sub-key (string) and value (<see cref="ContinuedIncidentsObservation"/>).
        /// <para>
        /// each such a ContinuedIncidentsObservation holds the actual computerDown incident that is responsible for the trigger invocation.
        /// </para>
        /// </summary>
        MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedComputerDownIncidents = new MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation>();

        /// <summary>
        /// holds the SessionStateChanged incidents <see cref="ContinuedIncidentsObservation"/>.
        /// key is the session record Id, value is a dictionary with a sub-key (string) and value (<see cref="ContinuedIncidentsObservation"/>).
        /// </summary>
        MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedSessionStateChangedIncidents = new MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation>();
        /// <summary>
        /// holds relevant ContinuedIncidents objects for scheduled triggers <see cref="ContinuedIncidentsObservation"/>.
        /// <para>
        /// key is the record Id, value is a dictionary with a sub-key (string) and value (<see cref="ContinuedIncidentsObservation"/>)
        /// </para>
        /// </summary>
        MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedScheduledIncidents = new MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation>();
        /// <summary>
        /// Serializes OnRecordAdded and OnRecordUpdated, so the lazy triggersManager lookup and the
        /// advanced incident creation for one event finish before the next event starts.
        /// </summary>
        private readonly object m_syncConinuedIncidents;

        /// <summary>
        /// Stores the collaborators and reads the scheduled-incident reporting flag once from the
        /// registry. A later change to that registry value only affects a new instance. Observing
        /// does not begin here; it starts when StartObserving runs.
        /// </summary>
        public TriggersObserver(IRecordsDB recordsDB, IStressProvider stressProvider, IAgentsManager agentManager, IIncidentsInspector incidentsInspector, IIndependentSitesHelper independentSitesHelper)
        {
            this.RecordsDB = recordsDB;
            this.StressProvider = stressProvider;
            this.AgentsManager = agentManager;
            this.IncidentsInspector = incidentsInspector;
            this.IndependentSitesHelper = independentSitesHelper;
            this.complexTriggerObservables = new Dictionary<string, DBRecordFieldsObservable>();
            this.m_syncConinuedIncidents = new object();
            this.isEnableScheduledIncidentsSplunkReporting = IsEnableScheduledIncidentsSplunkReadFromRegistry();
        }

        /// <summary>
        /// Field observables for advanced triggers, keyed by table name. OnObservableAdded fills
        /// it, and OnObservableRemoved or OnRemoveAdvancedTriggersObservables empty it. Adding a
        /// table that is already present makes Dictionary.Add throw inside ObserveComplexTrigger.
        /// </summary>
        public Dictionary<string, DBRecordFieldsObservable> complexTriggerObservables { get; private set; }

        #region Impl. IContinuedComputerDownIncidentsProvider

        /// <summary>
        /// returns a list of machine down incident
        /// </summary>
        public IReadOnlyCollection<ContinuedIncidentsObservation> ContinuedComputerDownIncidents
        {
            get
            {
                // Flattens every machine's inner dictionary into a single array. Callers get a
                // snapshot they can iterate while the maps keep changing.
                return continuedComputerDownIncidents.Values.SelectMany(c => c.Values).ToArray();
            }
        }

        public void OnObservableUpdated(object sender, CalnoRix.ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs e)
        {
            // Replaces the watched field list of the table's existing field observable. An unknown
            // table name is ignored.
            if (complexTriggerObservables.TryGetValue(e.TableName, out var fieldsObservable))
                fieldsObservable?.ReplaceInterstingProperites(e.Properties);
        }
        public void OnObservableRemoved(object sender, CalnoRix.ZalriVio.Client.Incidents.Observer.RemoveObservableEventArgs e)
        {
            // The observable is fetched before removal so it can still be disposed after it leaves
            // the map. For a table that is not present, both the lookup and the removal do nothing
            // and Dispose is skipped.
            complexTriggerObservables.TryGetValue(e.TableName, out var fieldsObservable);
            var removed = complexTriggerObservables.Remove(e.TableName);
            fieldsObservable?.Dispose();
        }
        /// <summary>
        /// Starts a field observable on the Records view of a newly added advanced-trigger table,
        /// watching the properties carried by the event.
        /// </summary>
        public void OnObservableAdded(object sender, CalnoRix.ZalriVio.Client.Incidents.Observer.AddOrUpdateObservableEventArgs e) => ObserveComplexTrigger(e.TableName, e.Properties, RecordsDBQueryType.Records);

        #endregion

        #region rule 1 - scope: OneClickConfig
        /// <summary>
        /// handle rule 1 - color code
        /// </summary>
        /// <param name="paRecord">paRecord which changed severity</param>
        private void OnSeverityChanged(object sender, RecordSeverityChangedEventArgs paRecord)
        {
            // Folder records outside this node's aggregation role are dropped before any incident
            // state is created for them.
            if (!this.ShouldLogRecord(paRecord.Record))
                return;

            // Gets or creates the record's entry in continuedIncidents, so the inspector receives
            // the incidents already open for this record. For a record seen for the first time, an
            // empty inner dictionary is created and stays in the map.
            var continuedIncidentsOfRecord = this.GetRecordContinuedIncidents(paRecord.Record.ID);
            var incidentsParams = IncidentsInspector.OnRecordStressContinuedIncidentsExamination(continuedIncidentsOfRecord,paRecord);
            // A null result means the inspector found nothing to create for this severity change.
            if (incidentsParams != null)
            {
                this.CreateAndAddContinuedIncidents(incidentsParams);
            }
        }
        #endregion

        #region rule 3 - scope: New record
        /// <summary>
        /// handles a record added to a table observed for advanced triggers
        /// </summary>
        /// <param name="paRecord">the added record event</param>
        private void OnRecordAdded(AddRecordEventArgs paRecord)
        {
            // The same aggregation-role filter as the severity path. Non-folder records always
            // pass.
            if (!this.ShouldLogRecord(paRecord.Record))
                return;

            // The whole examination runs under one lock, so two added or updated events cannot
            // resolve the triggers manager twice or interleave their incident creation.
            lock (m_syncConinuedIncidents)
            {
                // Advanced-trigger incidents live in continuedAdvancedIncidents, because field
                // observables created by ObserveComplexTrigger feed this handler.
                var continuedIncidentsOfRecord = this.GetAdvancedRecordContinuedIncidents(paRecord.Record.ID);
                // Lazy resolution. If the service directory yields no manager, triggersManager
                // stays null and the lookup is retried on the next event.
                if (this.triggersManager == null)
                {
                    var system = ServiceDirector.GetService<ISystem>();
                    this.triggersManager = system.GetProvider<ITriggersManager>();
                }
                // Trigger ids matched by the triggers manager. This is null when no manager
                // exists, and the inspector then receives null ids.
                HashSet<string> triggerIds = this.triggersManager?.OnRecordAdded(paRecord);
                // find the required triggers by the record type
                var incidentsParams = this.IncidentsInspector?.OnRecordAdded(paRecord.Record, triggerIds, continuedIncidentsOfRecord);

                // A null list from the inspector (or a null inspector) creates nothing.
                if (incidentsParams != null)
                {
                    this.CreateAndAddContinuedIncidents(incidentsParams);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as OnRecordAdded, but also hands the old field values to the
        /// inspector and then re-examines the record's scheduled incidents. Any exception raised
        /// inside is logged and not rethrown to the observable that called it.
        /// </summary>
        private void OnRecordUpdated(UpdateRecordEventArgs paRecord)
        {
            try
            {
                if (!this.ShouldLogRecord(paRecord.Record))
                    return;

                lock (m_syncConinuedIncidents)
                {
                    // Gets or creates the record's advanced entry before asking the inspector,
                    // exactly as OnRecordAdded does.
                    var continuedIncidentsOfRecord = this.GetAdvancedRecordContinuedIncidents(paRecord.Record.ID);
                    if (this.triggersManager == null)
                    {
                        var system = ServiceDirector.GetService<ISystem>();
                        this.triggersManager = system.GetProvider<ITriggersManager>();
                    }
                    // The triggers manager receives the whole update event, including its results,
                    // and returns the ids of the triggers that match.
                    HashSet<string> triggerIds = this.triggersManager?.OnRecordUpdated(paRecord);
                    // find the required triggers by the record type
                    var incidentsParams = this.IncidentsInspector?.OnRecordUpdated(paRecord.Record, triggerIds, continuedIncidentsOfRecord, paRecord.Results.GetOldValues());

                    if (incidentsParams != null)
                    {
                        // Logs only when there is something to create. An empty list still reaches
                        // CreateAndAddContinuedIncidents, where the loop simply runs zero times.
                        if(incidentsParams.Count > 0)
                            log.Info($"TriggerObserver, record name = {paRecord.Record?.Identity} - OnRecordUpdated, continued incidents creation params list size = {incidentsParams.Count}");

                        this.CreateAndAddContinuedIncidents(incidentsParams);
                    }
                    // examine scheduled triggers for record (for server rebootTimeElapsedMs)
                    this.HandleUpdateRecordForScheduledIncidents(paRecord.Record.ID);
                }
            }
            catch (Exception e)
            {
                // The catch covers every step inside the lock, including the triggers manager, the
                // inspector and the scheduled-incident examination.
                log.Error($"TriggerObserver, record name = {paRecord.Record?.Identity} - Error in OnRecordUpdated, error = {e}");
            }
        }

        /// <summary>
        /// Any record that is not a folder passes. For a folder, the result depends on whether it
        /// lies in a branch below a volatile folder. Outside such a branch, the node must be the
        /// global aggregator in independent-site mode, or a folder aggregator otherwise. Inside
        /// such a branch, independent-site mode also requires the branch's site id to equal
        /// CurrentSiteId, ignoring case. Example: in independent-site mode, a folder aggregator for
        /// site A that receives a folder from site B's branch returns false.
        /// </summary>
        private bool ShouldLogRecord(paRecord paRecordToValidate)
        {
            //I'm only responsible for Folders - if not a folder I skip the removeRecord
            paFolderRecord paFolderRecord = paRecordToValidate as paFolderRecord;
            // A failed cast means the record is not a folder, so no site rules apply.
            if (null == paFolderRecord)
                return true;

            (bool foundBranchOfIndependentSiteFolder, string belongToSiteFolderId) = IsFolderBelongToIndependentSite(paFolderRecord);
            // Not in a volatile branch: only the aggregation role decides.
            if (!foundBranchOfIndependentSiteFolder)
            {
                //not in branch of independent site
                if (!(IndependentSitesHelper.IsIndependentSiteMode
                        ? IndependentSitesHelper.IsGlobalAggregator
                        : IndependentSitesHelper.IsFolderAggregator))
                {
                    log.Debug($"event_name=SkipFolderRecordInTriggerObserverDueToAggregationRoleWasNotFound record_identity={paRecordToValidate.Identity}");
                    return false;
                }
            }
            else
            {
                //in branch of independent site
                if (!(IndependentSitesHelper.IsIndependentSiteMode
                        ? (IndependentSitesHelper.IsFolderAggregator && IndependentSitesHelper.CurrentSiteId.Equals(belongToSiteFolderId, StringComparison.OrdinalIgnoreCase))
                        : IndependentSitesHelper.IsFolderAggregator))
                {
                    log.Debug($"event_name=SkipVolatileFolderRecordInTriggerObserver record_identity={paRecordToValidate.Identity}");
                    return false;
                }
            }
                

            return true;
        }

        /// <summary>
        /// Walks up through Parent links, starting with the folder itself. Once a volatile folder
        /// has been met, each further ancestor's FolderTreeItem.SiteId is checked, and the first
        /// non-blank one is returned with true. If the walk reaches the root, the result is (true,
        /// null) when a volatile folder was met and (false, null) otherwise. Example: volatile
        /// folder V under folder S, whose SiteId is "x", returns (true, "x").
        /// </summary>
        private (bool, string) IsFolderBelongToIndependentSite(paFolderRecord paFolderRecordToValidate)
        {
            bool isIncluedVolatileFolders = false;
            while (paFolderRecordToValidate != null)
            {

                if (!isIncluedVolatileFolders && (paFolderRecordToValidate as IVolatileFolder) != null)
                {
                    isIncluedVolatileFolders = true;
                }
                // The parent is taken before the site id check, so the volatile folder's own site
                // id is never read; only its ancestors' ids are.
                paFolderRecordToValidate = paFolderRecordToValidate.Parent;
                if (isIncluedVolatileFolders)
                {
                    var siteId = paFolderRecordToValidate?.FolderTreeItem?.SiteId;
                    if (!string.IsNullOrWhiteSpace(siteId)) 
                        return (true, siteId);
                }
            }

            return (isIncluedVolatileFolders, null);
        }

        /// <summary>
        /// Handles an update of a record that is observed for scheduled triggers:
        /// passes the record's scheduled continued incidents to the incidents inspector
        /// </summary>
        /// <param name="machineRecordId"> The id of the updated <see cref="paRecord"/> </param>
        private void HandleUpdateRecordForScheduledIncidents(string machineRecordId)
        {
            // Retrieves the record's scheduled continued incidents
            if (TryGetRecordScheduledContinuedIncidents(machineRecordId, out ConcurrentDictionary<string, ContinuedIncidentsObservation> matchingTriggersFaultNotifiers))
            {
                // The inspector is called only when the record holds at least one scheduled
                // incident. Records that no scheduled trigger has matched have no entry, because
                // TryGet does not create one.
                if (matchingTriggersFaultNotifiers?.Count > 0)
                {
                    log.Debug($"[{machineRecordId}] HandleUpdateRecordForScheduledIncidents - found scheduled continued incidents");
                    IncidentsInspector?.OnRecordUpdatedForScheduled(matchingTriggersFaultNotifiers);
                }
            }

        }

        /// <summary>
        /// Examines all records of the trigger's table against the given scheduled trigger
        /// and creates continued incidents for the matching records
        /// </summary>
        /// <param name="incidentTrigger"> The scheduled trigger to examine </param>
        public void ObserveRecordsByTableForScheduled(IncidentTrigger incidentTrigger)
        {
            string triggerName = incidentTrigger.TriggerName;
            string triggerId = incidentTrigger.TriggerID;
            
            // Debug markers around each run, tagged with the trigger id and name, so one trigger's
            // run can be followed through the scheduled-triggers log.
            triggerLogger.Debug($"[{triggerId}][{triggerName}] Start ObserveRecordsByTable");
            int totalUpdatedIncidents = 0;
            // The trigger config stores a table name, which is mapped to its view name before
            // querying.
            var tableName = ConsoleSchemaFactory.GetTableViewName(incidentTrigger.ConfigElement.TableName);
            try 
            {
                // Reads the whole table in one query. Each record is then filtered by
                // ShouldLogRecord and examined on its own.
                var records = RecordsDB.QueryTable<paRecord>(tableName);

                // Only non-null entries are counted for this log line.
                triggerLogger.Info($"[{triggerId}][{triggerName}] Get records from table - number of records in table '{tableName}' is {records.Count(r => r != null)}");

                foreach ( var record in records)
                    {
                        if (this.ShouldLogRecord(record))
                        {
                            // Counts records, not incidents. A record adds one when its
                            // examination produced any creation parameters, however many
                            // parameters there were.
                            totalUpdatedIncidents += ExamineRecordForScheduledTrigger(incidentTrigger, record)? 1 : 0;
                        }
                    }

                // Reports only when at least one record matched. HandleScheduledIncidentsCreated
                // also checks the registry flag.
                if (totalUpdatedIncidents > 0)
                    HandleScheduledIncidentsCreated(incidentTrigger, totalUpdatedIncidents);


            }
            catch (Exception e)
            {
                // An exception from the query or the loop stops this run. Records examined before
                // it keep their incidents, and the summary log below still prints the partial
                // count.
                var error = $"[{triggerId}][{triggerName}] Error occurred during records examination for triggers invocation, error = {e}";
                log.Error(error);
                triggerLogger.Error(error);

                global::CalnoRix.ZalriVio.Stats.IStatsController statsController = global::CalnoRix.ZalriVio.Stats.StatsController.GetController();
                statsController?.ReportEvent("ScheduledTriggerErrorObserveRecords",null,null, new Tuple<string, object>("trigger_name", incidentTrigger?.TriggerName), new Tuple<string, object>("trigger_id", incidentTrigger.TriggerID), new Tuple<string, object>("trigger_schedule_type", incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum.Description()), new Tuple<string, object>("error", e));
            }
            
            
            // Runs after both success and failure, so every run ends with a count line.
            triggerLogger.Info($"[{triggerId}][{triggerName}] Get records from table, results - in table '{tableName}', actual number of incidents created = {totalUpdatedIncidents}");

            triggerLogger.Debug($"[{triggerId}][{triggerName}] End ObserveRecordsByTable");
        }

        private void HandleScheduledIncidentsCreated(IncidentTrigger incidentTrigger, int totalIncidents)
        {
            // The flag was read once in the constructor. When it is false, nothing is reported for
            // successful runs.
            if (!isEnableScheduledIncidentsSplunkReporting) return;
            
            global::CalnoRix.ZalriVio.Stats.IStatsController statsController = global::CalnoRix.ZalriVio.Stats.StatsController.GetController();
            statsController?.ReportEvent("ScheduledTriggerIncidents", null, null, new Tuple<string, object>("trigger_name", incidentTrigger?.TriggerName), new Tuple<string, object>("trigger_schedule_type", incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum.Description()), new Tuple<string, object>("total_incidents", totalIncidents));
        }

        /// <summary> paramName registry read - ./S-1-5-20/Software/CalnoRix/ZalriVio/MonitorSvc/ScheduledTriggers </summary>
        private static readonly string ScheduledTriggersRegistrySubKey = $@"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\ScheduledTriggers";

        /// <summary> RegistryValue name - value 1: report created scheduled incidents to Splunk </summary>
        private const string EnableSplunkReportingRegistryValue = "EnableReportIncidentsSplunk";

        /// <summary>
        /// Logger for scheduled-trigger runs, separate from the general observer log.
        /// </summary>
        private readonly static ILog triggerLogger = LogManager.GetLogger("ScheduledTriggersLogger");

        /// <summary>
        /// Set once in the constructor. It is false when the registry key or value is missing or
        /// cannot be read.
        /// </summary>
        private bool isEnableScheduledIncidentsSplunkReporting;

        /// <summary>
        /// Read the related registry for reporting or not the created scheduled incidents to Splunk
        /// </summary>
        private bool IsEnableScheduledIncidentsSplunkReadFromRegistry()
        {
            // Opens the subkey under HKEY_USERS and returns true only when the value converts to
            // the integer 1. A missing key or value gives false, and any exception from opening or
            // converting is logged and gives false. Example: a DWORD 1 or the string "1" converts
            // to 1 and gives true, 2 gives false, and a non-numeric string throws inside Convert
            // and gives false.
            bool isEnableSplunkReportingReadFromRegistry = false;
            try
            {

                using (RegistryKey paClient = Registry.Users.OpenSubKey(TriggersObserver.ScheduledTriggersRegistrySubKey))
                {
                    if (paClient != null)
                    {
                        // The value is read here and again below. The inner null check covers the
                        // value disappearing between the two reads.
                        if (paClient.GetValue(TriggersObserver.EnableSplunkReportingRegistryValue) != null)
                        {
                            object isEnableSplunkReportingValueOfRegistry = paClient.GetValue(TriggersObserver.EnableSplunkReportingRegistryValue);
                            
                            if (isEnableSplunkReportingValueOfRegistry != null)
                            {
                                isEnableSplunkReportingReadFromRegistry = Convert.ToInt32(isEnableSplunkReportingValueOfRegistry) == 1;
                                log.Info($"IsEnableSplunkReportingReadFromRegistry - read registry {TriggersObserver.EnableSplunkReportingRegistryValue} succeeded , value is = {isEnableSplunkReportingReadFromRegistry}");
                                return isEnableSplunkReportingReadFromRegistry;
                            }
                            
                            log.Info($"IsEnableSplunkReportingReadFromRegistry - read registry {TriggersObserver.EnableSplunkReportingRegistryValue} failed , value is = {isEnableSplunkReportingReadFromRegistry}");
                            return isEnableSplunkReportingReadFromRegistry;
                        }
                    }
                    // Reached when the key is missing and also when the key exists but holds no
                    // such value.
                    log.Info($"IsEnableSplunkReportingReadFromRegistry - registry {TriggersObserver.EnableSplunkReportingRegistryValue} not found, value is = {isEnableSplunkReportingReadFromRegistry}");

                }

            }
            catch (Exception e)
            { log.Error($"IsEnableSplunkReportingReadFromRegistry failed = {e}"); }
            return isEnableSplunkReportingReadFromRegistry;
        }
        /// <summary>
        /// Checks whether the given <paramref name="paRecord"/> should be filtered to create new incident.
        /// <para>
        /// Filter is being applied according to the trigger conditions and scheduling.
        /// </para>
        /// </summary>
        /// <param name="incidentTrigger"> The trigger that needs to be checked if it should be invoked </param>
        /// <param name="paRecord">The <see cref="paRecord"/> to be examined</param>
        /// <returns>true if continued incidents were created for the record</returns>
        private bool ExamineRecordForScheduledTrigger(IncidentTrigger incidentTrigger, paRecord paRecord)
        {
            // AlertsFactory checks the trigger's filter and schedule against the record first.
            // Only records that pass go on to have creation parameters built for this single
            // trigger.
            bool successfullCreateIncident = false;
            try
            {
                if (AlertsFactory.Current.ExamineTriggersFilterAndSchedule(incidentTrigger, paRecord))
                {
                    // The triggers we're looking for should apply to the current record.
                    List<ContinuedIncidentsCreationParams> continuedIncidentsParams = IncidentsInspector?.GetContinuedIncidentsCreationParams(paRecord, new List<IncidentTrigger>() { incidentTrigger });
                    // A null list (no inspector) or an empty one counts as no incident for this
                    // record.
                    if (continuedIncidentsParams?.Count > 0)
                    {
                        successfullCreateIncident = true;
                        CreateAndAddContinuedIncidents(continuedIncidentsParams);
                    }

                }
            }
            catch (Exception e)
            {
                // The record counts as not matched. The error goes to the stats controller with
                // the record id and entity type, and the table loop in
                // ObserveRecordsByTableForScheduled goes on with the next record.
                successfullCreateIncident = false;
                triggerLogger.Error($"Error in ExamineRecordForScheduledTrigger - error = {e}");
                global::CalnoRix.ZalriVio.Stats.IStatsController statsController = global::CalnoRix.ZalriVio.Stats.StatsController.GetController();
                statsController?.ReportEvent("ScheduledTriggerErrorExamineRecords",null,null, new Tuple<string, object>("trigger_Name", incidentTrigger?.TriggerName), new Tuple<string, object>("trigger_schedule_type", incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum.Description()), new Tuple<string, object>("record_id", paRecord.ID), new Tuple<string, object>("record_entity_type", paRecord.EntityType), new Tuple<string, object>("error", e));

            }
            
            return successfullCreateIncident;
            
        }

        #endregion

        /// <summary>
        /// detecting when a session is added
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnSessionAdd(AddRecordEventArgs paRecord)
        {
            // Events flagged as Connectivity are not forwarded. OnRecordRemoved treats the same
            // flag as a connection-level removal rather than a record removal.
            if (!paRecord.Connectivity)
                this.IncidentsInspector.OnSessionAdd(paRecord.Record);
        }
        /// <summary>
        ///  detecting when a session is removed
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnSessionRemoved(RemoveRecordEventArgs paRecord)
        {
            // The same Connectivity rule as OnSessionAdd, applied to session removals.
            if (!paRecord.Connectivity)
                this.IncidentsInspector.OnSessionRemoved(paRecord.Record);
        }
        /// <summary>
        /// detecting when process created
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnProcessAdd(AddRecordEventArgs paRecord)
        {
            // Process additions follow the same Connectivity rule as sessions.
            if (!paRecord.Connectivity)
                this.IncidentsInspector.OnProcessAdd(paRecord.Record);
        }
        /// <summary>
        /// detecting when proccess removed
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnProcessREmoved(RemoveRecordEventArgs paRecord)
        {
            // Process removals follow the same Connectivity rule as sessions.
            if (!paRecord.Connectivity)
                this.IncidentsInspector.OnProcessRemoved(paRecord.Record);
        }
        /// <summary>
        /// detecting when a new win event created
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnWindowsEventAdd(AddRecordEventArgs paRecord)
        {
            // Windows events are forwarded without the Connectivity check used for sessions and
            // processes.
            this.IncidentsInspector.OnWindowsEventAdd(paRecord.Record);
        }
        /// <summary>
        /// detecting when a value is updated in Session's record.
        /// <para>
        /// in case that the updated parameter is the connectState then creating a ContinuedIncident for handling
        /// it if needed.
        /// </para>
        /// </summary>
        /// <param name="paRecord">the event to catch</param>
        private void OnSessionStateChanged(UpdateRecordEventArgs paRecord)
        {
            // Only updates that carry a session property context are examined. Other update kinds
            // on the session tables are ignored.
            if (paRecord.Context is SessionPropertyUpdateContext sessionUpdateContext)
            {
                // Only a change to eConnectState creates state-change incidents or runs the logon
                // handling.
                if (sessionUpdateContext.HasUpdateOn("eConnectState"))
                {
                    // Gets or creates the session's entry in
                    // continuedSessionStateChangedIncidents, keyed by the context's record id.
                    var continuedIncidentsOfRecord = this.ObtainSessionRecordContinuedIncidents(sessionUpdateContext.RecordId);
                    var incidentsParams = this.IncidentsInspector.OnSessionStateChangedIncidentsExamination(continuedIncidentsOfRecord, sessionUpdateContext);
                    if (incidentsParams != null)
                    {
                        this.CreateAndAddContinuedIncidents(incidentsParams);
                    }
                    // Runs after incident creation, whether or not any incident was created.
                    this.IncidentsInspector.HandleStateChangedMeansUserLogon(sessionUpdateContext);
                }
            }
        }
        /// <summary>
        /// detecting when a machine is down,
        /// this event require updated info on which machine lose connection
        /// </summary>
        /// <param name="sender">Connection pull </param>
        /// <remarks>
        /// In order to find out why a machine is down
        ///  we going to query the agentsPull for reason
        /// </remarks>
        private void OnMachineLoseConnection(object sender, ConnectionDisruptedEventArgs paRecord)
        {
            // When the reason is a disabled agent service, the machine is looked up by the agent's
            // client id. For any other reason, it is looked up by the connection id. Either way,
            // the first query result must be a machine record, or nothing happens.
            List<object> result = null;
            if (paRecord.Reason == eComputerDownFlags.AgentObServiceIsDisabled)
            {
                // maybe we are in case of OutBound agent
                if (!this.LoacateOutBoundConnection(paRecord, ref result))
                {
                    // No machine was found through the agent info, so the disruption is dropped.
                    return;
                }
            }
            else
            {
                //Previous behavior during inbound agent
                result = this.RecordsDB.Query(new ResourceDescriptor("Computers", paRecord.Connection.Id, RecordsDBQueryType.Records));
                // A null or empty query result ends the handler without touching the incident
                // maps.
                if (result == null || result.Count == 0)
                    return;
            }

            // The first result is used. A result that is not a machine record is ignored.
            paMachineRecord machineRecord = result[0] as paMachineRecord;
            if (machineRecord != null)
            {
                // Incidents are keyed by the connection id in both paths, even when the machine
                // was found by the agent's client id.
                string machineRecordId = paRecord.Connection.Id.ToString();
                // Gets or creates the machine's entry in continuedComputerDownIncidents before
                // examination.
                var continuedIncidentOfMachine = this.ObtainComputerDownRecordContinuedIncidents(machineRecordId);
                // adding machine record 
                paRecord.MachineRecord = machineRecord;
                var incidentsParams = this.IncidentsInspector.OnComputerDownContinuedIncidentsExamination(continuedIncidentOfMachine, paRecord);
                if (incidentsParams != null)
                {
                    this.CreateAndAddContinuedIncidents(incidentsParams);
                }
            }
        }
        /// <summary>
        /// Create continued incidents
        /// </summary>
        /// <param name="creationParamsCollection">The Continued Incident Creation Params that wraps the parameters needed for creating the incident</param>
        public void CreateAndAddContinuedIncidents(List<ContinuedIncidentsCreationParams> creationParamsCollection)
        {
            // The list must be non-null, because foreach throws on null. Null entries are skipped,
            // and every observation that HandleContinuedIncident returns is started through
            // AlertsFactory.
            foreach (var creationParams in creationParamsCollection)
            {
                if (creationParams != null)
                {
                    ContinuedIncidentsObservation incident = HandleContinuedIncident(creationParams);
                    if (incident != null)
                    {
                        AlertsFactory.Current.StartContinuedIncidentsObservation(incident);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the observation class from the trigger type. ComputerDown, SessionStateChanged
        /// and Scheduled each have their own class and map. Any other type goes to the advanced map
        /// when the trigger has advanced settings, and to the regular stress map otherwise. Every
        /// observation is stored under the record id and a sub-key.
        /// </summary>
        private ContinuedIncidentsObservation HandleContinuedIncident(ContinuedIncidentsCreationParams creationParams)
        {
            // The trigger must be non-null. It is read directly here and again when complexTrigger
            // is computed.
            log.Info($"[{creationParams.Trigger.TriggerID}][{creationParams.Trigger?.TriggerName}] HandleContinuedIncident - started");

            ContinuedIncidentsObservation incidentObject = null;
            paRecord record = creationParams.Record;
            Dictionary<string, object> Props = creationParams.Properties;
            IncidentTrigger trigger = creationParams.Trigger;
            // Advanced settings on the trigger's config element decide the map only in the default
            // case.
            bool complexTrigger = creationParams.Trigger.ConfigElement.AdvancedTriggerSettings != null;
            switch (trigger.TriggerType)
            {
                // ComputerDownContinuedIncidentsObservation = 12
                case eIncidentType.ComputerDown:
                    // Without a machine record, no connection check provider is built and the
                    // observation receives null.
                    IConnectionCheckProvider cc = null;
                    var machineRecord = record as paMachineRecord;
                    if (machineRecord != null)
                    {
                        cc = new ConnectionCheckProvider(machineRecord.FQDN, machineRecord.iPort, 200d);
                    }
                    // The sub-key comes from the trigger and the record's global id. A second call
                    // for the same trigger and record therefore returns the stored observation
                    // instead of building another.
                    string sIncidentKey = trigger.GetIncidentKeyByRecordGlobalId(creationParams.RecordGlobalId);
                    // The factory runs only when no entry exists for this record and key.
                    incidentObject = continuedComputerDownIncidents.GetOrAdd(record.ID, sIncidentKey,
                                            () => new ComputerDownContinuedIncidentsObservation(this, record, cc, trigger, Props, creationParams.IncidentTaskExecuter, creationParams.RecordGlobalId));
                    break;
                case eIncidentType.SessionStateChanged:
                    // For this type and those below, the observation is built before the lookup,
                    // and its own ID is the sub-key. The method returns the object built here.
                    incidentObject = new SessionStateChangedContinuedIncidentsObservation(this, record, trigger, Props,
                        creationParams.IncidentTaskExecuter, creationParams.RecordGlobalId);
                    var sessionStateChangedIncidents = continuedSessionStateChangedIncidents.GetOrAdd(record.ID, incidentObject.ID,
                                    () => incidentObject);
                    break;
                // ScheduledContinuedIncidents = 26
                case eIncidentType.Scheduled:
                    // Counters default to an empty dictionary. If the "Counters" property holds
                    // another type, the as-cast yields null instead.
                    var counters = new Dictionary<string, AdvancedTriggersCounterInfo>(); //null checked in this function
                    if (Props.TryGetValue("Counters", out var PropsCounters))
                    {
                        counters = PropsCounters as Dictionary<string, AdvancedTriggersCounterInfo>;
                    }
                    incidentObject = new ContinuedScheduledIncidentObservation(record, trigger, creationParams.IncidentTaskExecuter,
                        creationParams.RecordGlobalId, this, creationParams.AssociationRecord,counters);
                    var scheduledContinuedIncidents = continuedScheduledIncidents.GetOrAdd(record.ID, incidentObject.ID,
                                    () => incidentObject);
                    break;
                default:
                    // Types without a dedicated case use the advanced observation when the
                    // trigger's config has advanced settings.
                    if (complexTrigger)
                    {
                        Dictionary<string, AdvancedTriggersCounterInfo> counterInfo = new Dictionary<string, AdvancedTriggersCounterInfo>(); //null checked in this function
                        if (Props.TryGetValue("Counters", out var advancedProps))
                        {
                            // As with the scheduled case, a "Counters" value of another dictionary
                            // type becomes null through the as-cast.
                            counterInfo = advancedProps as Dictionary<string, AdvancedTriggersCounterInfo>;
                        }
                        incidentObject = new StressRecordContinuedAdvancedIncidentsObservation(this, record, trigger, counterInfo, creationParams.IncidentTaskExecuter, creationParams.RecordGlobalId, 
                                                                                                    creationParams.AssociationRecord);
                        var recordContinuedIncidents = continuedAdvancedIncidents.GetOrAdd(record.ID, incidentObject.ID,
                                    () => incidentObject);
                    }
                    else
                    {
                        // Severity defaults to None when the properties carry no "CategoryId".
                        eRecordSeverityLevel cat = eRecordSeverityLevel.None;
                        if (Props.TryGetValue("CategoryId", out var catProps))
                        {
                            // This direct cast throws if "CategoryId" holds anything other than an
                            // eRecordSeverityLevel value or its boxed underlying type. When the
                            // key is absent, the severity stays None.
                            cat = (eRecordSeverityLevel)catProps;
                        }
                        // Stressed counters default to empty, and an entry of a different type
                        // becomes null through the as-cast.
                        Dictionary<string, StressedCounterInfo> stressedCounters = new Dictionary<string, StressedCounterInfo>(); //null checked in this function
                        if (Props.TryGetValue("Counters", out var stressedPropsCounters))
                        {
                            stressedCounters = stressedPropsCounters as Dictionary<string, StressedCounterInfo>;
                        }
                        incidentObject = new StressRecordContinuedIncidentsObservation(this, record, trigger, cat, stressedCounters,creationParams.IncidentTaskExecuter, creationParams.RecordGlobalId);
                        var recordContinuedIncidents = continuedIncidents.GetOrAdd(record.ID, incidentObject.ID,
                                    () => incidentObject);
                    }

                    break;
            }
            // For ComputerDown this can be an observation stored by an earlier call. For the other
            // cases it is the object constructed above.
            return incidentObject;
        }

        /// <summary>
        /// obtains ContinuedIncidents which compose of computerDownIncidents
        /// </summary>
        /// <param name="recordId">machine record id</param>
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> ObtainComputerDownRecordContinuedIncidents(string recordId)
        {
            // Creates the inner dictionary on first use, so callers always get a non-null
            // collection. The entry stays even if no incident is ever added to it.
            return continuedComputerDownIncidents.GetValueOrAdd(recordId, () => new ConcurrentDictionary<string, ContinuedIncidentsObservation>());
        }
        /// <summary>
        /// obtains ContinuedIncidents which compose of session state change
        /// </summary>
        /// <param name="recordId">session record id</param>
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> ObtainSessionRecordContinuedIncidents(string recordId)
        {
            // The same get-or-create behavior as the computer-down helper, for session
            // state-change incidents.
            return continuedSessionStateChangedIncidents.GetValueOrAdd(recordId, () => new ConcurrentDictionary<string, ContinuedIncidentsObservation>());
        }
        /// <summary>
        /// obtains ContinuedIncidents of advanced triggers for the record
        /// </summary>
        /// <param name="recordId">record id</param>
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> GetAdvancedRecordContinuedIncidents(string recordId)
        {
            // The same get-or-create behavior, for advanced-trigger incidents used under the lock
            // in the add and update paths.
            return continuedAdvancedIncidents.GetValueOrAdd(recordId, () => new ConcurrentDictionary<string, ContinuedIncidentsObservation>());
        }
        /// <summary>
        /// obtains ContinuedIncidents which compose of RecordSeverityLevel
        /// </summary>
        /// <param name="recordId">record id</param>
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> GetRecordContinuedIncidents(string recordId)
        {
            // The same get-or-create behavior, for the regular severity incidents used by
            // OnSeverityChanged.
            return continuedIncidents.GetValueOrAdd(recordId, () => new ConcurrentDictionary<string, ContinuedIncidentsObservation>());
        }

        /// <summary>
        /// gets the scheduled ContinuedIncidents of the record
        /// </summary>
        /// <param name="recordId">record id</param>
        private bool TryGetRecordScheduledContinuedIncidents(string recordId, out ConcurrentDictionary<string, ContinuedIncidentsObservation> concurrentDictionary)
        {
            // Unlike the Obtain and Get helpers, this does not create an entry. It returns false
            // for a record that holds no scheduled incidents.
            return continuedScheduledIncidents.TryGetValue(recordId, out concurrentDictionary);
        }

        /// <summary>
        /// Used for removals that are not connectivity events. It ends and disposes the record's
        /// regular, advanced and scheduled observations and removes their entries. The
        /// computer-down and session-state maps are not touched here. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void ClearOpenedIncidents(string recordId)
        {
            try
            {
                log.Debug($"[{recordId}] CloseOpenedIncidents - {GetContinuedIncidentsCounters()}");
                // removing & dispose continued incidents
                ClearAndRemoveContinuedIncidents(recordId, continuedIncidents);

                // removing & dispose advanced continued incidents
                ClearAndRemoveContinuedIncidents(recordId, continuedAdvancedIncidents);

                // removing & dispose scheduled continued incidents
                ClearAndRemoveContinuedIncidents(recordId, continuedScheduledIncidents);
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error occurred during close open incidents.\r\n{0}", sxEventLog.GetExceptionDescription(e, true));
            }
        }

        private static void ClearAndRemoveContinuedIncidents(string recordId, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            // A record with no entry in this map is skipped.
            if (continuedIncidentsDictionary.TryGetValue(recordId, out var recordContinuedIncidents))
            {
                ClearAndRemoveRecordContinuedIncidents(recordId, recordContinuedIncidents, continuedIncidentsDictionary);
            }
        }

        /// <summary>
        /// Each observation is told it ended before it is disposed. Then the inner dictionary is
        /// emptied and the record's entry is removed from the outer map.
        /// </summary>
        private static void ClearAndRemoveRecordContinuedIncidents(string recordId, ConcurrentDictionary<string, ContinuedIncidentsObservation> recordContinuedIncidents, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            foreach (var incident in recordContinuedIncidents.Values)
            {
                // Remove & Dispose Continued Incidents
                incident.OnIncidentEnded();
                // Disposal follows OnIncidentEnded, so ending logic still runs on a live object.
                incident.Dispose();
                log.Debug($"ContinuedIncidentsObservation removed for {incident.ClientIncidentID}/ {incident.ID} removed.");
            }
            recordContinuedIncidents.Clear();
            continuedIncidentsDictionary.TryRemove(recordId, out _);
        }

        /// <summary>
        /// Used for connectivity removals and channel removals. It disposes the record's
        /// observations in the same three maps without calling OnIncidentEnded, then removes their
        /// entries. Unlike ClearOpenedIncidents, exceptions are not caught here.
        /// </summary>
        private void ClearContinuedIncidents(string recordId)
        {
            log.Debug($"[{recordId}] ClearContinuedIncidents - {GetContinuedIncidentsCounters()}");
            // clearing continuedIncidents
            DisposeAndRemoveContinuedIncidents(recordId, this.continuedIncidents);

            // clearing advancedTriggers continuedIncidents
            DisposeAndRemoveContinuedIncidents(recordId, this.continuedAdvancedIncidents);

            // clearing continuedScheduledIncidents
            DisposeAndRemoveContinuedIncidents(recordId, this.continuedScheduledIncidents);
        }

        private static void DisposeAndRemoveContinuedIncidents(string recordId, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            if (continuedIncidentsDictionary.TryGetValue(recordId, out var recordContinuedIncidents))
            {
                DisposeAndRemoveRecordContinuedIncidents(recordId, recordContinuedIncidents, continuedIncidentsDictionary);
            }
        }

        /// <summary>
        /// Dispose only: the observations are not told they ended, which is the difference from
        /// ClearAndRemoveRecordContinuedIncidents.
        /// </summary>
        private static void DisposeAndRemoveRecordContinuedIncidents(string recordId, ConcurrentDictionary<string, ContinuedIncidentsObservation> recordContinuedIncidents, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            foreach (var incident in recordContinuedIncidents.Values)
            {
                incident.Dispose();
            }
            recordContinuedIncidents.Clear();
            continuedIncidentsDictionary.TryRemove(recordId, out _);
        }

        private string GetContinuedIncidentsCounters()
        {
            // Summary of the five maps' Count values, written to debug logs before each clear.
            return $"continuedIncidents: {continuedIncidents.Count}, " +
                $"continuedAdvancedIncidents: {continuedAdvancedIncidents.Count}, " +
                $"continuedComputerDownIncidents: {continuedComputerDownIncidents.Count}, " +
                $"continuedSessionStateChangedIncidents: {continuedSessionStateChangedIncidents.Count}, " +
                $"continuedScheduledIncidents: {continuedScheduledIncidents.Count}";
        }
        /// <summary>
        /// Removes one observation by sub-key and drops the record's entry once its inner
        /// dictionary is empty. The observation is neither ended nor disposed here.
        /// </summary>
        private static void ClearAndRemoveContinuedIncidents(string recordId, string recordParentId, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            if (continuedIncidentsDictionary.TryGetValue(recordId, out var recordContinuedIncidents))
            {
                ClearAndRemoveRecordContinuedIncidents(recordId, recordParentId, recordContinuedIncidents, continuedIncidentsDictionary);
            }
        }
        private static void ClearAndRemoveRecordContinuedIncidents(string recordId, string recordParentId, ConcurrentDictionary<string, ContinuedIncidentsObservation> recordContinuedIncidents, MultiKeyConcurrentDictionary<string, string, ContinuedIncidentsObservation> continuedIncidentsDictionary)
        {
            // Removing a missing sub-key does nothing. The empty check still runs, so an inner
            // dictionary that was already empty also loses its outer entry.
            var removeingSucceeded = recordContinuedIncidents.TryRemove(recordParentId, out _);
            if (recordContinuedIncidents.Count <= 0)
            {
                continuedIncidentsDictionary.TryRemove(recordId, out _);
            }
        }
        /// <summary>
        /// removes the given continued incident of the record from all continued incidents collections
        /// </summary>
        /// <param name="recordId">record id</param>
        /// <param name="continuedIncidentId">continued incident id</param>
        public void ClearContinuedIncidents(string recordId, string continuedIncidentId)
        {
            // The incident id is tried in all five maps, because the caller does not say which
            // kind of observation it is. Only maps that hold that id under this record change.
            log.Debug($"[{recordId}][{continuedIncidentId}] ClearContinuedIncidents - {GetContinuedIncidentsCounters()}");
            // clearing continuedIncidents
            ClearAndRemoveContinuedIncidents(recordId, continuedIncidentId, this.continuedIncidents);
            // clearing advancedTriggers continuedIncidents
            ClearAndRemoveContinuedIncidents(recordId, continuedIncidentId, this.continuedAdvancedIncidents);
            // clearing continuedComputerDownIncidents
            ClearAndRemoveContinuedIncidents(recordId, continuedIncidentId, this.continuedComputerDownIncidents);
            // clearing continuedSessionStateChangedIncidents
            ClearAndRemoveContinuedIncidents(recordId, continuedIncidentId, this.continuedSessionStateChangedIncidents);
            // clearing continuedScheduledIncidents
            ClearAndRemoveContinuedIncidents(recordId, continuedIncidentId, this.continuedScheduledIncidents);
        }

        /// <summary>
        /// Queries Computers by the agent's client id only when the connection, its agent info and
        /// a non-empty client id are all present. Otherwise result keeps its incoming value.
        /// Returns true only for a non-empty result.
        /// </summary>
        private bool LoacateOutBoundConnection(ConnectionDisruptedEventArgs paRecord, ref List<object> result)
        {
            if (paRecord.Connection != null)
            {
                if (paRecord.Connection.AgentInfo != null)
                {
                    if (paRecord.Connection.AgentInfo.ClientID != Guid.Empty)
                    {
                        result = this.RecordsDB.Query(new ResourceDescriptor("Computers", paRecord.Connection.AgentInfo.ClientID, RecordsDBQueryType.Records));
                    }
                }
            }
            return result != null && result.Count > 0;
        }

        /// <summary>
        /// Lets each stored computer-down observation of the machine set up its machine-state
        /// observer for this record. A record without computer-down incidents is ignored.
        /// </summary>
        public void UpdateNewConnectionStateForComputerDownContinuedIncidents(paRecord record)
        {
            var containedIncidentsOfRecord = FindComputerDownContinuedIncidentsByRecord(record.ID);
            if (containedIncidentsOfRecord != null)
            {
                if (!containedIncidentsOfRecord.IsEmpty)
                {
                    foreach (var capturedComputerDown in containedIncidentsOfRecord)
                    {
                        // Only ComputerDownContinuedIncidentsObservation entries are acted on,
                        // because the map is typed to the base class.
                        if (capturedComputerDown.Value is ComputerDownContinuedIncidentsObservation capturedIncidentClass)
                        {
                            capturedIncidentClass.SetupMachineStateChangedObserver(record);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// notifies the computer down continued incidents of the specified machine when the machine reconnects
        /// </summary>
        /// <param name="record"></param>
        public void UpdateExistingComputerDownContinuedIncidentsAfterReconnect(paRecord record)
        {
            // Walks the same entries as UpdateNewConnectionStateForComputerDownContinuedIncidents,
            // but tells each one that the agent is reconnecting.
            var containedIncidentsOfRecord = FindComputerDownContinuedIncidentsByRecord(record.ID);
            if (containedIncidentsOfRecord != null)
            {
                if (!containedIncidentsOfRecord.IsEmpty)
                {
                    foreach (var capturedComputerDown in containedIncidentsOfRecord)
                    {
                        if (capturedComputerDown.Value is ComputerDownContinuedIncidentsObservation capturedIncidentClass)
                        {
                            capturedIncidentClass.OnAgentOutBoundReconnecting(record);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get the collection of ContinuedIncidents for the machine record id
        /// </summary>
        /// <param name="recordId">machine record id</param>
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> FindComputerDownContinuedIncidentsByRecord(string recordId)
        {
            // Returns null rather than creating an entry, so lookups from these public methods
            // never add empty machine entries.
            ConcurrentDictionary<string, ContinuedIncidentsObservation> collectedContinuedIncidents;

            if (continuedComputerDownIncidents.TryGetValue(recordId, out collectedContinuedIncidents))
            {
                return collectedContinuedIncidents;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// start watching on streams
        /// </summary>
        protected override void StartObserving()
        {
            // StopObserving is registered with components right after the two subscriptions it
            // undoes.
            this.AgentsManager.ConnectionDisrupted += OnMachineLoseConnection;
            this.StressProvider.RecordSeverityChanged += this.OnSeverityChanged;

            System.IDisposable _ = this.components.Add(this.StopObserving);
            // by default examine or not examine the xdSessions
            var dontObserveXDSessionsTable = DontObserveXdSessionsTable();

            {
                // Every non-virtual table in the schema gets a record observable with only a
                // remove handler, so deleting a record in any of these tables clears its continued
                // incidents.
                var recordsDB = this.RecordsDB.GetService(typeof(ISchemaProvider)) as ISchemaProvider;
                foreach (var schema in recordsDB.Tables)
                {
                    if (!schema.IsVirtual)
                    {
                        var recordObservable = this.RecordsDB.CreateRecordObservable(new ResourceDescriptor(schema.Name, RecordsDBQueryType.Records));
                        recordObservable.OnRemove(OnRecordRemoved);
                        recordObservable.Activate();
                        this.components.Add(recordObservable);
                    }
                }
            }

            
            // Channel removals clear the incidents stored under the channel's id.
            var channelObservable = this.RecordsDB.CreateChannelObservable();
            channelObservable.OnRemove(this.OnConnectionRemoved);
            channelObservable.Activate();
            this.components.Add(channelObservable);

            // Sessions is observed for additions, removals and connect-state updates. Each
            // observable is activated before being added to components.
            this.SessionsTableObservable = this.RecordsDB.CreateRecordObservable(new ResourceDescriptor("Sessions", RecordsDBQueryType.Records));
            this.SessionsTableObservable.OnAdd(this.OnSessionAdd);
            this.SessionsTableObservable.OnRemove(this.OnSessionRemoved);
            this.SessionsTableObservable.OnUpdate(this.OnSessionStateChanged);
            this.SessionsTableObservable.Activate();
            this.components.Add(this.SessionsTableObservable);

            // XD_Sessions is observed only when ObserveOnlyManagedMachines is not 1. With the
            // default value of 1, the table is skipped.
            if (!dontObserveXDSessionsTable)
            {
                this.XDSessionsTableObservable = this.RecordsDB.CreateRecordObservable(new ResourceDescriptor("XD_Sessions", RecordsDBQueryType.Records));
                this.XDSessionsTableObservable.OnAdd(this.OnSessionAdd);
                this.XDSessionsTableObservable.OnRemove(this.OnSessionRemoved);
                this.XDSessionsTableObservable.OnUpdate(this.OnSessionStateChanged);
                this.XDSessionsTableObservable.Activate();
                this.components.Add(this.XDSessionsTableObservable);
                log.Debug("TriggerObserver ==>  observing xdSessions");
            }
            else
                log.Debug("TriggerObserver ==>  NOT observing xdSessions");
            
            // Processes is observed for additions and removals only, so process updates create no
            // incidents.
            this.ProcessesTableObservable = this.RecordsDB.CreateRecordObservable(new ResourceDescriptor("Processes", RecordsDBQueryType.Records));
            this.ProcessesTableObservable.OnAdd(this.OnProcessAdd);
            this.ProcessesTableObservable.OnRemove(this.OnProcessREmoved);
            this.ProcessesTableObservable.Activate();
            this.components.Add(this.ProcessesTableObservable);
            
            // Events is observed for additions only.
            this.EventsTableObservable = this.RecordsDB.CreateRecordObservable(new ResourceDescriptor("Events", RecordsDBQueryType.Records));
            this.EventsTableObservable.OnAdd(this.OnWindowsEventAdd);
            this.EventsTableObservable.Activate();
            this.components.Add(this.EventsTableObservable);
        }
        

        /// <summary>
        /// Disposes every advanced-trigger field observable and empties the map. After that,
        /// OnObservableAdded must run again for each table before its advanced triggers are
        /// examined.
        /// </summary>
        public void OnRemoveAdvancedTriggersObservables(object sender, EventArgs e)
        {
            foreach (var fieldsObservable in complexTriggerObservables)
            {
                fieldsObservable.Value.Dispose();
            }
            complexTriggerObservables.Clear();
        }

        /// <summary>
        /// The table name serves as both the observable's resource and the map key. Add throws if
        /// that table is already observed, before the new observable gets its handlers or is
        /// activated.
        /// </summary>
        private void ObserveComplexTrigger(string triggerType, List<string> updateProps, RecordsDBQueryType schemaType)
        {
            var dbObservable = this.RecordsDB.CreateRecordFieldsObservable(
                                                                new ResourceDescriptor(triggerType, schemaType),
                                                                updateProps);
            complexTriggerObservables.Add(triggerType, dbObservable);
            // Added and updated records of this table go into the advanced-trigger paths,
            // OnRecordAdded and OnRecordUpdated.
            dbObservable.OnAdd(OnRecordAdded);
            dbObservable.OnUpdate(this.OnRecordUpdated);
            dbObservable.Activate();
        }

        /// <summary>
        /// returns all ContinuedIncidents <see cref="ContinuedIncidentsObservation"/>.
        /// </summary>
        public IEnumerable<ContinuedIncidentsObservation> GetAllOpenedIncidents()
        {
            // Union drops any observation that appears in more than one map, using the
            // observations' equality, and is evaluated when the caller enumerates the result.
            IEnumerable<ContinuedIncidentsObservation> combinedIncidnets;

            // adding all regular 
            combinedIncidnets = this.continuedIncidents.FlatList();

            // Adding all advanced 
            combinedIncidnets = combinedIncidnets.Union(this.continuedAdvancedIncidents.FlatList());

            // Adding all ComputerDownContinuedIncidents 
            combinedIncidnets = combinedIncidnets.Union(this.continuedComputerDownIncidents.FlatList());

            // Adding all SessionStateChangedIncidents 
            combinedIncidnets = combinedIncidnets.Union(this.continuedSessionStateChangedIncidents.FlatList());

            // Adding all ScheduledContinuedIncidents
            combinedIncidnets = combinedIncidnets.Union(this.continuedScheduledIncidents.FlatList());

            return combinedIncidnets;
        }

        /// <summary>
        /// Reads ObserveOnlyManagedMachines under HKEY_LOCAL_MACHINE. The value 1, which is also
        /// the default when the key or value is missing, means XD_Sessions is not observed.
        /// Example: a stored 0 returns false, so the table is observed.
        /// </summary>
        private bool DontObserveXdSessionsTable()
        {
            string observeComputerAndSession = @"SOFTWARE\CalnoRix\ZalriVio";
            string observeComputerAndSessionField = "ObserveOnlyManagedMachines";
            int observeComputerAndSessionDefaultValue = 1;
            var observeComputerAndSessionValue = ReadRegistryValue(observeComputerAndSession, observeComputerAndSessionField, observeComputerAndSessionDefaultValue);
            bool dontObserveXDSessionsTable = observeComputerAndSessionValue == 1;
            log.Debug($"ObserveOnlyManagedMachines registry {observeComputerAndSessionField} from {observeComputerAndSession} == {observeComputerAndSessionValue}, returning {dontObserveXDSessionsTable}");
            return dontObserveXDSessionsTable;
        }

        /// <summary>
        /// Opens the key read-only. Returns defaultValue when the key is absent or the value is
        /// missing, and also when reading or converting throws; the exception is logged.
        /// </summary>
        private int ReadRegistryValue(string path, string regValueName, int defaultValue)
        {
            var val = defaultValue;
            try
            {
                using (RegistryKey paClient = Registry.LocalMachine.OpenSubKey(path, false))
                {
                    if (paClient != null)
                    {
                        val = Convert.ToInt32(paClient.GetValue(regValueName, defaultValue));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error($"Failed to read {regValueName} from {path} registry. The defaultvalue ({defaultValue}) will be used.", ex);
                val = defaultValue;
            }
            return val;
        }
        /// <summary>
        /// Sends Stop Signals to all the threads/dispose open objects
        /// </summary>
        private void StopObserving()
        {
            // Removes the two subscriptions made at the start of StartObserving. The table and
            // channel observables are left to components.
            AgentsManager.ConnectionDisrupted -= OnMachineLoseConnection;

            StressProvider.RecordSeverityChanged -= this.OnSeverityChanged;
        }

        private void OnRecordRemoved(RemoveRecordEventArgs paRecord)
        {
            // An association record's incidents are looked up under its owner's id, not its own.
            AssociationRecord associationRecord = paRecord.Record as AssociationRecord;

            string parentId = associationRecord == null ? paRecord.Record.ID : associationRecord.Owner.ID;

            // A record without an id, or an association whose owner has no id, is ignored.
            if (string.IsNullOrEmpty(parentId)) return;

            // Connectivity removals only dispose the observations. Other removals also end them
            // first, through ClearOpenedIncidents.
            if (paRecord.Connectivity)
            {
                this.ClearContinuedIncidents(parentId);
            }
            else
            {
                this.ClearOpenedIncidents(parentId);
            }
        }

        private void OnConnectionRemoved(ChannelEventArgs paRecord)
        {
            // The channel's id string is looked up as a record id in the regular, advanced and
            // scheduled maps.
            this.ClearContinuedIncidents(paRecord.Channel.Id.ToString());
        }
    }
}
