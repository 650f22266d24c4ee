/*
 * AlertsFactory is a single shared object created on first use that holds the stress and alert
 * caches, the trigger and schedule collections, the live incident dictionaries and the dispatcher
 * penalty state. Record add and update notifications come in through the helper methods. They go
 * into ExamineAdvancedTriggers, which first clears the record's stale advanced continued
 * incidents, then evaluates the triggers through an overload that reports which triggers fired.
 * For each fired trigger it builds creation parameters, and the caller receives them as a list.
 * When the scheduled path is notified, it only invalidates continued incidents and evaluates no
 * triggers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Api;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.CommonSettings;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Configuration.Considerations;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.ExpressionsEvaluator;
using CalnoRix.ZalriVio.ExpressionsEvaluator.Engine;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Miscellaneous.Extensions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.Alerts;
using log4net;
using System.Runtime.InteropServices.ComTypes;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using IncidentSchedule = CalnoRix.ZalriVio.Client.IncidentSchedule;

namespace CalnoRix.ZalriVio.Client
{
    public partial class AlertsFactory : TriggersAlerts
    {
        public const string NULL_STRESS_FILTER = "All";
        public const string SYSTEM_SESSIONS_FILTER = "System Sessions";
        public const string All_SESSIONS_FILTER = "All Sessions";

        public static string LINUX_CONTAINER;

        #region members

        private static AlertsFactory instance;
        private IColumnsLimitConfigurationComponent columnsLimitConfiguration;
        private IRecordsStressConfigurationAdapter recordsStressConfigurationAdapter;
        /// <summary>
        /// Static, so every AlertsFactory instance shares these filters; the constructor calls
        /// EnsureStressFiltersLoaded before any trigger examination can run.
        /// </summary>
        private static Dictionary<string, List<string>> entityStressFilters;
        #endregion

        #region events


        public event EventHandler<AddOrUpdateTriggerEventArgs> TriggerAdded;
        public event EventHandler<AddOrUpdateTriggerEventArgs> TriggerRemoved;
        public event EventHandler<TriggerUpdatedEventArgs<string>> TriggerFilterUpdated;
        public event EventHandler<TriggerEventArgs> ScheduledTriggerUpdated;
        public event EventHandler<EventArgs> TriggersCollectionCleared;
        public event EventHandler<EventArgs> PublicConfigurationLoaded;
        public event EventHandler<EventArgs> PublicConfigurationUnLoaded;
        public event EventHandler<EventArgs> CommonConfigurationLoaded;
        public event EventHandler<EventArgs> CommonConfigurationUnLoaded;
        #endregion
        private bool publicConfigLoaded;
        public bool IsPublicConfigLoaded => publicConfigLoaded;
        public bool IsCommonConfigLoaded => _commonConfigurationLoaded;

        #region triggers stats

        private IncidentTriggersStats incidentTriggersStats;
        /// <summary>
        /// Public read and write, so outside code can swap the stats object that InitStats set up
        /// in the constructor.
        /// </summary>
        public IncidentTriggersStats stats
        {
            get { return incidentTriggersStats; }
            set { incidentTriggersStats = value; }
        }

        private IncidentsEventReportManager incidentsEventReportManager;
        /// <summary>
        /// Private wrapper over the field; the constructor sets it only when a stats controller
        /// exists, so it can stay null.
        /// </summary>
        private IncidentsEventReportManager _incidentsEventReportManager
        {
            get { return incidentsEventReportManager; }
            set { incidentsEventReportManager = value; }
        }

        private IStatsController statsController;
        private IStatsController _statsController
        {
            get { return statsController; }
            set { statsController = value; }
        }
        
        #endregion

        #region dispatchers

        /// <summary>
        /// The list reference is readonly, but dispatchers can still be added to or removed from
        /// it.
        /// </summary>
        [IncidentsDispatcher]
        readonly List<IAlertsDispatcher> alertsDispatchers = new List<IAlertsDispatcher>();

        #endregion
        
       
        #region  caches

        private StressSettingsCache stressCache;
        private AlertSettingsCache alertsCache;
        /// <summary>
        /// The setter is private and the constructor assigns it once, so callers see the same cache
        /// for the life of the instance.
        /// </summary>
        public StressSettingsCache StressCache
        {
            get { return stressCache; }
            private set
            {
                stressCache = value;
            }
        }
        public AlertSettingsCache AlertsCache
        {
            get { return alertsCache; }
            private set
            {
                alertsCache = value;
            }
        }

        #endregion

        #region incidents

        /// <summary>
        /// The order matters here: caches, collections and dictionaries are created first, so
        /// EnsureStressFiltersLoaded and InitStats run against fully built state. DisableIncidents
        /// starts false, so trigger examination is active from the start.
        /// </summary>
        private AlertsFactory()
        {
            StressCache = new StressSettingsCache();
            AlertsCache = new AlertSettingsCache();
            triggersCollection = new IcidentsTriggers.IncidentTriggerCollection();
            incidentSchedules = new IncidentScheduleCollection();
            incidents = new ConcurrentDictionary<string, Incident>();
            computerDownContinuedIncidents = new ConcurrentDictionary<string, ContinuedIncidentsObservation>();
            DisableIncidents = false;
            EnsureStressFiltersLoaded();
            _statsController = StatsController.GetController();
            // StatsController.GetController may return null; in that case no report manager is
            // created and the field stays null.
            if (_statsController != null)
            {
                _incidentsEventReportManager = new IncidentsEventReportManager(_statsController);
            }
            InitStats();
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(AlertsFactory));
        private static readonly ILog scheduleLogger = LogManager.GetLogger("ScheduledTriggersLogger");

        /// <summary>
        /// A static readonly field, so the proxy is created once, during type initialization,
        /// before any instance exists.
        /// </summary>
        [IncidentsManager]
        public static readonly IZalriVioIncidentsActivity IncidentsActivityObject = CreateActivityProxy();

        [IncidentsManager]
        private static IZalriVioIncidentsActivity CreateActivityProxy()
        {
            return CalnoRix.Perf.Reporting.PerformanceCountersFactory.CreateInstanceProxy<IZalriVioIncidentsActivity>(CalnoRix.Perf.Reporting.InstanceNameOptions.AutoAppendMachineInstance, null);
        }


        /// <summary>
        /// The first read creates the instance through the private constructor; every later read
        /// returns that same object.
        /// </summary>
        public static AlertsFactory Current
        {
            get
            {
                if (instance == null)
                {
                    instance = new AlertsFactory();
                }

                return instance;
            }
        }

        #region fields
        private bool disableIncidents;

        /// <summary>
        /// The penalty flag, its start time and its count are exposed only through read-only
        /// properties, so only code inside the class changes them.
        /// </summary>
        [IncidentsManager]
        private bool inPanelty;

        [IncidentsManager]
        private DateTime incidentsDispatcherPenaltySince;

        [IncidentsManager]
        private bool incidentsOfflineService;

        [IncidentsManager]
        private int dispatcherPenaltyCount;

        [IncidentsManager]
        private readonly IncidentScheduleCollection incidentSchedules;

        [IncidentsManager]
        private ConcurrentDictionary<string, ContinuedIncidentsObservation> computerDownContinuedIncidents;

        /// <summary>
        /// The HashSet treats DelayedSessionIncident values as duplicates according to that type's
        /// equality, so adding an equal key again leaves the set unchanged.
        /// </summary>
        [IncidentsManager]
        private HashSet<DelayedSessionIncident> pendingIncidentKeys = new HashSet<DelayedSessionIncident>(); 
        
        [IncidentsManager]
        private IncidentsLogDispatcher incidentsLogDispatcher;

        [IncidentsManager]
        private ConcurrentDictionary<string, Incident> incidents;

        [IncidentsManager]
        private DelayedTaskExecuter delayedTaskExecuter;

        /// <summary>
        /// When this is true, ExamineAdvancedTriggers returns null at once and evaluates no
        /// triggers; only code inside the class can set it.
        /// </summary>
        [IncidentsManager]
        public bool DisableIncidents
        {
            get { return disableIncidents; }
            private set { disableIncidents = value; }
        }

        [IncidentsManager]
        public bool IncidentsDispatcherPanelty 
        {
            get { return inPanelty; }
        }

        [IncidentsManager]
        public DateTime IncidentsDispatcherPaneltySince
        {
            get { return incidentsDispatcherPenaltySince; }
        }          

        [IncidentsManager]
        public bool IncidentsOfflineService
        {
            get { return incidentsOfflineService; }
        }
        #endregion
        #region helpers
        /// <summary>
        /// Update path: passes isAddedEvent as false and forwards the previous property values as
        /// valueChanges, so trigger evaluation and parameter building can compare old and new
        /// values.
        /// </summary>
        [IncidentsManager]
        public List<ContinuedIncidentsCreationParams> OnRecordUpdated(paRecord record,
            HashSet<string> triggerIds,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            Dictionary<string, object> oldPropertiesValues)
        {
            return ExamineAdvancedTriggers(record, false, triggerIds, continuedIncidents,oldPropertiesValues);
        }

        /// <summary>
        /// Add path: passes isAddedEvent as true and leaves valueChanges at its default of null,
        /// because a new record has no earlier values.
        /// </summary>
        [IncidentsManager]
        public List<ContinuedIncidentsCreationParams> OnRecordAdded(paRecord record,
            HashSet<string> triggerIds,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents)
        {
            return ExamineAdvancedTriggers(record, true, triggerIds, continuedIncidents);
        }

        /// <summary>
        /// Scheduled-trigger path: this only invalidates the given continued incidents and returns
        /// no creation parameters.
        /// </summary>
        [IncidentsManager]
        public void OnRecordUpdatedForScheduled(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents)
        {
          InvalidateScheduledContinuedIncidents(continuedIncidents);
        }
        #endregion

        /// <summary>
        /// The return value has three possible shapes, and callers must tell them apart. It is null
        /// when incidents are disabled or an exception is caught. It is an empty list when the
        /// evaluation overload returns false. Otherwise it holds one entry for each invoked trigger
        /// whose builder returned non-null parameters. For example, three invoked triggers with one
        /// builder returning null give a list of two.
        /// </summary>
        private List<ContinuedIncidentsCreationParams> ExamineAdvancedTriggers(paRecord record,
            bool isAddedEvent,
            HashSet<string> recordTriggerIds,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> recordContinuedIncidents,
            Dictionary<string, object> valueChanges = null)
        {
            if (DisableIncidents)
            {
                return null;
            }

            try
            {
                // The null-conditional operator keeps a null trigger-id set from throwing here;
                // the count is simply logged as empty.
                log.DebugFormat($"ExamineAdvancedTriggers record id = [{record.ID}] - triggers ids set size = {recordTriggerIds?.Count}");
                var result = new List<ContinuedIncidentsCreationParams>();
                // Invalidation runs before evaluation, and even when no trigger fires, so stale
                // advanced continued incidents are cleared on every add and update.
                InvalidateAdvancedContinuedIncidents(recordContinuedIncidents);

                List<IncidentTrigger> invokedTriggers;

                // The overload fills invokedTriggers through its out parameter; the loop below
                // reads it only after this call returns true.
                if (!ExamineAdvancedTriggers(record, isAddedEvent, recordTriggerIds, recordContinuedIncidents, out invokedTriggers, valueChanges))
                {
                    return result;
                }

                log.DebugFormat($"ExamineAdvancedTriggers record id = [{record.ID}] - invoked triggers list size = {invokedTriggers?.Count}");

                foreach (IncidentTrigger incidentTrigger in invokedTriggers)
                {
                    ContinuedIncidentsCreationParams continuedIncidentsCreationParams =
                        BuildContinuedIncidentCreationParams(record, recordContinuedIncidents, valueChanges, incidentTrigger);

                    // Null results are skipped, so a trigger that produces no continued incident
                    // adds nothing to the list.
                    if (continuedIncidentsCreationParams != null)
                    {
                        result.Add(continuedIncidentsCreationParams);
                    }
                }

                log.DebugFormat($"ExamineAdvancedTriggers, record id = [{record.ID}] - Continued Incidents " +
                    $"Creation Params list size = {result.Count}");

                return result;
            }
            catch (Exception exc)
            {
                // The exception is logged together with the record id and then swallowed. The
                // caller receives null, as in the disabled case, rather than a partially filled
                // list.
                log.Error($"Error in ExamineAdvancedTriggers, record id = [{record.ID}]- error = {exc}");
                return null;
            }
        }

        #endregion
   }
}
