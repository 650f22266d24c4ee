/*
 * Keeps one entity row's properties, built from a schema, and applies incoming updates to them.
 * After each batch it recomputes the scoring counters, the general stress level and the
 * configurable stress levels from the counter severity changes collected during that batch. All
 * update entry points share one RecordPropertyUpdateContext per record, held in
 * currentUpdateContext under updateContextGuard; while it is open, counters report severity
 * changes into it through SetSeverityChange. An update runs in this order: each property goes
 * through UpdateProperty, then the scoring, general stress and configurable stress passes run,
 * then the OnAfterPropertiesChanged hook, then the PropertiesUpdated event. The class also fills
 * in target agent and auditing data for actions, formats before and after values for
 * stressed-counter reports, and disposes its property collection once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using log4net;
using log4net.Core;
using Newtonsoft.Json;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Contracts.AuditLog;
using static CalnoRix.ZalriVio.Client.Logging.PerformanceLogs;
using CalnoRix.ZalriVio.Client.ModelPrivateCloud;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Performance.Collector;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.General;
using CalnoRix.ZalriVio.Schema.Data;
using CalnoRix.ZalriVio.Schema.Data.SchemeIds;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Schema.Adapters;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Abstract base class for paRecord,
    /// Encapsulates common implementation for various record types such as paMachineRecord, AggregatedMachineRecord, ProcessRecord etc.
    /// </summary>
    public abstract class paRecord : ZalriVioBaseRecord, IEntity, IPartitionAbleRecord
    {
        /// <summary>
        /// One logger shared by every record instance; Verbose and GetLogger both write through it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.Record");

        /// <summary>
        /// Guards LastObjectId so that records built on different threads each take a distinct
        /// ObjectId from the shared sequence.
        /// </summary>
        private static readonly object RecordIdSequenceLocker = new object();

        /// <summary>
        /// Last ObjectId handed out in this process; both constructors pre-increment it under the
        /// lock, so the first record gets 1.
        /// </summary>
        private static int LastObjectId;

        protected readonly object identfierGuard = new object();
        /// <summary>
        /// Serialises every read and write of currentUpdateContext in CreateUpdateContext,
        /// OnRecordPropertyUpdateContextDisposed and SetSeverityChange.
        /// </summary>
        protected readonly object updateContextGuard = new object();
        /// <summary>
        /// Last level chosen by ReCalculateRecordSeverityLevel from the folder settings for
        /// StressLoadValue; starts at None until a load first maps to another level.
        /// </summary>
        public eRecordSeverityLevel RecordSeverityLevel = eRecordSeverityLevel.None;
        /// <summary>
        /// Taken once from the sequence in the constructor; CreateProperties also copies it into
        /// the "objectId" property.
        /// </summary>
        protected int _iObjectId;
        /// <summary>
        /// When null, scoring counters, general stress, stress settings, filters and delayed
        /// evaluations are all skipped.
        /// </summary>
        protected IStressProvider stressProvider;
        /// <summary>
        /// The update context currently open on this record, or null; nested update calls reuse it
        /// rather than opening a second one.
        /// </summary>
        protected RecordPropertyUpdateContext currentUpdateContext;
        protected bool _bDisposed;
        protected string _sFolderPath;
        protected string _sNodeName;
        protected paMachineRecord _paHost;
        /// <summary>
        /// Built lazily, once, by GetRecordIdentifier.
        /// </summary>
        protected RecordIdentifier _recordIdentifier;

        /// <summary>
        /// Stamped only by the RecordCreationParams constructor; a record made by entity name keeps
        /// DateTime.MinValue here.
        /// </summary>
        private DateTime CreatedAt;
        private DateTime DisposedAt;
        /// <summary>
        /// Default answer of GetConnectionId, GetDataCollectorId and GetInformationSourceId.
        /// </summary>
        private Guid _informationSourceId;
        /// <summary>
        /// When null, CreateProperties falls back to the global ZalriVioSchemaFactory.
        /// </summary>
        private ISchemaProvider schemaProvider;
        private IServiceProvider _serviceProvider;
        private bool _isPrivateCloud;
        private Guid recordGuidValue;
        private string _id;
        private SecurityEvaluationStatus _securityEvaluationStatus;
        /// <summary>
        /// Running sum of load deltas from counters that affect general stress;
        /// ReCalculateRecordSeverityLevel maps it to RecordSeverityLevel.
        /// </summary>
        private int _stressLoadValue;
        /// <summary>
        /// 0 until AddToActivity first succeeds, then 1; ClearBlackListed puts it back to 0.
        /// </summary>
        private int oActivityLogAttempt;
        private paOwnerMachineID oOwnerMachineId;
        private bool _bObjectInDB;
        private int _informationSourceTimeSkew;
        private int _partitionId;
        private bool _isExcludedByBlackList;

        /// <summary>
        /// Takes an ObjectId, stamps the creation time, copies name, record id, information source
        /// and services from creationParam, then builds the properties. Any exception is logged as
        /// fatal and swallowed, so the object is still returned with whatever fields were set
        /// before the failure, possibly without Properties.
        /// </summary>
        protected paRecord(RecordCreationParams creationParam) : base()
        {
            
            // The id is taken before the try block, so every constructed record has a unique
            // ObjectId even when the rest of construction fails.
            lock (RecordIdSequenceLocker)
            {
                _iObjectId = (++LastObjectId);
            }

            CreatedAt = DateTime.UtcNow;
            try
            {
                
                EntityName = creationParam.TableName;

                // The recordGuid setter also stores the string form in _id, which is what
                // ObjectGuid = ID reads on the next line.
                recordGuid = new Guid(creationParam.RecordId);
                ObjectGuid = ID;
                _informationSourceId = creationParam.InformationSourceId;
                // Services are resolved before CreateProperties runs, because CreateProperties
                // chooses its property source from schemaProvider.
                stressProvider = (IStressProvider)creationParam?.ServiceProvider.GetService(typeof(IStressProvider));
                schemaProvider = (ISchemaProvider)creationParam?.ServiceProvider.GetService(typeof(ISchemaProvider));
                _serviceProvider = creationParam?.ServiceProvider;

                // Runs after recordGuid is set so that CreateProperties can stamp the "ObjectGuid"
                // property with ID.
                Properties = CreateProperties();

                if (creationParam != null)
                {
                    IsPrivateCloud = creationParam.IsPrivateCloud;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("An error occurred while creating a ZalriVio record", ex);
            }
        }

        /// <summary>
        /// Makes a record with no service provider, so there is no stress provider, no schema
        /// provider and no creation time, and properties come from the global factory. A null or
        /// empty name leaves Properties unset, and failures are logged as fatal and swallowed.
        /// </summary>
        protected paRecord(string entityName) : base()
        {
            lock (RecordIdSequenceLocker)
            {
                _iObjectId = (++LastObjectId);
            }

            try
            {
            
                EntityName = entityName;

                if (!string.IsNullOrEmpty(EntityName))
                {
                    Properties = CreateProperties();
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("An error occurred while creating a ZalriVio record", ex);
            }
        }

        protected static ILog GetLogger()
        {
            return Logger;
        }

        /// <summary>
        /// log4net's ILog has no shortcut for the Verbose level, so the message goes through the
        /// underlying ILogger.
        /// </summary>
        protected static void Verbose(string str)
        {
            Logger.Logger.Log(null, Level.Verbose, str, null);
        }

        /// <summary>
        /// Formats the message, writes it at Verbose level to the InformationEvents logger, and
        /// falls back to the raw format text when string.Format throws, for example "{1}" given
        /// only one argument.
        /// </summary>
        protected static void VerboseInformationUpdates(string format, params object[] args)
        {
            string str;
            try
            {
                str = string.Format(format, args);
            }
            catch (Exception)
            {
                str = format;
            }
            InformationEvents.Logger.Log(null, Level.Verbose, str, null);
        }

        public bool IsPrivateCloud
        {
            get
            {
                return _isPrivateCloud;
            }
            private set
            {
                _isPrivateCloud = value;
            }
        }

        /// <summary>
        /// The default policy includes every record; AddToActivity reads it through
        /// IncludeInActivity, and subclasses can narrow it.
        /// </summary>
        protected virtual IIncludeInActivityPolicy IncludeInActivityPolicy
        {
            get { return new AlwaysIncludeInActivityPolicy(); }
        }

        /// <summary>
        /// Returns null when the service is absent or of another type. It needs the provider that
        /// only the creation-params constructor stores.
        /// </summary>
        protected T GetService<T>() where T : class
        {
            return _serviceProvider.GetService(typeof(T)) as T;
        }

        /// <summary>
        /// Goes through UpdateRecordData(ZalriVioRecordData), so OnFirstUpdate tags the first load
        /// as an Add.
        /// </summary>
        protected virtual void UpdateInitialValues(ZalriVioRecordData recordData)
        {
            UpdateRecordData(recordData);
        }

        public int ObjectId
        {
            get { return _iObjectId; }
        }

        /// <summary>
        /// The setter keeps _id in step with the Guid, so ID always reflects the last value
        /// assigned here.
        /// </summary>
        public Guid recordGuid
        {
            get { return recordGuidValue; }
            set
            {
                recordGuidValue = value;
                _id = value.ToString();
            }
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public SecurityEvaluationStatus EvaluationStatus
        {
            get { return _securityEvaluationStatus; }
            set { _securityEvaluationStatus = value; }
        }

        /// <summary>
        /// Builds a new RecordIdentity on each read, pairing the Guid with the entity name.
        /// </summary>
        public RecordIdentity RecordId
        {
            get
            {
                return new RecordIdentity
                {
                    RecordGuid = recordGuid,
                    EntityName = EntityName
                };
            }
        }

        public virtual Guid GetCollectionId()
        {
            return recordGuid;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Typename is guaranteed not to be null in this context")]
        protected override RecordPropertyCollection CreateProperties()
        {
            RecordPropertyCollection objProperties = null;
            if (schemaProvider == null)
            {
                objProperties = ZalriVioSchemaFactory.Factory.TryCreatePropertyCollection(EntityName);
            }
            else
            {
                objProperties = schemaProvider.BuildPropertySet(EntityName);
            }

            if (objProperties != null)
            {
                // Defaults are filled first so that the objectId, SeverityLevel and ObjectGuid
                // values set below are not overwritten by them.
                objProperties.CreateDefualtValues(new RecordCacheCreationContext(this));
                objProperties["objectId"].Value = _iObjectId;
                RecordProperty property;

                if (objProperties.TryGetValue("SeverityLevel", out property))
                {
                    // The cached counter drives UpdateGeneralStressLevel and
                    // ReCalculateRecordSeverityLevel; a value that is not a SeverityLevelCounter
                    // gives null, and general stress updates then stop.
                    SeverityCounter = property.Value as SeverityLevelCounter;
                }
                else
                {
                    SeverityCounter = null;
                }

                if (objProperties.TryGetValue("ObjectGuid", out property))
                {
                    property.Value = ID;
                }

            }
            return objProperties;
        }
        
        /// <summary>
        /// Updates the record properties after the record object has been constructed with the record data.
        /// </summary>
        /// <param name="data">Record data with the new values for the current record</param>
        /// <returns>A RecordUpdateResult with data about the update performed to this object from the record data</returns>
        public RecordUpdateResult UpdateRecordData(ZalriVioRecordData data)
        {
            using (var context = CreateUpdateContext())
            {
                OnFirstUpdate(data, context);
                return UpdateRecordData(data.Properties, context);
            }
        }

        protected virtual void OnFirstUpdate(ZalriVioRecordData data, RecordPropertyUpdateContext context)
        {
            context.UpdateType = RecordEventType.Add;
        }

        /// <summary>
        /// Tags the context with the event's own type. An event without Data returns an empty
        /// result without running the stress passes or raising PropertiesUpdated.
        /// </summary>
        public RecordUpdateResult UpdateRecordData(RecordEvent recordEvent)
        {
            using (var context = CreateUpdateContext())
            {
                context.UpdateType = recordEvent.EventType;
                var data = recordEvent.Data;
                if (data != null)
                {
                    return UpdateRecordData(data.Properties, context);
                }
            }         
            return CreateUpdateResult();
        }

        /// <summary>
        /// Applies data as an Update and wraps the context and result in event args while the
        /// context is still open. Null data still yields args, with an empty result.
        /// </summary>
        public UpdateRecordEventArgs Update(ZalriVioRecordData data)
        {
            UpdateRecordEventArgs arg = null;
            RecordUpdateResult result = null;
            using (var context = CreateUpdateContext())
            {
                context.UpdateType = RecordEventType.Update;
                if (data != null)
                {
                    result = UpdateRecordData(data.Properties, context);
                }
                else
                {
                    result = CreateUpdateResult();
                }
            
                arg = new UpdateRecordEventArgs(context, result);
            }

            return arg;
        }

        /// <summary>
        /// Sets one property in data and applies data to this record as an update; true when that
        /// property changed.
        /// </summary>
        public bool UpdateRecordProperty(ZalriVioRecordData data, string propertyName, object value)
        {
            data.AddOrUpdateProperty(propertyName, value);
            return Update(data).Results.HasPropertyUpdate(propertyName);
        }

        protected RecordUpdateResult CreateUpdateResult()
        {
            return new RecordUpdateResult(this);
        }

        /// <summary>
        /// Updates the record properties after the record object has been constructed with PropertyUpdateCollection object.
        /// </summary>
        /// <param name="data">PropertyUpdateCollection object with the new values for the current record</param>
        /// <param name="context">The context of the current update</param>
        /// <returns>A RecordUpdateResult with data about the update performed to this object from the PropertyUpdateCollection</returns>
        protected RecordUpdateResult UpdateRecordData(PropertyUpdateCollection data, RecordPropertyUpdateContext context)
        {
            var result = CreateUpdateResult();

            if (Properties != null && data != null)
            {
                foreach (PropertyUpdate update in data)
                {
                    if (update != null)
                    {
                        UpdateProperty(update.PropertyName, update.Value, context, result);
                    }
                }
            }

            // Runs after the property loop because property changes make counters report severity
            // changes into context; these passes consume that list.
            UpdateScoringCounters(context, result);
            UpdateGeneralStressLevel(context, result);
            UpdateConfigurableStressLevels(context, result);

            // Subclasses see the final result here, before PropertiesUpdated subscribers are told.
            OnAfterPropertiesChanged(context, result);

            OnPropertiesUpdated(new RecordPropertyUpdateEventArgs(this, result, context));
            return result;
        }

        /// <summary>
        /// Computes new values for scoring counters fed by counters whose scoring value changed,
        /// writes them as properties and may raise the device-score event. It returns at once when
        /// there is no stress provider, and failures in the loop are logged and swallowed.
        /// </summary>
        private void UpdateScoringCounters(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            try
            {
                if(stressProvider == null)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("In UpdateScoringCounters - check for null values section, error message: {0}. Stack_Trace: {1}",
                   ex.Message, ex.StackTrace);
            }
            try
            {
                // The device score is read before any recalculation so that
                // UpdateClientDeviceScore can compare old against new; NA stands in when the
                // record has no such counter.
                var currentDeviceScore = GetScoringCounter("ClientDeviceScore")?.GetScoringValue() ?? eScoringValue.NA;

                // Key in the following dictionary is the name of affected scoring counters, value is the new value updated by the recently updated perf counters.
                Dictionary<string, float> affectedScoringCounters = new Dictionary<string, float>();

                foreach (var change in context.CounterSeverityChanges)
                {
                    var counter = change.Counter;
                    // Only real scoring changes feed scoring counters. OldScoringValue is then set
                    // to NewScoringValue, so a later pass over the same context skips this change.
                    if (change.NewScoringValue != change.OldScoringValue && counter.ScoringCounters != null)
                    {
                        foreach (var scoringCounterName in counter.ScoringCounters)
                        {
                            var affectedScoringCounter = GetScoringCounter(scoringCounterName);
                            if (affectedScoringCounter != null)
                            {
                                // Locking the scoring counter serialises Calculate calls on it
                                // across threads that update records sharing it.
                                lock (affectedScoringCounter)
                                {
                                    // Perform the appropriate calculation by the scoring counter type, for example: Delta or Sum,
                                    // and return the new value.
                                    // Let the scoring counter know about the change so it will be able to calculate the new value.
                                    var newScoringCounterValue = affectedScoringCounter.Calculate(counter,
                                        change.OldScoringValue, change.NewScoringValue);
                                    // A scoring counter hit by several changes is written once,
                                    // with the value from its last Calculate.
                                    affectedScoringCounters[affectedScoringCounter.CounterName] = newScoringCounterValue;
                                }
                                
                            }
                        }

                        change.OldScoringValue = change.NewScoringValue;
                    }
                }

                // Scoring writes are tagged as Update even inside an Add, and the tag stays on the
                // context for the steps that follow.
                context.UpdateType = RecordEventType.Update;

                foreach (KeyValuePair<string, float> affectedCounter in affectedScoringCounters)
                {
                    UpdateProperty(affectedCounter.Key, affectedCounter.Value, context, result);
                }

                UpdateClientDeviceScore(affectedScoringCounters, currentDeviceScore);
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("In UpdateScoringCounters - looping over 'CounterSeverityChanges' section, error message: {0}. Stack_Trace: {1}",
                   ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises the device-score event when ClientDeviceScore was recalculated and its enum value
        /// differs from the old one, or equals the enum default. The float is cast to the enum by
        /// truncation, so 2.7 becomes the member with value 2.
        /// </summary>
        private void UpdateClientDeviceScore(Dictionary<string, float> affectedScoringCounters, eScoringValue oldDeviceScore)
        {
            if (affectedScoringCounters.TryGetValue("ClientDeviceScore", out var scoringCounterValue))
            {
                var newDeviceScore = (eScoringValue) scoringCounterValue;
                if ((oldDeviceScore != newDeviceScore) || (newDeviceScore == default(eScoringValue)))
                {
                    RecordScoringChangedEventArgs lArgs = new RecordScoringChangedEventArgs(this, oldDeviceScore, (eScoringValue)scoringCounterValue);
                    OnClientMetricsDeviceScoreChanged(lArgs);
                }
            }
        }

        /// <summary>
        /// Null when the property is missing, holds something other than a ScoringCounter, or the
        /// read failed and was logged.
        /// </summary>
        private ScoringCounter GetScoringCounter(string scoringCounterName)
        {
            ScoringCounter affectedCounter = Properties.GetPropertyValue(scoringCounterName) as ScoringCounter;
            if (affectedCounter != null)
            {
                return affectedCounter;
            }
            return null;
        }

        /// <summary>
        /// Sums load deltas from counters marked ShouldAffectGeneralStress and moves
        /// StressLoadValue by that net amount. For example, changes of +3 and -1 take a load of 5
        /// to 7. A net of 0 leaves the level untouched even when individual counters moved.
        /// </summary>
        private void UpdateGeneralStressLevel(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            int totalLoadValueDelta = 0;
            SeverityLevelCounter sevCounter = SeverityCounter;

            if (sevCounter == null || stressProvider == null)
            {
                return;
            }

            foreach (var change in context.CounterSeverityChanges)
            {
                if (change.Counter.ShouldAffectGeneralStress)
                {
                    totalLoadValueDelta += (change.NewLoadValue - change.OldLoadValue);
                }
            }

            if (totalLoadValueDelta == 0)
            {
                return;
            }

            UpdateStressLoadValue(result, sevCounter, StressLoadValue + totalLoadValueDelta);
        }

        /// <summary>
        /// Groups load deltas by the configurable severity counter each changed counter names, adds
        /// each group's sum to that counter's configurableStressLoadValue, and writes the level
        /// mapped from the new load as the property. For example, two counters naming "X" with
        /// deltas +2 and +1 add 3 to X.
        /// </summary>
        private void UpdateConfigurableStressLevels(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            Dictionary<string, float> affectedConfigurableSevCounters = new Dictionary<string, float>();
            foreach (var change in context.CounterSeverityChanges)
            {
                var counter = change.Counter;
                if (change.NewLoadValue != change.OldLoadValue)
                {
                    // The counter might be mentioned in any number of configurable stress level thresholds,
                    // So we need the counter to give us the names of those counters
                    var configurableSeverityLevelCounterName = counter._configurableSeverityLevelCounterName;
                    if (!string.IsNullOrEmpty(configurableSeverityLevelCounterName))
                    {
                        var delta = (change.NewLoadValue - change.OldLoadValue);
                        if (!affectedConfigurableSevCounters.ContainsKey(configurableSeverityLevelCounterName))
                        {
                            affectedConfigurableSevCounters.Add(configurableSeverityLevelCounterName, delta);
                        }
                        else
                        {
                            affectedConfigurableSevCounters[configurableSeverityLevelCounterName] += delta;
                        }
                    }
                }
            }

            // With nothing affected, UpdateType on the context is left as the caller set it.
            if (!affectedConfigurableSevCounters.Any())
            {
                return;
            }

            context.UpdateType = RecordEventType.Update;
            foreach (var pair in affectedConfigurableSevCounters)
            {
                // A name that does not resolve to a ConfigurableSeverityLevelCounter is skipped,
                // and its summed delta is dropped.
                ConfigurableSeverityLevelCounter configurableSevCounter = GetCounter(pair.Key) as ConfigurableSeverityLevelCounter;
                if (configurableSevCounter != null)
                {
                    configurableSevCounter.configurableStressLoadValue += pair.Value;
                    eConfigurableSeverityLevel newLevel = ConfigurableSeverityLevelCounter.GetConfigurableSeverityLevel(configurableSevCounter.configurableStressLoadValue);
                    UpdateProperty(pair.Key, newLevel, context, result);
                }
            }

        }

        /// <summary>
        /// Clears the exclusion and resets the attempt flag, so AddToActivity can return true again
        /// for this record.
        /// </summary>
        internal void ClearBlackListed()
        {
            ExcludedByBlackList = false;
            System.Threading.Interlocked.Exchange(ref oActivityLogAttempt, 0);
        }



        private class RecordSeverityUpdateData
        {
            public eRecordSeverityLevel OldRecordSeverityLevel;
            public eRecordSeverityLevel NewRecordSeverityLevel;

            public RecordSeverityUpdateData(eRecordSeverityLevel oldLevel, eRecordSeverityLevel newLevel, FolderStressLevelSettings settings)
            {
                OldRecordSeverityLevel = oldLevel;
                NewRecordSeverityLevel = newLevel;
                Settings = settings;
            }

            public FolderStressLevelSettings Settings { get; set; }
        }

        /// <summary>
        /// Takes an absolute load rather than a delta, stores it, and recomputes the record level
        /// from it.
        /// </summary>
        protected void UpdateStressLoadValue(RecordUpdateResult result, SeverityLevelCounter sevCounter, int stressLoadValueWithDelta)
        {
            _stressLoadValue = stressLoadValueWithDelta;

            ReCalculateRecordSeverityLevel(result, sevCounter, StressLoadValue);
        }

        /// <summary>
        /// The StressLoadValue parameter hides the property of the same name. It asks the stress
        /// provider for folder settings, maps the load to a level, and on a change updates the
        /// field, the severity counter and the result, then raises OnRecordSeverityChanged. Null
        /// settings leave the level as it was.
        /// </summary>
        private void ReCalculateRecordSeverityLevel(RecordUpdateResult result, SeverityLevelCounter sevCounter, int StressLoadValue)
        {
            eRecordSeverityLevel oldLevel = RecordSeverityLevel;
            eRecordSeverityLevel newLevel = eRecordSeverityLevel.None;

            FolderAlertSettings folderSettings = stressProvider.GetSeveritySettings(this);

            if (folderSettings != null)
            {
                FolderStressLevelSettings folderStressLevelSettings = folderSettings.GetLevelForLoad(StressLoadValue, out newLevel);
                if (newLevel != oldLevel)
                {
                    RecordSeverityLevel = newLevel;

                    // Record the change in the property record, so that it will be visible to the user
                    sevCounter.Update(newLevel);

                    // The old level is stored as the old value, so readers of the result can see
                    // both sides of the transition.
                    result.AddUpdatedProperty(sevCounter.CounterName, oldLevel);

                    // We want to know about the change after we have taken care of all the above, 
                    // But before we've alerted anyone else abount these changes.
                    var stressLevelData = new RecordSeverityChangedEventArgs(this, oldLevel, folderStressLevelSettings);

                    OnRecordSeverityChanged(stressLevelData);

                    // Attaching the args lets callers of the update find the stress transition in
                    // the returned result.
                    result.StressLevelChanges = stressLevelData;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Typename is guaranteed not to be null in this context")]
        public PerfCounter GetCounter(string propertyName)
        {
            PerfCounter counter = null;
            if (Properties != null)
            {
                counter = Properties[propertyName].Value as PerfCounter;
            }

            if (counter == null)
            {
                return PerfCounter.NA;
            }

            return counter;
        }

        /// <summary>
        /// Lets the counter project one of its properties, by default from its current value; a
        /// missing counter yields whatever NA reports.
        /// </summary>
        public float GetCounterValue(string propertyName, global::ZalriVio.Common.Enums.CounterProperties counterProp = global::ZalriVio.Common.Enums.CounterProperties.Default)
        {
            PerfCounter counter = GetCounter(propertyName);
            return counter.GetPropertyValue(counterProp, counter.fCurrentValue, counter);
        }

        public void SetCounterMaxScale(string propertyName, float maxScale)
        {
            PerfCounter counter = GetCounter(propertyName);
            if (counter != null)
            {
                counter.MaxScale = maxScale;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Typename is guaranteed not to be null in this context")]
        protected void UpdateProperty(string propertyName, object value, RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            try
            {
                RecordProperty property = Properties[propertyName];
                if (property != null)
                {
                    context.HashTable[propertyName] = value;
                    RecordPropertyUpdateContext.CurrentThreadContext = context;
                    PropertyUpdateResult updateResult = property.RecieveInformationUpdate(value, context);
                    bool hasUpdate = updateResult.HasUpdate;
                    RecordPropertyUpdateContext.CurrentThreadContext = null;

                    if (hasUpdate)
                    {
                        result.AddUpdatedProperty(propertyName, updateResult.OldValue);

                        if (property.IsIndexed)
                        {
                            context.AddDirtyField(property.MetaData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An error occurred while updating record property. Record: {0}, property: {1}, value: {2}", Identity, propertyName, value), ex);
            }
        }

        protected virtual void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {

        }

        /// <summary>
        /// Returns the open context if there is one, otherwise creates one. While it is open, any
        /// caller on any thread gets the same object, which is how counter severity changes
        /// reported mid-update reach the stress passes.
        /// </summary>
        protected virtual RecordPropertyUpdateContext CreateUpdateContext()
        {
            lock (updateContextGuard)
            {
                if (currentUpdateContext == null)
                {
                    currentUpdateContext = CreateUpdateContextInstance();
                }
            }

            return currentUpdateContext;
        }

        /// <summary>
        /// Clears the slot only when it holds this same context, so a context that is already stale
        /// cannot erase a newer one.
        /// </summary>
        internal void OnRecordPropertyUpdateContextDisposed(RecordPropertyUpdateContext context)
        {
            lock (updateContextGuard)
            {
                if (context == currentUpdateContext)
                {
                    currentUpdateContext = null;
                }
            }
        }

        /// <summary>
        /// Override point for subclasses that need their own context type; CreateUpdateContext
        /// calls it only when no context is open.
        /// </summary>
        protected virtual RecordPropertyUpdateContext CreateUpdateContextInstance()
        {
            return new RecordPropertyUpdateContext(this);
        }

        /// <summary>
        /// Applies the event and passes the result to delta. On failure the error is logged with
        /// the record identity and delta receives nothing.
        /// </summary>
        public virtual void UpdateRecordEvent(RecordEvent recordEvent, CacheChanges delta)
        {
            try
            {
                RecordUpdateResult result = UpdateRecordData(recordEvent);
                delta.ApplyUpdateResult(this, result);

            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An error occurred while updating record from information source. Record id {0}\r\n", Identity), ex);
            }
        }

        protected object _idLocker = new object();
        /// <summary>
        /// Double-checked lock: the identifier is created at most once, and later calls skip the
        /// lock.
        /// </summary>
        public virtual RecordIdentifier GetRecordIdentifier()
        {
            if(_recordIdentifier == null)
            {
                lock(_idLocker)
                {
                    if(_recordIdentifier == null)
                    {
                        _recordIdentifier = new RecordIdentifier(this);
                    }
                }
            }

            return _recordIdentifier;
        }

        public virtual ISecurableRecord SecurableRecord
        {
            get
            {
                return null;
            }
        }

        public virtual IPartitionAbleRecord PartitionAbleRecord
        {
            get
            {
                return this;
            }
        }

        public virtual paOwnerMachineID oOwnerMachine
        {
            get { return oOwnerMachineId; }
            set
            {
                oOwnerMachineId = value;
            }
        }

        public virtual bool IsStressDisabled
        {
            get
            {
                return false;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return _bDisposed;
            }
        }

        /// <summary>
        /// Writes the property's database form into the named column of dataRow.
        /// </summary>
        protected virtual void FlushProperty(DataRow dataRow, string prop, RecordProperty recordProperty)
        {
            dataRow[prop] = recordProperty.GetDBObject();
        }

        public virtual string IncidentSubject
        {
            get
            {
                return Identity;
            }
        }

        public bool IsContainerFolder
        {
            get
            {
                return EntityTypes.TreeContainer.Contains(this.EntityType);
            }
        }

        public virtual string GetRecordName()
        {
            return string.Empty;
        }

        /// <summary>
        /// A repeated call returns at once. Otherwise it sets the flag and disposal time before
        /// running OnDisposing and the Disposing event.
        /// </summary>
        public void Dispose()
        {
            if (_bDisposed)
            {
                return;
            }

            _bDisposed = true;
            DisposedAt = DateTime.UtcNow;
            RecordDispose();
        }

        protected virtual void OnRemovedFromDB()
        {
            Dispose();
        }

        /// <summary>
        /// Chooses the target agent and fills in the action's description and auditing data. Local
        /// and agent execution contexts keep the Guid.Empty string as the target. Other contexts
        /// use the data collector id, and throw when both that id and the information source id are
        /// empty.
        /// </summary>
        public virtual void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            string sAgentId;
            Guid oAgentId = Guid.Empty;
            sAgentId = oAgentId.ToString();

			if (oInstruction.ExecutionContext != eActionExecutionContext.Local && 
                oInstruction.ExecutionContext != eActionExecutionContext.LocalAndAgent && 
                oInstruction.ExecutionContext != eActionExecutionContext.LocalIfAgentIsNotAvailable &&
                oInstruction.ExecutionContext != eActionExecutionContext.AgentOnly)
            {
				Guid guid = this.GetDataCollectorId();

                // The exception is raised only when both ids are empty; an empty collector id with
                // a known information source carries on.
                if (guid == Guid.Empty && (GetInformationSourceId() == Guid.Empty))
                {
                    throw new Exception(string.Format("Instruction {0} has some inconsistencies. The execution context was set to run on the remote agent, but the target entity is global (Aggregated record). " +
                            "If the input entity is global, but execution should run on all remote machine the entity resides on, change the atomic entity attribute of the instruction to machine and override the OnActionCreated method of " +
                            "the ActionBuilder to assign additional parameters.", oInstruction.Title));
                }
                sAgentId = guid.ToString();

                // For example, in a remote context with an empty collector id, an action from the
                // console gets an empty target agent, while one from the API or PowerShell keeps
                // the Guid.Empty string.
                if (guid == Guid.Empty && !Action.IsFromApiOrPowerShell)
                {
                    //stopping lookups for different "connections" as Agent Id... 
                    //that means not to use machineId for "Run As" if user run as somthing else.
                    //But keep using machienId for API and PowerShell cmdlets.
                    sAgentId = string.Empty;                    
                }
            }

            Action.sTargetAgent = sAgentId;
            Action.Description = "Identity: " + this.Identity;

            // Fill auditing information
            Action.AuditingInfo = this.CreateAuditInformation(Action, oInstruction);
            // Mirrors the target agent into the audit record, so both hold the same value chosen
            // above.
            Action.AuditingInfo.SAgentId = sAgentId;

            // The following two lines add the details specific to the derived classes into the auditing information.
            foreach (var kvp in oInstruction.InstructionInfo.AuditingDetails)
            {
                string val = kvp.Value(Action, this);
                // Empty values and a lone backslash are not recorded as details.
                if (!string.IsNullOrEmpty(val) && val != @"\")
                {
                    Action.AuditingInfo.Details.Add(kvp.Key, val);
                }
            }

            // Script-based actions replace the activity name and record script identity, source,
            // name and execution context; oInstruction.Tag is expected to hold an SBAVersion.
            if (oInstruction.InstructionInfo.IsSBA)
            {
                Action.AuditingInfo.Activity = "Run Script Action";

                SBAVersion sbaVer = oInstruction.Tag as SBAVersion;
                Action.AuditingInfo.Details.Add("sbaId", sbaVer.SBAId);
                Action.AuditingInfo.Details.Add("sbaRootId", sbaVer.SBARootId);
                Action.AuditingInfo.Details.Add("sbaModifiedDate", sbaVer.SBADescriptor.DateModified.ToString());
                Action.AuditingInfo.Details.Add("sbaRepo", sbaVer.Source.ToString());
                Action.AuditingInfo.Details.Add("Name", Action.Title);
                Action.AuditingInfo.Details.Add("Execution Context", oInstruction.ExecutionContext.ToString());

                // Trigger details are added only for actions whose Origin is "Automated Actions".
                if (Action.Origin == "Automated Actions")
                {
                    Action.AuditingInfo.Details.Add("Trigger Id", Action.GetProperty<string>("TriggerId"));
                    Action.AuditingInfo.Details.Add("Trigger Name", Action.GetProperty<string>("TriggerName"));
                    Action.AuditingInfo.Details.Add("Trigger Type", Action.GetProperty<string>("TriggerType"));
                    Action.AuditingInfo.Details.Add("Trigger Scheduler Type", Action.GetProperty<string>("TriggerSchedulerType"));
                }
                // Only argument names are audited, not their values.
                foreach (SBAArgumentDescriptor arg in sbaVer.SBADescriptor.ExecutionDescriptor.GetArguments())
                {
                    Action.AuditingInfo.Arguments.Add(arg.Name);
                }
            }
            
        }


        /// <summary>
        /// The activity name comes first from the action's "AuditActionName" bag entry, then from
        /// the instruction's AuditingActionName, then from the action title. Details and Arguments
        /// start empty for WriteActionParameters to fill.
        /// </summary>
        public virtual AuditingInformation CreateAuditInformation(paAction action, Instruction oInstruction)
        {
            string activityName = (action.AuditingPropertyBag != null && action.AuditingPropertyBag.ContainsKey("AuditActionName")) ? action.AuditingPropertyBag["AuditActionName"] :
                oInstruction.InstructionInfo.AuditingActionName ?? action.Title;
            return new AuditingInformation
            {
                RecordId = this.ID,
                RecordTable = this.EntityName,
                TargetObjectGuid = GetRecordIdentifier().ToString(),
                TargetFolderpath = sFolderPath,
                TargetName = this.NameColumn,
                TargetType = this.EntityType.ToString(),
                Activity = activityName,
                IsShouldAudit = oInstruction.InstructionInfo.IsShouldAudit,
                Details = new Dictionary<string, string>(),
                Arguments = new List<string>(),

            };
        }

        public virtual string sFolderPath
        {
            get
            {
                return _sFolderPath;
            }
            set
            {
                this._sFolderPath = value;
            }
        }

        /// <summary>
        /// Yields the "Path" property when it is a string, then sFolderPath, so a caller can
        /// receive two paths, or the same path twice. Nothing is read until the sequence is
        /// enumerated.
        /// </summary>
        public virtual IEnumerable<string> GetFolderPaths()
        {
            var folderPath = GetPropertyValue("Path") as string ;

            if (folderPath != null)
            {
                yield return folderPath;
            }
            yield return(sFolderPath);
              
        }

        /// <summary>
        /// Raised synchronously, on the updating thread, at the end of every update that goes
        /// through the core UpdateRecordData.
        /// </summary>
        public event EventHandler<RecordPropertyUpdateEventArgs> PropertiesUpdated;

        private void OnPropertiesUpdated(RecordPropertyUpdateEventArgs e)
        {
            if (PropertiesUpdated != null)
            {
                PropertiesUpdated(this, e);
            }
        }

        internal bool bMemberInDB
        {
            get
            {
                return _bObjectInDB;
            }
            set
            {
                _bObjectInDB = value;
            }
        }

        public int InformationSourceTimeSkew
        {
            get
            {
                return _informationSourceTimeSkew;
            }
            set
            {
                _informationSourceTimeSkew = value;
            }
        }

        /// <summary>
        /// Returns null when there are no Properties. Any failure is rethrown wrapped with the
        /// record and property names, unlike GetPropertyValue, which logs it and returns null.
        /// </summary>
        public object GetValue(string property)
        {
            try
            {
                if (Properties == null)
                {
                    return null;
                }

                return Properties[property].Value;
            }
            catch (Exception ex)
            {
                throw new Exception(
                    string.Format("An error occurred while evaluating record '{0}' property '{1}'", Identity, property),
                    ex);
            }
        }

        /// <summary>
        /// Builds a new list on each read, holding the property values that are PerfCounters at
        /// that moment.
        /// </summary>
        public List<PerfCounter> Counters
        {
            get
            {
                List<PerfCounter> counters = new List<PerfCounter>();
                if (Properties != null)
                {
                    foreach (var value in Properties.Values)
                    {
                        PerfCounter counter = value.Value as PerfCounter;
                        if (counter != null)
                        {
                            counters.Add(counter);
                        }
                    }
                }

                return counters;
            }
        }

        /// <summary>
        /// Splits the property values into PerfData and everything else. A null value goes into
        /// counters as PerfData.NA, so a non-counter property that is null is listed there too.
        /// </summary>
        public void GetAllProperties(out Dictionary<string, object> nonCounters,
                                     out Dictionary<string, PerfData> counters)
        {
            nonCounters = new Dictionary<string, object>();
            counters = new Dictionary<string, PerfData>();
            if (Properties != null)
            {
                foreach (var value in Properties.Values)
                {
                   if (value.Value == null)
                    {
                        counters.Add(value.PropertyName, PerfData.NA);
                    }
                    else
                    {
                        PerfData counter = value.Value as PerfData;
                        if (counter != null)
                        {
                            counters.Add(value.PropertyName, counter);
                        }
                        else
                        {
                            nonCounters.Add(value.PropertyName, value.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set only by CreateProperties, from the "SeverityLevel" property.
        /// </summary>
        public SeverityLevelCounter SeverityCounter
        {
            get;
            private set;
        }

        public void SetCounters(object data)
        {
        }
        /// <summary>
        /// Raised after OnDisposing; a handler's exception is swallowed.
        /// </summary>
        public event EventHandler Disposing;

        /// <summary>
        /// Use this to implement record disposal procedures. Don't subscribe to the event unless you're making sure to unsubscribe
        /// after you're done using the event or you'll bind the lifetime of this record to the lifetime of whatever class
        /// holds the event.
        /// </summary>
        protected virtual void OnDisposing()
        {
            // An override that does not call the base method leaves the property collection
            // undisposed.
            if (Properties != null)
            {
                Properties.Dispose();
            }
        }
        /// <summary>
        /// Runs OnDisposing, tracing the full exception chain if it fails, then raises Disposing
        /// and drops its exceptions, so a failure in one step does not stop the other.
        /// </summary>
        private void RecordDispose()
        {
            try
            {
                OnDisposing();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Records Cache", 0, "An error occurred while diposing record {0}.\r\n{1}", Identity, sxDebug.GetRecursiveException(ex));
            }

            try
            {
                if (Disposing != null)
                {
                    Disposing(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Changed only through UpdateStressLoadValue, which either UpdateGeneralStressLevel or a
        /// subclass calls.
        /// </summary>
        public int StressLoadValue
        {
            get
            {
                return _stressLoadValue;
            }
        }

    
        public Guid RecordGuid
        {
            get
            {
                return recordGuid;
            }
        }


        /// <summary>
        /// This int is the partition id the record stores and exposes.
        /// </summary>
        public int PartitionId
        {
            get
            {
                return _partitionId;
            }
            set
            {
                _partitionId = value;
            }
        }

        /// <summary>
        /// Through the IPartitionAbleRecord interface, the Guid-typed PartitionId throws
        /// NotSupportedException on both get and set.
        /// </summary>
        Guid IPartitionAbleRecord.PartitionId
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Counters report severity changes here. A change is kept only while an update context is
        /// open; a change reported outside any update is dropped and reaches no stress pass.
        /// </summary>
        internal void SetSeverityChange(CounterSeverityChangedEventArgs args)
        {
            lock (updateContextGuard)
            {
                if (currentUpdateContext != null)
                {
                    currentUpdateContext.AddCounterSeverityChange(args);
                }
            }
        }

        protected virtual void OnRecordSeverityChanged(RecordSeverityChangedEventArgs e)
        {
        }

        protected virtual void OnClientMetricsDeviceScoreChanged(RecordScoringChangedEventArgs e)
        {
        }

        /// <summary>
        /// Re-weights every counter with reason SettingsChanged. It opens no context, so the
        /// reported changes are kept only if an update is already in progress, and the first
        /// exception silently stops the remaining counters.
        /// </summary>
        public void EvaluateCountersLoad()
        {
            try
            {
                foreach (var counter in Counters)
                {
                    counter.UpdateSeverityWeight(SeverityUpdateReason.SettingsChanged);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each distinct name is re-weighted once; for example, names "cpu", "cpu" evaluate that
        /// counter one time. Any exception silently ends the loop.
        /// </summary>
        public void EvaluateCountersLoad(IEnumerable<string> counterNames)
        {
            try
            {
                if (counterNames != null && Properties != null)
                {
                    var doneCounters = new Dictionary<string, string>(); // to ensure uniqueness
                    foreach (string propName in counterNames)
                    {
                        if (!doneCounters.ContainsKey(propName))
                        {
                            var counter = Properties[propName].Value as PerfCounter;
                            if (counter != null)
                            {
                                counter.UpdateSeverityWeight(SeverityUpdateReason.SettingsChanged);
                                doneCounters[propName] = propName;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Re-weights all counters, or only the named ones, inside an open context so that the
        /// severity changes they report are collected, then runs the configurable, scoring and
        /// general passes in that order and returns args built while the context is open.
        /// </summary>
        public UpdateRecordEventArgs InvalidateStressSettings(IEnumerable<string> specificCountersOnly = null, SeverityUpdateReason reason = SeverityUpdateReason.SettingsChanged)
        {
            // The named lookup is lazy, so Properties is read inside the loop below, after the
            // context is open.
            var counters = (specificCountersOnly == null) ? Counters : specificCountersOnly.Select(propName => Properties[propName].Value).OfType<PerfCounter>();

            var result = CreateUpdateResult();

            using (var context = CreateUpdateContext())
            {
                foreach (var counter in counters)
                {
                    if (null != counter)
                    {
                        // A counter that does not belong to a machine record is always evaluated;
                        // a machine record's counters are evaluated only while that machine is
                        // connected.
                        paMachineRecord rec = counter.Record as paMachineRecord;
                        // because removing a machine is a lengthy process we better ignore any immediate counter updates for a removed machine:
                        if (rec == null || rec.IsConnected)
                        {
                            counter.UpdateSeverityWeight(reason);
                        }
                    }
                }

                UpdateConfigurableStressLevels(context, result);
                UpdateScoringCounters(context, result);
                UpdateGeneralStressLevel(context, result);
                return new UpdateRecordEventArgs(context, result);
            }
        }

        /// <summary>
        /// Gathers threshold info from measuring counters, leaving out the severity-level ones.
        /// Entries are keyed by counter name, so a later counter with the same name replaces an
        /// earlier one.
        /// </summary>
        internal Dictionary<string, StressedCounterInfo> GetActualStressedCounters()
        {
            Dictionary<string, StressedCounterInfo> showstressed = new Dictionary<string, StressedCounterInfo>();

            foreach (var counter in Counters)
            {
                if (counter is SeverityLevelCounter || counter is ConfigurableSeverityLevelCounter)
                {
                    continue;
                }
                StressedCounterInfo info = counter.GetCounterThresholdInfo();
                if (info != null)
                {
                    showstressed[info.CounterName] = info;
                }
            }

            return showstressed;
        }

        /// <summary>
        /// For each entry in counters, the key names a property and the value holds the threshold.
        /// The method produces display strings for the value after the change, the value before it
        /// and the threshold crossed, and labels each entry with the schema header for this entity
        /// type. A failure on one entry is logged and that entry skipped.
        /// </summary>
        internal Dictionary<string, AdvancedTriggersCounterInfo> BuildStressedCountersInformation(Dictionary<string, string> counters, DateTime UpdateTime, Dictionary<string, object> counterValuesThatCausedAlert = null)
        {
            var informationDictionary = new Dictionary<string, AdvancedTriggersCounterInfo>();

            List<RecordProperty> recordPropertyList = Properties.Values.ToList<RecordProperty>();

            if(counters == null)
            {
                return informationDictionary;
            }

            foreach (KeyValuePair<string, string> counter in counters)
            {
                try
                {
                    string propName = counter.Key;
                    
                    if (propName.StartsWith("!"))
                    {
                        // Drops only the first character, so "!cpu" becomes "cpu".
                        propName = propName.Substring(1, propName.Length-1);
                    }

                    // Linear, case-sensitive search by property name; unknown names are skipped.
                    var counterProperty = recordPropertyList.Find(x => x.PropertyName.Equals(propName));

                    if (counterProperty == null)
                    {
                        continue;
                    }

                    string valueBeforeUpdate, valueAfterUpdate, ThresholdCrossed;

                    //if the counter is not a counter - just write the values as is. 
                    if (!counterProperty.MetaData.IsCounter)
                    {
                        //If Value is null - we put string.Empty and do not format it.
                        valueAfterUpdate = (counterProperty.Value == null) ? string.Empty :
                            GetRecordPropValue(counterProperty);
                        // The threshold of a non-counter property is formatted through the
                        // property's adapter, like its value.
                        ThresholdCrossed = GetRecordPropValue(counterProperty, counter.Value);

                        //if valueCausingTheAlert from API  - we use it, and do not format it, since 
                        //we trust what comes from API
                        if (counterValuesThatCausedAlert != null && counterValuesThatCausedAlert.TryGetValue(counterProperty.PropertyName, out var valueCausingAlert)
                            && valueCausingAlert != null)
                        {
                           valueBeforeUpdate = (counterProperty.Value == null) ? string.Empty :
                            GetRecordPropValue(counterProperty, valueCausingAlert);
                        }
                        else
                        {
                            valueBeforeUpdate = valueAfterUpdate;
                        }
                    }
                    // if the counter is a real counter, and its value is null, we'll continue - to not give problems
                    // later
                    else
                    {
                        if (counterProperty.Value == null)
                        {
                            continue;
                        }

                        PerfCounter counterPropertyValue = counterProperty.Value as PerfCounter;

                        if (counterPropertyValue != null)
                        {
                            // The formatter is looked up by the paint style's FormatterName; a
                            // name with no formatter throws, and the per-entry catch logs it.
                            valueAfterUpdate = ConsoleSchemaFactory.CountersFormatterDictionary[counterPropertyValue.paintStyle.FormatterName].ToDisplayString(counterPropertyValue);
                            SeverityLevelCounter sevCounter = counterProperty.Value as SeverityLevelCounter;
                            // Plain severity-level counters are handled here; configurable ones
                            // are sent to the else branch.
                            if ((sevCounter != null) && !(counterProperty.Value is ConfigurableSeverityLevelCounter))
                            {
                                valueBeforeUpdate = GetSevCounterValueBeforeUpdate(counterPropertyValue.CounterName, valueAfterUpdate, counterValuesThatCausedAlert);
                                ThresholdCrossed = ConsoleSchemaFactory.CountersFormatterDictionary[counterPropertyValue.paintStyle.FormatterName].ToDisplayString(sevCounter);
                            }
                            else
                            {
                                ConfigurableSeverityLevelCounter confSevCounter = counterProperty.Value as ConfigurableSeverityLevelCounter;
                                if (confSevCounter != null)
                                {
                                    valueBeforeUpdate = GetCofSevCounterValueBeforeUpdate(counterPropertyValue.CounterName, valueAfterUpdate, counterValuesThatCausedAlert);
                                    ThresholdCrossed = ConsoleSchemaFactory.CountersFormatterDictionary[counterPropertyValue.paintStyle.FormatterName].ToDisplayString(confSevCounter);
                                }
                                else
                                {
                                    // An ordinary counter takes its before value from a PerfData
                                    // in the alert map and formats the threshold as a number.
                                    valueBeforeUpdate = GetRealCounterValueBeforeUpdate(counterPropertyValue.paintStyle, counterPropertyValue.CounterName, valueAfterUpdate, counterValuesThatCausedAlert);
                                    ThresholdCrossed = GetCrossedThreshold(counterPropertyValue.paintStyle, counter.Value);
                                }
                            }
                        }
                        // using CounterDescriptor from schema if PerfCounter is not used
                        else
                        {
                            // The property holds a raw number rather than a PerfCounter, so its
                            // formatting comes from the schema's CounterDescriptor and the value
                            // is converted to double.
                            CounterDescriptor cd = counterProperty.MetaData.Settings["CounterDescriptor"] as CounterDescriptor;
                            CounterPaintStyle counterPaintStyle = null;

                            if (cd != null)
                            {
                                counterPaintStyle = cd.PaintStyle;
                            }

                            valueAfterUpdate = ConsoleSchemaFactory.CountersFormatterDictionary[counterPaintStyle.FormatterName].FormatBeforeValue(
                            counterPaintStyle, Convert.ToDouble(counterProperty.Value));

                            valueBeforeUpdate = GetRealCounterValueBeforeUpdate(counterPaintStyle, counterProperty.MetaData.Name, valueAfterUpdate, counterValuesThatCausedAlert);
                            ThresholdCrossed = GetCrossedThreshold(counterPaintStyle, counter.Value);
                        }

                    }

                    // The first entry for a property wins; "cpu" and "!cpu" in the same map yield
                    // a single entry.
                    if (!informationDictionary.ContainsKey(counterProperty.PropertyName))
                    {
                        informationDictionary.Add(counterProperty.PropertyName,
                            new AdvancedTriggersCounterInfo()
                            {
                                CounterName = ZalriVioSchemaFactory.Schema[ZalriVioSchema.EntityTypeToAssociatedTableName(this.EntityType),counterProperty.PropertyName].Header,
                                ValueAfter = valueAfterUpdate,
                                ValueBefore = valueBeforeUpdate,
                                DateTimeOfChange = UpdateTime,
                                ThresholdCrossed = ThresholdCrossed
                            });
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(string.Format("An error occurred while building counters info, error = {0}", ex));
                }
            }
            return informationDictionary;
        }

        /// <summary>
        /// Without valueBefore, formats the property's current value through its adapter; otherwise
        /// formats the given value with the property's metadata.
        /// </summary>
        protected virtual string GetRecordPropValue(RecordProperty recordProp, object valueBefore = null)
        {
            //If there is no switch - return the value
            if (valueBefore == null)
            {
                return recordProp.MetaData.Adapter.GetDBObject(recordProp).ToString(); 
            }

            //If there is a switch - the counterValuesThatCausedAlert - will be not null
            return recordProp.MetaData.Adapter.GetDBObject(recordProp.MetaData, valueBefore).ToString();
        }

        /// <summary>
        /// If the alert map holds PerfData for this counter, its fCurrentValue is formatted, for
        /// example 93.5 formatted as a percentage by a percent formatter. A missing entry or any
        /// other type falls back to the after value.
        /// </summary>
        private string GetRealCounterValueBeforeUpdate(CounterPaintStyle counterPaintStyle, string counterName, string valueAfterUpdate, Dictionary<string, object> counterValuesThatCausedAlert)
        {
            string valueBeforeUpdateFormatted;

            if (counterValuesThatCausedAlert != null && counterValuesThatCausedAlert.TryGetValue(counterName, out var valueCausingAlert))
            {
                PerfData pData = valueCausingAlert as PerfData;
                if (pData != null)
                {
                    valueBeforeUpdateFormatted = ConsoleSchemaFactory.CountersFormatterDictionary[counterPaintStyle.FormatterName].FormatBeforeValue(
                        counterPaintStyle, pData.fCurrentValue);
                }
                else
                {
                    valueBeforeUpdateFormatted = valueAfterUpdate;
                }
            }
            else
            {
                valueBeforeUpdateFormatted = valueAfterUpdate;
            }

            return valueBeforeUpdateFormatted;

        }

        /// <summary>
        /// A missing map or entry falls back to the after value, and an eRecordSeverityLevel
        /// becomes its display string; any other entry, including null, yields an empty string.
        /// </summary>
        private string GetSevCounterValueBeforeUpdate(string propName, string valueAfterUpdate, Dictionary<string, object> counterValuesThatCausedAlert)
        {
            string valueBeforeUpdate = string.Empty;

            if (counterValuesThatCausedAlert == null || !counterValuesThatCausedAlert.TryGetValue(propName, out var valueCausingAlert))
            {
                valueBeforeUpdate = valueAfterUpdate;
            }
            else if (valueCausingAlert is eRecordSeverityLevel)
            {
                eRecordSeverityLevel sevValue = (eRecordSeverityLevel)valueCausingAlert;
                valueBeforeUpdate = SeverityLevelCounter.GetRecordSeverityLevelStr(sevValue);
            }

            return valueBeforeUpdate;
        }

        /// <summary>
        /// Like the severity variant, except that a null entry also falls back to the after value,
        /// and an eConfigurableSeverityLevel becomes its display string.
        /// </summary>
        private string GetCofSevCounterValueBeforeUpdate(string propName, string valueAfterUpdate, Dictionary<string, object> counterValuesThatCausedAlert)
        {
            string valueBeforeUpdate = string.Empty;

            if (counterValuesThatCausedAlert == null || !counterValuesThatCausedAlert.TryGetValue(propName, out var valueCausingAlert) || valueCausingAlert == null)
            {
                valueBeforeUpdate = valueAfterUpdate;
            }
            else if (valueCausingAlert is eConfigurableSeverityLevel)
            {
                eConfigurableSeverityLevel confSevValue = (eConfigurableSeverityLevel)valueCausingAlert;
                valueBeforeUpdate = ConfigurableSeverityLevelCounter.GetConfigurableSeverityLevelStr(confSevValue);
            }
            return valueBeforeUpdate;

        }

        private string GetCrossedThreshold(CounterPaintStyle counterPaintStyle, object thresholdValueAsObject)
        {
            //We put the michod below in cae 2there are 2 thresholds
            string crossedThreshold;
            // The literal multi-threshold text passes through unchanged; any other value is
            // converted to double and formatted, and a non-numeric value throws.
            if (thresholdValueAsObject.ToString().Equals("The column has more than one threshold."))
            { crossedThreshold = thresholdValueAsObject.ToString();}
            else
            { crossedThreshold = ConsoleSchemaFactory.CountersFormatterDictionary[counterPaintStyle.FormatterName].FormatBeforeValue(counterPaintStyle, Convert.ToDouble(thresholdValueAsObject)); }
            return crossedThreshold;
        }

        public virtual string GetRecordDisplayName()
        {
            return Identity;
        }

        public abstract eEntityType EntityType { get; }

        public abstract string Identity { get; }

        // The name column and the object name fall back to the identity where a record kind names none.
        public virtual string NameColumn => Identity;

        public virtual string ObjectName => NameColumn;

        /// <summary>
        /// Returns null when the property is missing or the lookup throws, for example when
        /// Properties is null; the failure is logged with property and record.
        /// </summary>
        internal object GetPropertyValue(string propertyName)
        {
            RecordProperty property;
            try
            {
                if (Properties.TryGetValue(propertyName, out property))
                {
                    return property.Value;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("An error occurred while reading record property value. Property {0}, record {1}", propertyName, Identity), ex);
            }
                return null;
        }

        /// <summary>
        /// Public twin of GetPropertyValue, with the same null-on-missing-or-failure behaviour.
        /// </summary>
        public object GetPropertyData(string propertyName)
        {
            return GetPropertyValue(propertyName);
        }

        /// <summary>
        /// The named property's value; null when the record has no such property.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return GetPropertyValue(propertyName);
        }

        /// <summary>
        /// The named property's value as T, default(T) when the record has no such property.
        /// </summary>
        public T GetPropertyData<T>(string propertyName)
        {
            RecordProperty property;
            // Checks Properties for null instead of catching; conversion to T is left to the
            // property.
            if (Properties != null && Properties.TryGetValue(propertyName, out property))
            {
                return property.GetProeprtyData<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Read-only indexer over GetPropertyValue.
        /// </summary>
        public object this[string propertyName] => GetPropertyValue(propertyName);

        /// <summary>
        /// When this record object was made (UTC).
        /// </summary>
        public DateTime dWhenRecordCreated => CreatedAt;

        /// <summary>
        /// When this record was disposed (UTC); DateTime.MinValue while it stands.
        /// </summary>
        public DateTime DeletedTime => DisposedAt;

        /// <summary>
        /// All three ids default to the information source id; subclasses may separate them, and
        /// WriteActionParameters relies on the data collector and information source ones.
        /// </summary>
        public virtual Guid GetConnectionId()
        {
            return _informationSourceId;
        }

        public virtual paRecord GetConnectionRecord()
        {
            return null;
        }

        public virtual Guid GetDataCollectorId()
        {
            return _informationSourceId;
        }

        public virtual Guid GetInformationSourceId()
        {
            return _informationSourceId;
        }

        /// <summary>
        /// Without a stress provider, returns null and sets spoofedCounterName to null.
        /// </summary>
        internal CachedCounterStressSettings getStressSetting(string counterName, out string spoofedCounterName)
        {
            if (stressProvider == null)
            {
                spoofedCounterName = null;
                return null;
            }
            else
            {
              return stressProvider.GetStressSetting(this, counterName, out spoofedCounterName);
            }
        }
        internal string getSpecificFilter()
        {
            if (stressProvider == null)
            {
                return null;
            }
            else
            {
                return stressProvider.GetRecordStressFilter(this);
            }
        }
        /// <summary>
        /// Queues a later stress evaluation of the counter, by name, with the given delay and
        /// cancellation token; ignored when there is no stress provider.
        /// </summary>
        internal void DelayStressCalculation(PerfCounter counter, TimeSpan delay, CancellationToken ct)
        {
            if (stressProvider == null)
            {
                return;
            }
            else
            {
                stressProvider.QueueDelayedStessEvaluation(this, counter.CounterName, delay, ct);
            }
        }

        /// <summary>
        /// True unless the "sOSCaption" property holds a non-null value whose text lacks "windows"
        /// in any case. A missing property or null caption counts as Windows.
        /// </summary>
        public bool IsWindowsRecord
        {
            get
            {
                RecordProperty p;
                if (Properties.TryGetValue("sOSCaption", out p))
                {
                    if (p != null && p.Value != null)
                    {
                        if (p.Value.ToString().IndexOf("windows", StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }
        
        /// <summary>
        /// Serialises GetRecordData to JSON with Newtonsoft defaults.
        /// </summary>
        public virtual string GetSnapshot()
        {
            return JsonConvert.SerializeObject(GetRecordData());
        }

        public virtual bool ExcludedByBlackList
        {
            get
            {
                return _isExcludedByBlackList;
            }
            set
            {
                _isExcludedByBlackList = value;
            }
        }

        protected bool IncludeInActivity
        {
            get
            {

                return IncludeInActivityPolicy.ShouldInclude(this);
            }
        }


        /// <summary>
        /// The record must pass the activity policy and not be excluded by the blacklist.
        /// </summary>
        public bool ShouldIncludeActivity
        {
            get
            {
                return IncludeInActivity && !ExcludedByBlackList;
            }
        }

        /// <summary>
        /// The atomic swap from 0 to 1 makes only the first caller get true, even under concurrent
        /// calls, until ClearBlackListed resets the flag. When the record should not be included,
        /// the flag is left untouched.
        /// </summary>
        public virtual bool AddToActivity()
        {

            return (ShouldIncludeActivity && System.Threading.Interlocked.CompareExchange(ref oActivityLogAttempt, 1, 0) == 0);
        }

        /// <summary>
        /// Default: a record adds no other dirty records to the activity.
        /// </summary>
        public virtual List<UpdateRecordEventArgs> GetActivityDirtyRecords(RecordPropertyUpdateContext context)
        {
            return new List<UpdateRecordEventArgs>();
        }
    }
}
