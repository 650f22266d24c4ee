/*
 * Base record for one monitored entity: it builds a schema-driven property collection when
 * constructed, applies incoming property updates through one shared update context per record, and
 * then recomputes the record's stress state from what changed. Each update pass runs in a fixed
 * order: the properties are written first, then scoring counters, the general severity level and
 * the configurable severity levels are recalculated from the counter severity changes gathered in
 * the context, and finally the PropertiesUpdated event is raised. The active context is held in
 * currentUpdateContext under updateContextGuard. ForwardCounterSeverityChange can only add changes
 * while such a context exists. The same class also builds display data for advanced triggers,
 * fills audit and target-agent details for actions, tracks a once-per-cycle activity flag and runs
 * disposal notifications.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using log4net.Core;
using Newtonsoft.Json;
using ZalriVio.Client.Base.TaskRunners;
using ZalriVio.Performance.Diagnostics;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.Common;
using CalnoRix.General;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System.IO;
using Microsoft.ServiceModel.Samples;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Butler.WCF.FolderAlerts;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.Client.Base.Lifecycle;

namespace CalnoRix.ZalriVio.Client.Records
{
    public abstract class paRecord : ZalriVioBaseRecord, IEntity, IActionEntity, IPartitionAbleRecord
    { 
        /// <summary>
        /// A single logger shared by every record instance and subclass. Subclasses reach it
        /// through GetLogger instead of creating their own.
        /// </summary>
        static readonly ILog slog = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.Record");

        /// <summary>
        /// Static lock that guards only the increment of the global creation counter. Both
        /// constructors take it before doing anything else.
        /// </summary>
        static object staticLocker = new object();

        /// <summary>
        /// Process-wide sequence behind ObjectId. It is pre-incremented from 0, so the first record
        /// gets 1, the second gets 2, and so on, with no reuse after disposal.
        /// </summary>
        private static int _iGlobalRecordCreationId;

        /// <summary>
        /// Resolved from the creation service provider. It stays null for records built by name
        /// only or when no provider is registered. Every stress-related method here checks for null
        /// and returns early, so such records never get stress or scoring recalculation.
        /// </summary>
        protected IStressProvider stressProvider;

        /// <summary>
        /// When this is null, CreateProperties falls back to the static schema factory instead of
        /// the injected schema provider.
        /// </summary>
        private ISchemaProvider _schemaProvider;

        private IServiceProvider serviceProvider;

        /// <summary>
        /// This is the only value returned by GetConnectionId, GetDataCollectorId and
        /// GetInformationSourceId unless a subclass overrides them. It stays Guid.Empty for records
        /// built by name only.
        /// </summary>
        private Guid informationSourceId;

        /// <summary>
        /// Set only by the creation-params constructor. The name-only constructor leaves it at
        /// default(DateTime).
        /// </summary>
        internal readonly DateTime CreatedUtc;

        internal DateTime DisposedUtc;

        protected Action<string, object, RecordPropertyUpdateContext, RecordUpdateResult> UpdatePropertyAction;

        /// <summary>
        /// Copy of the global sequence value taken at construction. CreateProperties also writes it
        /// into the "objectId" property, so it is visible as a column.
        /// </summary>
        protected int _iObjectId;

        /// <summary>
        /// Serializes creating, releasing and appending to currentUpdateContext, so a counter
        /// change cannot be forwarded into a context that is being swapped out.
        /// </summary>
        protected object updateContextGuard = new object();

        /// <summary>
        /// Set by the first Dispose call. Later calls see it and return without running the
        /// disposal steps again.
        /// </summary>
        protected bool _bDisposed;

        protected string _sFolderPath;

        /// <summary>
        /// Running total of general stress load across counters flagged as affecting general
        /// stress. It changes only through UpdateStressLoadValue and is exposed read-only as
        /// StressLoadValue.
        /// </summary>
        private int _stressLoadValue;

        protected static ILog GetLogger()
        {
            return slog;
        }

        /// <summary>
        /// ILog has no verbose-level method, so this goes through the underlying logger with
        /// log4net's Verbose level directly.
        /// </summary>
        protected static void Verbose(string str)
        {
            slog.Logger.Log(null, Level.Verbose, str, null);
        }

        /// <summary>
        /// Formats defensively for diagnostic output: a format/argument mismatch must not break the
        /// caller.
        /// </summary>
        protected static void VerboseInformationUpdates(string format, params object[] args)
        {
            string outStr = "";

            try
            {
                // If the placeholders don't match the arguments, string.Format throws. For
                // example, "{0} {1}" with one argument falls back to logging the raw "{0} {1}".
                outStr = string.Format(format, args);
            }
            catch (Exception)
            {
                outStr = format;
            }

            // Written to the separate performance information-events logger, not to the record
            // logger.
            PerformanceLogs.InformationEvents.Logger.Log(null, Level.Verbose, outStr, null);   
        }

        public bool IsPrivateCloud { get; private set; }

        /// <summary>
        /// The object id is allocated first, under the static lock, so even a record whose
        /// initialization then fails has a unique id. Any failure in the try block is logged as
        /// fatal and swallowed, which can leave later fields such as Properties unset.
        /// </summary>
        protected paRecord(RecordCreationParams creationParam) : base()
        {
            lock (staticLocker)
            {
                _iObjectId = ++_iGlobalRecordCreationId;
            }

            this.CreatedUtc = System.DateTime.UtcNow;

            try
            {
                EntityName = creationParam.TableName;
                // Parsing a malformed id throws and lands in the catch below. The recordGuid
                // setter also caches the string form in _sId, which ID and ObjectGuid read.
                recordGuid = new Guid(creationParam.RecordId);
                // Must follow the recordGuid assignment, because ID is only populated by the
                // recordGuid setter.
                this.ObjectGuid = this.ID; //Assign the record Id into the ObjectGuid member, so user will be able to add 'ObjectGuid' column as well
                informationSourceId = creationParam.InformationSourceId;
                
                // The stress and schema providers are resolved before CreateProperties runs.
                // CreateProperties picks its schema source from _schemaProvider.
                stressProvider = (IStressProvider)creationParam?.ServiceProvider.GetService(typeof(IStressProvider));
                _schemaProvider = (ISchemaProvider)creationParam?.ServiceProvider.GetService(typeof(ISchemaProvider));
                serviceProvider = creationParam?.ServiceProvider;
                // Built last, because CreateProperties reads EntityName, _iObjectId, ID and
                // _schemaProvider, all of which are set above.
                this.Properties = CreateProperties();

                if (creationParam != null)
                {
                    this.IsPrivateCloud = creationParam.IsPrivateCloud;
                }
                
            }
            catch (Exception ex)
            {
                slog.Fatal("An error occurred while creating a ZalriVio record", ex);
            }
        }

        /// <summary>
        /// Lightweight constructor with no service provider. stressProvider, _schemaProvider and
        /// serviceProvider stay null, and recordGuid is never set, so ID stays null. Properties are
        /// built only for a non-empty entity name; otherwise Properties stays unset and the
        /// null-checking accessors return empty results.
        /// </summary>
        protected paRecord(string entityName)
        {
            lock (staticLocker)
            {
                _iObjectId = ++_iGlobalRecordCreationId;
            }
            try
            {
                EntityName = entityName;
                
                if (!string.IsNullOrEmpty(EntityName))
                {
                    this.Properties = CreateProperties();
                }
            }
            catch (Exception ex)
            {
                slog.Fatal("An error occurred while creating a ZalriVio record", ex);
            }
        }

        /// <summary>
        /// Default policy that includes every record. IncludeInActivity asks it on each read, so an
        /// override can change activity inclusion per record type.
        /// </summary>
        protected virtual IIncludeInActivityPolicy IncludeInActivityPolicy
        {
            get
            {
                return new AlwaysIncludeInActivityPolicy();
            }
        }

        /// <summary>
        /// Returns null when the service is not registered or is not a T. It requires a record
        /// built from RecordCreationParams, since only that constructor sets serviceProvider.
        /// </summary>
        protected T GetService<T>() where T : class
        {
            return serviceProvider.GetService(typeof(T)) as T;
        }

        /// <summary>
        /// The default initial load is a full UpdateRecordData, which marks the pass as
        /// RecordCreated through OnFirstUpdate.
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
        /// Lazily creates the identifier with double-checked locking on _idLocker, so concurrent
        /// first callers share one cached instance.
        /// </summary>
        public virtual RecordIdentifier GetRecordIdentifier()
        {
            if (_recordIdentifier == null)
            {
                lock(_idLocker)
                {
                    if (_recordIdentifier == null)
                    {
                        _recordIdentifier = new RecordIdentifier(this);
                    }
                }

            }

            return _recordIdentifier;

        }

        private Guid _recordGuid;

        /// <summary>
        /// Represents the ZalriVio GUID id of the record
        /// </summary>
        public Guid recordGuid
        {
            get { return _recordGuid; }
            // Writing the GUID also refreshes the cached string id. ID never formats the GUID
            // itself and only returns this cache.
            set
            {
                _recordGuid = value;
                _sId = value.ToString();
            }
        }

        private string _sId;

        /// <summary>
        /// Null until recordGuid is assigned, which happens in the creation-params constructor
        /// only.
        /// </summary>
        public string ID
        {
            get { return _sId; }
        }

        #region IActionEntity - Instruction Actions Members

        SecurityEvaluationStatus securityStatus;

        /// <summary>
        /// Used for making a decision regarding retrieval and application of permissions
        /// such as instructions, triggers etc.
        /// Set by the connection policy engine.
        /// </summary>
        public SecurityEvaluationStatus EvaluationStatus
        {
            get { return this.securityStatus; }
            set { this.securityStatus = value; }
        }

        #endregion

        /// <summary>
        /// Main object mangment and identification object. Contains the entity name (By ZalriVio standard) and ObjectId of the entity
        /// </summary>
        public RecordIdentity RecordId
        {
            // Returns a new RecordIdentity on every read. Changing the returned object does not
            // affect the record.
            get
            {
                RecordIdentity id = new RecordIdentity() { RecordGuid = this.recordGuid, EntityName = this.EntityName };

                return id;
            }
        }

        /// <summary>
        /// By default a record forms its own collection, keyed by its GUID. Subclasses can override
        /// this to group records.
        /// </summary>
        public virtual Guid GetCollectionId()
        {
            return this.recordGuid;
        }

        /// <summary>
        /// Default false. Note that stress recalculation in this class is actually gated on
        /// stressProvider being non-null.
        /// </summary>
        public virtual bool IsStressDisabled
        {
            get { return false; }
        }

        /// <summary>
        /// Represents the severity level that is set by adapters.
        /// </summary>
        public eRecordSeverityLevel RecordSeverityLevel = eRecordSeverityLevel.Normal;

        /// <summary>
        /// Create the schema-based property collection for the specific ZalriVio entity type (based on the parent table name)
        /// </summary>
        /// <returns>Property collection created for the record entity</returns>
        protected override RecordPropertyCollection CreateProperties()
        {
            // The property collection can be null here, and that null is stored in Properties.
            // Most accessors below check Properties for null.
            RecordPropertyCollection coll = null;

            // An injected schema provider takes precedence. Without one, the static factory is
            // asked, and it may return null for an unknown entity name.
            if (_schemaProvider == null)
            {
                coll = ZalriVioSchemaFactory.Factory.TryCreatePropertyCollection(EntityName); 
            }
            else
            {
                coll = _schemaProvider.BuildPropertySet(EntityName);
            }

            if (coll != null)
            {
                // Defaults are created first, so the objectId, SeverityCounter and ObjectGuid
                // values set below are not overwritten by default values.
                coll.CreateDefualtValues(new RecordCacheCreationContext(this));

                //Move the objectId to the properties dictionary
                coll["objectId"].Value = _iObjectId;

                // The severity counter is cached once here. If the schema has no "SeverityLevel"
                // property, SeverityCounter is null and UpdateSeverityLevelCounter never changes
                // the record's severity.
                RecordProperty severityLevelPropCounter;
                if (coll.TryGetValue("SeverityLevel", out severityLevelPropCounter))
                {
                    this.SeverityCounter = severityLevelPropCounter.Value as SeverityLevelCounter;
                }
                else
                {
                    this.SeverityCounter = null;
                }


                RecordProperty objectGuidProp;
                // Only schemas that define an ObjectGuid column receive the string id. With the
                // name-only constructor that id is still null.
                if (coll.TryGetValue("ObjectGuid", out objectGuidProp))
                {
                    objectGuidProp.Value = ID;
                }
            }

            return coll;
        }

        private paOwnerMachineID _oOwnerMachine;

        public virtual paOwnerMachineID oOwnerMachine
        {
            get { return _oOwnerMachine; }
            set { _oOwnerMachine = value; }
        }

        #region props (Properties)     

        /// <summary>
        /// This value is updated during a database update loop (by the connection). 
        /// A connection will sample records during discovery sessions to determine
        /// whether they should be included in a OnActivity (activity-based) result 
        /// (e.g. an OnActivity query on processes), or not, by setting this value more than once.
        /// </summary>
        internal bool bMemberInDB
        {
            get
            {
                return _bMemberInDB;
            }
            set
            {
               _bMemberInDB = value;
            }
        }

        /// <summary>
        /// Assign the rows to the given table if require
        /// </summary>
        /// <param name="data">Current record data</param>
        public RecordUpdateResult UpdateRecordData(ZalriVioRecordData data) 
        {
            // Uses the shared context from CreateUpdateContext, so it may be the context of an
            // update already in progress on this record. data itself must not be null, because its
            // Properties are read directly.
            RecordPropertyUpdateContext context = CreateUpdateContext();

            try
            {
                this.OnFirstUpdate(data, context);
                return this.UpdateRecordData(data.Properties, context);
            }
            finally
            {
                // Disposal runs even when OnFirstUpdate or the update throws, so the context is
                // always handed back.
                if (context != null)
                {
                    context.Dispose();
                }
            }

        }

        /// <summary>
        /// By default the first update is reported as RecordCreated. An override can set another
        /// type or prepare state before the properties are applied.
        /// </summary>
        protected virtual void OnFirstUpdate(ZalriVioRecordData data, RecordPropertyUpdateContext context)
        {
            context.UpdateType = RecordEventType.RecordCreated;
        }

        /// <summary>
        /// The event's type becomes the context's update type. A later counter recalculation may
        /// switch it to PropertyUpdate.
        /// </summary>
        public RecordUpdateResult UpdateRecordData(RecordEvent recordEvent)
        {
            using (var context = this.CreateUpdateContext())
            {
                context.UpdateType = recordEvent.EventType;

                ZalriVioRecordData data = recordEvent.Data;

                // With no data, the whole pipeline is skipped, so no counters are recalculated and
                // PropertiesUpdated is not raised.
                if (data != null)
                {
                    return UpdateRecordData(data.Properties, context);
                }
            }

            // Reached only when the event carries no data. It returns an empty result bound to
            // this record.
            return this.CreateUpdateResult();

        }

        /// <summary>
        /// Unlike the event-based overload, the event args are built inside the using block, so
        /// they capture the context before it is disposed. With null data the args still carry an
        /// empty result.
        /// </summary>
        public UpdateRecordEventArgs Update(ZalriVioRecordData data)
        {
            RecordUpdateResult updateResult = null;

            UpdateRecordEventArgs eventArgs = null;

            using (RecordPropertyUpdateContext context = CreateUpdateContext())
            {
                context.UpdateType = RecordEventType.PropertyUpdate;

                if (data != null)
                {
                    updateResult = UpdateRecordData(data.Properties, context);
                }
                else
                {
                    updateResult = this.CreateUpdateResult();
                }

                eventArgs = new UpdateRecordEventArgs(context, updateResult);
            }

            return eventArgs;

        }

        #endregion

        /// <summary>
        /// Every result is tied to this record, so consumers such as CacheChanges can tell which
        /// record it describes.
        /// </summary>
        protected RecordUpdateResult CreateUpdateResult()
        {
            return new RecordUpdateResult(this);
        }

        /// <summary>
        /// Using the required mapping properties, assign the rows ot the given table if require
        /// </summary>
        /// <param name="data">Current record data</param>      
        protected RecordUpdateResult UpdateRecordData(PropertyUpdateCollection data, RecordPropertyUpdateContext context)
        {
            // This is the core update pass. Properties are applied first so that the counters they
            // change have already put their severity changes into the context before the three
            // recalculation steps read context.CounterSeverityChanges.
            RecordUpdateResult result = this.CreateUpdateResult();
           
            //For each schema property, find it's value and set it

            if (this.Properties != null)
            {
                // With null data or no Properties, the recalculation steps and the
                // PropertiesUpdated event still run, over any changes already in the context.
                if (data != null)
                {
                    foreach (var prop in data)
                    {
                        // Null entries in the update collection are skipped rather than failing
                        // the pass.
                        if (prop == null)
                        {
                            continue;
                        }
                        UpdateProperty(prop.PropertyName, prop.Value, context, result);
                    }
                }
            }

            // All three steps read the same CounterSeverityChanges list. Scoring runs first and
            // marks processed entries by copying the new scoring value to the old one. The
            // severity steps compare load values, which this does not touch.
            UpdateScoringCounters(context, result);
            UpdateSeverityLevelCounter(context, result);
            UpdateConfigurableSeverityLevelCounter(context, result);

            // Subclass hook that sees the fully recalculated result before listeners are notified.
            OnAfterPropertiesChanged(context, result);
            
            var eventArgs = new RecordPropertyUpdateEventArgs(this, result, context);

            // Raised synchronously on the updating thread, after every property and counter update
            // for this pass is in the result.
            this.OnPropertiesUpdated(eventArgs);

            return result;
        }

        private void UpdateScoringCounters(RecordPropertyUpdateContext propertyUpdateContext, RecordUpdateResult result)
        {

            try
            {
                // Scoring is recalculated only for records that have a stress provider. The
                // provider is used only as this gate here.
                if (stressProvider == null)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                slog.ErrorFormat("In UpdateScoringCounters - check for null values section, error message: {0}. Stack_Trace: {1}", ex.Message, ex.StackTrace);
            }

            try
            {
                // The device score is taken before any recalculation so that TriggerScoringChanged
                // can compare old and new. It is NA when the record has no such scoring counter.
                eScoringValue currentActiveScore = this.GetScoringCounter("ClientDeviceScore")?.GetScoringValue() ?? eScoringValue.NA;

                // Keyed by scoring counter name. When several changed counters feed the same
                // scoring counter, each Calculate call updates it in turn and the last returned
                // score is the one written.
                var recordScores = new Dictionary<string, float>();

                // Loop over changed counters and update stress level counters accordingly 
                foreach (var currentCounter in propertyUpdateContext.CounterSeverityChanges)
                {
                    // Entries whose scoring value did not move are skipped. This includes entries
                    // already processed, because their old value was set to the new value on an
                    // earlier pass.
                    if (currentCounter.NewScoringValue == currentCounter.OldScoringValue)
                    {
                        continue;
                        
                    }
                    PerfCounter counter = currentCounter.Counter;

                    // Update good-to-bad counters
                    if (counter.ScoringCounters != null)
                    {
                        foreach (string currentScoreCounter in counter.ScoringCounters)
                        {
                            // Find the relevant stress level counter and update it according to counter weighting
                            ScoringCounter recordScoringCounter = GetScoringCounter(currentScoreCounter);

                           
                            if (recordScoringCounter != null)
                            {
                                lock(recordScoringCounter) //This operation includes multiple reads and writes. Avoid concurrency
                                {
                                    float newScore =
                                     recordScoringCounter.Calculate(currentCounter.Counter, currentCounter.OldScoringValue,
                                                                    currentCounter.NewScoringValue);

                                    // For example, if two counters feed one scoring counter and
                                    // their Calculate calls return 2 and then 3, only 3 is
                                    // written.
                                    recordScores[recordScoringCounter.CounterName] = newScore;
                                }
                            }
                        }

                        // Marks the change as consumed, but only for counters that feed scoring
                        // counters. A second pass over the same context, as
                        // InvalidateStressSettings can cause, then skips it.
                        currentCounter.OldScoringValue = currentCounter.NewScoringValue;
                    }

                    
                }

                // Set even when no score changed, so any RecordCreated or event-specific type on
                // this context becomes PropertyUpdate from here on.
                propertyUpdateContext.UpdateType = RecordEventType.PropertyUpdate;
                // Update changed stress counters
                foreach (KeyValuePair<string, float> currentScore in recordScores)
                {
                    // Scores go through UpdateProperty so that they appear in the result and dirty
                    // fields like any other property change.
                    UpdateProperty(currentScore.Key, currentScore.Value, propertyUpdateContext, result);
                }

                // Called even when the device score was not recalculated. In that case nothing is
                // raised.
                TriggerScoringChanged(recordScores, currentActiveScore);
            }
            catch (Exception ex)
            {
                // Any failure in the loop is only logged, and the later severity steps of the pass
                // still run.
                slog.ErrorFormat("In UpdateScoringCounters - looping over 'CounterSeverityChanges' section, error message: {0}. Stack_Trace: {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Raises the device-score change only when ClientDeviceScore was recalculated in this
        /// pass.
        /// </summary>
        private void TriggerScoringChanged(Dictionary<string, float> recordScores, eScoringValue currentActiveScore)
        {
            float newScoringValue;
            if (recordScores.TryGetValue("ClientDeviceScore", out newScoringValue))
            {
                // The float score is truncated to an integer before the enum cast. For example,
                // 2.7 becomes 2.
                eScoringValue scoringValue = (eScoringValue)(int)newScoringValue;
                // An unchanged score is suppressed unless it is Red. A Red score raises the event
                // on every recalculation, even Red to Red.
                if (currentActiveScore == scoringValue && scoringValue != eScoringValue.Red)
                {
                    return;
                }
                
                RecordScoringChangedEventArgs e = new RecordScoringChangedEventArgs(this, currentActiveScore, (eScoringValue)(int)newScoringValue);
                OnClientMetricsDeviceScoreChanged(e);
            }
        }

        private ScoringCounter GetScoringCounter(string currentScoreCounter)
        {

            // Returns null when the property value is not a ScoringCounter, so callers skip names
            // that do not resolve to one.
            ScoringCounter recordScoringCounter = this.Properties.GetPropertyValue(currentScoreCounter) as ScoringCounter;
            if (recordScoringCounter != null)
            {
                return recordScoringCounter;
            }

            return null;
        }

        /// <summary>
        /// Adds up the load deltas of the changed counters flagged as affecting general stress. For
        /// example, one counter going from 10 to 30 and another from 5 to 0 give 20 - 5 = 15, added
        /// to the running total.
        /// </summary>
        private void UpdateSeverityLevelCounter(RecordPropertyUpdateContext propertyUpdateContext, RecordUpdateResult result)
        {
            int stressLoadDelta = 0;

            SeverityLevelCounter sevCounter = this.SeverityCounter;

            // Both the cached SeverityCounter and a stress provider are needed. Without either,
            // the record's severity level is never recalculated.
            if (sevCounter == null || stressProvider == null)
            {
                return;
            }

            foreach (var currentSeverityChange in propertyUpdateContext.CounterSeverityChanges)
            {
                if (currentSeverityChange.Counter.ShouldAffectGeneralStress)
                {
                    stressLoadDelta += currentSeverityChange.NewLoadValue - currentSeverityChange.OldLoadValue;
                }
            }

            // A zero net delta, including changes that cancel out, leaves the total and the level
            // untouched.
            if (stressLoadDelta == 0)
            {
                return;
            }

            UpdateStressLoadValue(result, sevCounter, _stressLoadValue + stressLoadDelta);
        }

        /// <summary>
        /// Groups load changes by the configurable severity counter that each changed counter
        /// points to. This step does not depend on the stress provider.
        /// </summary>
        private void UpdateConfigurableSeverityLevelCounter(RecordPropertyUpdateContext propertyUpdateContext, RecordUpdateResult result)
        {
            Dictionary<string, float> updatedConfigurableSeverityLevelCounters = new Dictionary<string, float>();
            foreach (var currentSeverityChange in propertyUpdateContext.CounterSeverityChanges)
            {
                // Get the current changed counter
                var currentCounter = currentSeverityChange.Counter;

                // Only load changes count. A change in scoring value alone does not affect
                // configurable levels.
                if (currentSeverityChange.NewLoadValue == currentSeverityChange.OldLoadValue)
                {
                    continue;
                }

                string severityLevelCounterName = currentCounter._configurableSeverityLevelCounterName;
                
                if (!string.IsNullOrEmpty(severityLevelCounterName))
                {
                    // For example, two counters feeding the same configurable counter with diffs
                    // +5 and -2 give a net +3 for that counter.
                    int stressLoadDiff = currentSeverityChange.NewLoadValue - currentSeverityChange.OldLoadValue;

                    if (!updatedConfigurableSeverityLevelCounters.ContainsKey(severityLevelCounterName))
                    {
                        updatedConfigurableSeverityLevelCounters.Add(severityLevelCounterName, stressLoadDiff);
                    }
                    else
                    {
                        updatedConfigurableSeverityLevelCounters[severityLevelCounterName] += stressLoadDiff;
                    }
                    
                }

            }

            // When nothing applies, the context's update type is left as it was.
            if (!updatedConfigurableSeverityLevelCounters.Any())
            {
                return;
            }

            propertyUpdateContext.UpdateType = RecordEventType.PropertyUpdate;

            // Update stress counters accordingly
            foreach (var updatedConfigurableSeverityLevelCounter in updatedConfigurableSeverityLevelCounters)
            {
                // GetCounter returns the NA sentinel for unknown names, so the cast yields null
                // unless the property really is a configurable severity counter.
                var configurableSeverityLevelCounter = this.GetCounter(updatedConfigurableSeverityLevelCounter.Key) as ConfigurableSeverityLevelCounter;

                if (configurableSeverityLevelCounter != null)
                {
                    // The load is accumulated on the counter itself. The level derived from it,
                    // not the raw load, is written as the property value.
                    configurableSeverityLevelCounter.configurableStressLoadValue += updatedConfigurableSeverityLevelCounter.Value;

                    eConfigurableSeverityLevel newConfigurableSeverityLevel = ConfigurableSeverityLevelCounter.GetConfigurableSeverityLevel(configurableSeverityLevelCounter.configurableStressLoadValue);
                    
                    UpdateProperty(updatedConfigurableSeverityLevelCounter.Key, newConfigurableSeverityLevel, propertyUpdateContext, result);
                }
            }
        }

        /// <summary>
        /// Clears the blacklist exclusion and the activity flag, so the next AddToActivity call can
        /// succeed once more.
        /// </summary>
        internal void ResetActivityFlag()
        {
            this.ExcludedByBlackList = false;
            Interlocked.Exchange(ref _bActivityFlag, 0);
        }

        /// <summary>
        /// Stores the new total first, then maps it to a record severity level. Subclasses can set
        /// a load directly through this.
        /// </summary>
        protected void UpdateStressLoadValue(RecordUpdateResult result, SeverityLevelCounter sevCounter, int stressLoadValueWithDelta)
        {
            _stressLoadValue = stressLoadValueWithDelta;
            UpdateSeverityLevelCounter(result, sevCounter, _stressLoadValue);
        }

        /// <summary>
        /// Maps a load to a record severity using the folder alert settings. With no settings the
        /// level stays as it is; it is not reset to Normal.
        /// </summary>
        private void UpdateSeverityLevelCounter(RecordUpdateResult result, SeverityLevelCounter sevCounter, int stressLoadValueWithDelta)
        {
            eRecordSeverityLevel oldSev = RecordSeverityLevel;

            eRecordSeverityLevel recordSev = eRecordSeverityLevel.Normal;

            FolderAlertSettings alerts = stressProvider.GetSeveritySettings(this); // value can be null !
            if(alerts != null)
            {

                // recordSev comes from the out parameter. The settings returned here travel with
                // the severity-changed event.
                var RecordStressLevelSettings = alerts.GetLevelForLoad(stressLoadValueWithDelta, out recordSev);

                // Only a real level change updates the counter, the result and listeners.
                if (recordSev != oldSev)
                {
                    RecordSeverityLevel = recordSev;
    
                    bool hasChanged = sevCounter.Update(recordSev);
    
                    // The old level is recorded as the changed value.
                    // GetSeverityLevelPreUpdatedSeverity later expects an eRecordSeverityLevel as
                    // this counter's pre-update value.
                    result.AddUpdatedProperty(sevCounter.CounterName, oldSev);
    
                    RecordSeverityChangedEventArgs recordEvent = new RecordSeverityChangedEventArgs(this, oldSev, RecordStressLevelSettings);
                    this.OnRecordSeverityChanged(recordEvent);
                    // Exposes the change on the result, so callers of the update pipeline can see
                    // stress transitions without subscribing to events.
                    result.StressLevelChanges = recordEvent;
                }
            }
        }

        #region IRecord members

        /// <summary>
        /// True from the first Dispose call onward.
        /// </summary>
        public bool IsDisposed
        {
            get { return this._bDisposed; }
        }


        #region RM Data Properties

        /// <summary>
        /// Assigned only in CreateProperties, from the "SeverityLevel" property. It is null when
        /// the schema lacks that property.
        /// </summary>
        public SeverityLevelCounter SeverityCounter
        {
            get;
            private set;
        }

        /// <summary>
        /// Never returns null: PerfCounter.NA stands in when Properties is null or the property's
        /// value is not a PerfCounter.
        /// </summary>
        public PerfCounter GetCounter(string propertyName)
        {
            PerfCounter counter = null;

            if (this.Properties != null)
            {
                counter = this.Properties[propertyName].Value as PerfCounter;
            }

            if (counter == null)
            {
                return PerfCounter.NA;
            }

            return counter;
        }

        /// <summary>
        /// Goes through GetCounter, so the same NA fallback applies to unknown names.
        /// </summary>
        public void SetCounterMaxScale(string propertyName, float maxScale)
        {
            var counter = GetCounter(propertyName);

            if (counter != null)
            {
                counter.MaxScale = maxScale;
            }
        }

        /// <summary>
        /// Properties missing from the schema are ignored. Exceptions are logged and swallowed, so
        /// one bad value does not stop the rest of an update batch.
        /// </summary>
        protected void UpdateProperty(string propertyName, object value, RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            try
            {
                RecordProperty recordProp = this.Properties[propertyName];
                if (recordProp != null)
                {
                    // The raw incoming value is recorded in the context whether or not it turns
                    // out to change the property.
                    context.HashTable[propertyName] = value;
                    RecordPropertyUpdateContext.CurrentThreadContext = context; //Inject the context here to be passed into the PerfCounter UpdateCounter

                    PropertyUpdateResult propResult = recordProp.RecieveInformationUpdate(value, context);

                    bool hasUpdate = propResult.HasUpdate;

                    RecordPropertyUpdateContext.CurrentThreadContext = null; //Clear the current context since it will be used internally by other state changes as well

                    if (hasUpdate)
                    {
                        // Only real changes are added to the result, together with the value they
                        // replaced.
                        result.AddUpdatedProperty(propertyName, propResult.OldValue);

                        // Indexed properties are also listed as dirty fields on the context by
                        // their metadata.
                        if (recordProp.IsIndexed)
                        {
                            context.AddDirtyField(recordProp.MetaData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                slog.Error(string.Format("An error occurred while updating record property. Record: {0}, property: {1}, value: {2}", this.Identity, propertyName, value), ex);
            }
        }

        /// <summary>
        /// Subclass hook. The default does nothing.
        /// </summary>
        protected virtual void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {

        }

        /// <summary>
        /// The update context shared by every update pass on this record while it is set. Guarded
        /// by updateContextGuard.
        /// </summary>
        protected RecordPropertyUpdateContext currentUpdateContext = null;

        /// <summary>
        /// Reuses the active context when there is one, so nested or concurrent updates on one
        /// record share a single context and its collected counter severity changes. A new instance
        /// is created only after ReleaseUpdateContext has cleared the field.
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
        /// Clears the shared field only if it still holds this exact context, so releasing an older
        /// context cannot drop a newer one.
        /// </summary>
        internal void ReleaseUpdateContext(RecordPropertyUpdateContext context)
        {
            lock(updateContextGuard)
            {
                if (context == currentUpdateContext)
                {
                    currentUpdateContext = null;
                }
            }

        }

        /// <summary>
        /// Factory hook that lets subclasses supply a derived context type.
        /// </summary>
        protected virtual RecordPropertyUpdateContext CreateUpdateContextInstance()
        {
            return new RecordPropertyUpdateContext(this);
        }

        /// <summary>
        /// Update record event from informations source
        /// </summary>
        /// <param name="recordEvent">Record event stream</param>
        /// <param name="delta">Cache changes and not apply until 'Apply Changes' been call</param>
        public virtual void UpdateRecordEvent(RecordEvent recordEvent, CacheChanges delta)
        {
            try
            {
                RecordUpdateResult result = UpdateRecordData(recordEvent);

                delta.ApplyUpdateResult(this, result);

            }
            catch (Exception ex)
            {
                slog.Error(String.Format("An error occurred while updating record from information source. Record id {0}\r\n", Identity), ex);
            }
        }


        /// <summary>
        /// Cache filled lazily by GetRecordIdentifier.
        /// </summary>
        protected RecordIdentifier _recordIdentifier;

        #endregion

        #endregion

        #region Policy Engine Properties

        /// <summary>
        /// Null by default. Subclasses that take part in security evaluation return themselves or a
        /// wrapper.
        /// </summary>
        public virtual ISecurableRecord SecurableRecord
        {
            get { return null; }
        }

        /// <summary>
        /// The record serves as its own partition view.
        /// </summary>
        public virtual IPartitionAbleRecord PartitionAbleRecord
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// Writes the property's database representation into the row column named by prop.
        /// </summary>
        protected virtual void FlushProperty(DataRow dataRow, string prop, RecordProperty recordProperty)
        {
            dataRow[prop] = recordProperty.GetDBObject();
        }


        #region IRecord members

        /// <summary>
        /// Gets or sets the information source time skew
        /// </summary>
        public int InformationSourceTimeSkew {get; set;}

        /// <summary>
        /// Gets the record subject text to be used by the incident management service
        /// </summary>
        public virtual string IncidentSubject
        {
            // Defaults to Identity, the same text used in log messages and audit records.
            get
            {
                return this.Identity;
            }
        }

        /// <summary>
        /// Returns null only when there is no property collection. Other failures are rethrown
        /// wrapped with the record identity and property name, unlike GetRecordPropertyValue, which
        /// logs and returns null.
        /// </summary>
        public object GetValue(string property)
        {
            try
            {
                if (this.Properties == null)
                {
                    return null;
                }
#pragma warning disable 612, 618
                return this.Properties[property].Value;
#pragma warning restore 612, 618
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("An error occurred while evaluating record '{0}' property '{1}'", Identity, property), ex);
            }
        }

        /// <summary>
        /// Builds a new list on every read by scanning all properties for PerfCounter values.
        /// Callers that use it in a loop pay for the scan each time.
        /// </summary>
        public List<PerfCounter> Counters
        {
            get
            {
                List<PerfCounter> counters = new List<PerfCounter>();

                if (this.Properties != null)
                {
                    foreach (var counter in this.Properties.Values)
                    {
                        PerfCounter currentCounter = counter.Value as PerfCounter;
                        if (currentCounter != null)
                        {
                            counters.Add(currentCounter);
                        }
                    }
                }

                return counters;
            }
        }

        /// <summary>
        /// Splits all properties into counters and other values. A null value is reported as
        /// PerfData.NA under counters, even when the property is not a counter.
        /// </summary>
        public void GetAllProperties(out Dictionary<string, object> nonCounters, out Dictionary<string, PerfData> counters)
        {
            nonCounters = new Dictionary<string, object>();
            counters = new Dictionary<string, PerfData>();
            if (this.Properties != null)
            {
                foreach (var cProp in this.Properties.Values)
                {
                    if (cProp.Value == null)
                    {
                        // we can't know for which perfCounter imple the type is for, so we don't what to assign null      
                        counters.Add(cProp.PropertyName, PerfData.NA);
                        continue;
                    }
                    var counter = cProp.Value as PerfData;
                    if (counter != null)
                    {
                        counters.Add(cProp.PropertyName, counter);
                    }
                    else
                    {
                        nonCounters.Add(cProp.PropertyName, cProp.Value);
                    }
                }
            }
        }       

        public void SetCounters(object data)
        {
        }

        /// <summary>
        /// Notifies the record is being disposed
        /// </summary>
        public event EventHandler Disposing;

        /// <summary>
        /// Called when the record is being disposed
        /// </summary>
        protected virtual void OnDisposing()
        {
            if (this.Properties != null)
            {
                this.Properties.Dispose();
            }
        }

        /// <summary>
        /// Two separate try blocks let the Disposing event fire even when OnDisposing fails.
        /// Exceptions from event handlers are swallowed.
        /// </summary>
        private void DisposeRecord()
        {
            try
            {
                this.OnDisposing();
            }
            catch (Exception ex)
            {
                // Disposal failures go to the trace with the full exception chain, not to the
                // record logger.
                sxTrace.WriteEvent(TraceEventType.Error, "Records Cache", 0, "An error occurred while diposing record {0}.\r\n{1}", Identity, sxDebug.GetRecursiveException(ex));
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

        #endregion

        #region IActionEntity Members
        /// <summary>
        /// The value used to calculate the stress of the entity 
        /// </summary>
        public int StressLoadValue
        {
            // Reflects the total last set through UpdateStressLoadValue.
            get { return _stressLoadValue; }
        }
        #endregion
        

        public Guid RecordGuid
        {
            get { return this.recordGuid; }
        }

        #region IPartitionAbleRecord Members

        /// <summary>
        /// The interface's Guid partition id maps to PartitionGuid. It is separate from the public
        /// int PartitionId below.
        /// </summary>
        Guid IPartitionAbleRecord.PartitionId
        {
            get
            {
                return PartitionGuid;
            }
            set
            {
                PartitionGuid = value;
            }
        }

        /// <summary>
        /// Plain integer partition number, independent of the interface's Guid PartitionId.
        /// </summary>
        public int PartitionId
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Counter severity changes are kept only while an update context is open on this record.
        /// Changes that happen outside an update pass are dropped and never affect scoring or
        /// severity.
        /// </summary>
        internal void ForwardCounterSeverityChange(CounterSeverityChangedEventArgs counter)
        {
             
            lock (updateContextGuard)
            {
                if (currentUpdateContext != null)
                {
                    currentUpdateContext.AddCounterSeverityChange(counter);
                }
            }
        }

        /// <summary>
        /// Raised from UpdateSeverityLevelCounter when the record level changes. The default does
        /// nothing.
        /// </summary>
        protected virtual void OnRecordSeverityChanged(RecordSeverityChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Raised for ClientDeviceScore changes, and for every Red recalculation. The default does
        /// nothing.
        /// </summary>
        protected virtual void OnClientMetricsDeviceScoreChanged(RecordScoringChangedEventArgs e)
        {
        }

        /// <summary>
        /// Re-weights every counter, but does not recalculate record severity or scores. Any
        /// exception is swallowed and stops the loop at the failing counter.
        /// </summary>
        public void EvaluateCountersLoad()
        {
            try
            {
                foreach (var counter in this.Counters)
                {
                    counter.UpdateSeverityWeight(SeverityUpdateReason.SettingsChanged);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The dictionary serves as a set, so a name listed twice is re-weighted only once. Names
        /// whose value is not a PerfCounter are not added to it.
        /// </summary>
        public void EvaluateCountersLoad(IEnumerable<string> counterNames)
        {
            try
            {
                if (counterNames != null)
                {
                    if (this.Properties != null)
                    {
                        Dictionary<string, string> instanceCache = new Dictionary<string, string>();
                        foreach (string propertyName in counterNames)
                        {
                            if (instanceCache.ContainsKey(propertyName))
                            {
                                continue;
                            }

                            PerfCounter counter = this.Properties[propertyName].Value as PerfCounter;
                            if (counter != null)
                            {
                                counter.UpdateSeverityWeight(SeverityUpdateReason.SettingsChanged);
                                instanceCache[propertyName] = propertyName;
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
        /// Invalidate stress settings on all record counters
        /// </summary>
        /// <param name="specificCountersOnly">Optional: For filtering only specific counters. By default, all record counters will be updated</param>
        /// <returns></returns>
        public UpdateRecordEventArgs InvalidateStressSettings(IEnumerable<string> specificCountersOnly = null, SeverityUpdateReason reason = SeverityUpdateReason.SettingsChanged)
        {
            // With no filter, every PerfCounter on the record is re-weighted. Otherwise only the
            // named properties are, and values that are not counters are filtered out by OfType.
            IEnumerable<PerfCounter> counters;

            if (specificCountersOnly == null)
            {
                counters = this.Counters;
            }
            else
            {
                // This query is lazy and is only evaluated by the foreach inside the using block
                // below.
                counters = specificCountersOnly.Select(c => this.Properties[c].Value).OfType<PerfCounter>();
            }

            var result = CreateUpdateResult();

            using(var context = CreateUpdateContext())
            {
                foreach(var c in counters)
                {
                    if (c != null)
                    {
                        // Counters that belong to a machine record are re-weighted only while that
                        // machine is connected. All other counters are always re-weighted.
                        var m = c.Record as paMachineRecord;
                        if (m == null || m.IsConnected)
                        {
                            c.UpdateSeverityWeight(reason);
                        }
                    }
                }

                // The order differs from UpdateRecordData: configurable levels come before scoring
                // here, then general severity. All of them read the changes forwarded during the
                // re-weighting above.
                this.UpdateConfigurableSeverityLevelCounter(context, result);
                this.UpdateScoringCounters(context, result);
                this.UpdateSeverityLevelCounter(context, result);

                // The args are built inside the using block, so they carry the context before it
                // is disposed.
                return new UpdateRecordEventArgs(context, result);
            }
        }

        #region methods

        protected object identfierGuard = new object();

        /// <summary>
        /// Lock used only for the lazy creation in GetRecordIdentifier.
        /// </summary>
        protected object _idLocker = new object();

        #endregion

        

        /// <summary>
        /// Collects threshold info for ordinary counters, leaving out both severity-level counter
        /// kinds. Entries are keyed by counter name, and a later entry with the same name replaces
        /// an earlier one.
        /// </summary>
        internal Dictionary<string, StressedCounterInfo> GetStressedCounters()
        {
            Dictionary<string, StressedCounterInfo> retVal = new Dictionary<string, StressedCounterInfo>();
            foreach (PerfCounter c in this.Counters)
            {
                if (!(c is SeverityLevelCounter))
                {                   
                    if (!(c is ConfigurableSeverityLevelCounter))
                    {
                        StressedCounterInfo counterInfo = c.GetCounterThresholdInfo();
                        if (counterInfo != null)
                        {
                            retVal[counterInfo.CounterName] = counterInfo;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds display strings for advanced triggers: the value after, the value before and the
        /// crossed threshold for each updated property. The dictionary value supplies the
        /// threshold. Properties must be non-null, because it is read before the argument check. A
        /// failure on one entry is logged and only that entry is skipped.
        /// </summary>
        internal Dictionary<string, AdvancedTriggersCounterInfo> BuildAdvancedTriggersInfo(Dictionary<string, string> updatedCountersDictionary, DateTime dateTimeOfChange, Dictionary<string, object> countersValuesBeforeUpdate = null)
        {
            Dictionary<string, AdvancedTriggersCounterInfo> retVal = new Dictionary<string, AdvancedTriggersCounterInfo>();
            List<RecordProperty> recordProps = this.Properties.Values.ToList();

            if (updatedCountersDictionary == null)
            {
                return retVal;
            }

            foreach (var updatedCounter in updatedCountersDictionary)
            {
                try
                {
                    string counterName = updatedCounter.Key;
                    // A leading "!" is stripped, so "!CPU" and "CPU" both resolve to the CPU
                    // property.
                    if (counterName.StartsWith("!"))
                    {
                        counterName = counterName.Substring(1, counterName.Length - 1);
                    }

                    // The property match is exact and case-sensitive.
                    RecordProperty recordProp = recordProps.Find(c => c.PropertyName.Equals(counterName));
                    if (recordProp == null)
                    {
                        continue;
                    }

                    string sValueAfter = String.Empty;
                    string sValueBefore = String.Empty;
                    string sThresholdCrossed = String.Empty;

                    // For non-counter properties, all three strings come from the property's
                    // adapter. The threshold is the dictionary value formatted as if it were a
                    // property value.
                    if (recordProp.MetaData.IsCounter == false) //Not a counter
                    {
                        
                        sValueAfter = ((recordProp.Value == null) ? string.Empty : GetRecordPropValue(recordProp));
                        sThresholdCrossed = GetRecordPropValue(recordProp, updatedCounter.Value).ToString();

                        object counterValueBefore;
                        
                        if (countersValuesBeforeUpdate != null && countersValuesBeforeUpdate.TryGetValue(recordProp.PropertyName, out counterValueBefore) && counterValueBefore!=null)
                        {
                             sValueBefore = ((recordProp.Value == null) ? string.Empty : GetRecordPropValue(recordProp, counterValueBefore));
                        }
                        else
                        {
                            // Without a usable pre-update snapshot, the before value is shown as
                            // equal to the after value.
                            sValueBefore = sValueAfter;
                        }
                        
                    }
                    else
                    {
                        if (recordProp.Value == null)
                        {
                            // A counter with no value produces no entry at all.
                            continue;
                        }

                        PerfCounter counter = recordProp.Value as PerfCounter;

                        if (counter != null)
                        {
                            // The formatter is chosen by the counter's paint style FormatterName,
                            // so every counter's style must name a registered formatter.
                            sValueAfter = ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(counter);

                            SeverityLevelCounter severityLevelCounter = recordProp.Value as SeverityLevelCounter;
                            // Configurable severity counters are excluded here, so they take the
                            // dedicated branch below.
                            if (severityLevelCounter != null && !(recordProp.Value is ConfigurableSeverityLevelCounter))
                            {
                                sValueBefore = GetSeverityLevelPreUpdatedSeverity(counter.CounterName, sValueAfter, countersValuesBeforeUpdate);
                                sThresholdCrossed = ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(severityLevelCounter);
                            }
                            else
                            {
                                ConfigurableSeverityLevelCounter configurableSeverityLevelCounter = recordProp.Value as ConfigurableSeverityLevelCounter;
                                if (configurableSeverityLevelCounter != null)
                                {
                                    sValueBefore = GetConfigurableSeverityLevelPreUpdatedSeverity(counter.CounterName, sValueAfter, countersValuesBeforeUpdate);
                                    sThresholdCrossed = ConsoleSchemaFactory.CountersFormatterDictionary[counter.paintStyle.FormatterName].ToDisplayString(configurableSeverityLevelCounter);
                                }
                                else
                                {
                                    // For ordinary counters, the before value comes from a
                                    // PerfData snapshot and the threshold is the dictionary value
                                    // parsed as a number.
                                    sValueBefore = GetCounterPreUpdatedValue(counter.CounterName, counter.paintStyle, sValueAfter, countersValuesBeforeUpdate);
                                    sThresholdCrossed = GetAdvancedTriggersCounterThresholdCrossed(counter.paintStyle, updatedCounter.Value);
                                }
                            }
                        }
                        else
                        {
                            //New severity - column counters

                            CounterDescriptor counterDescriptor = recordProp.MetaData.Settings["CounterDescriptor"] as CounterDescriptor;
                            // For column counters the value is a plain number, not a PerfCounter,
                            // so the paint style comes from the column's CounterDescriptor
                            // setting.
                            CounterPaintStyle paintStyle = null;

                            if (counterDescriptor != null)
                            {
                                paintStyle = counterDescriptor.PaintStyle;
                            }
                            

                            sValueAfter = ConsoleSchemaFactory.CountersFormatterDictionary[paintStyle.FormatterName].FormatBeforeValue(paintStyle, Convert.ToDouble(recordProp.Value));
                            sValueBefore = GetCounterPreUpdatedValue(recordProp.MetaData.Name, paintStyle, sValueAfter, countersValuesBeforeUpdate);
                            sThresholdCrossed = GetAdvancedTriggersCounterThresholdCrossed(paintStyle, updatedCounter.Value);
                        }
                        
                    }
                    
                    // The first entry for a property wins. If both "CPU" and "!CPU" are listed,
                    // only the first one met is kept.
                    if (!retVal.ContainsKey(recordProp.PropertyName))
                    {
                        retVal.Add(recordProp.PropertyName, new AdvancedTriggersCounterInfo
                            {
                                CounterName = ZalriVioSchemaFactory.Schema[ZalriVioSchema.EntityTypeToAssociatedTableName(this.EntityType), recordProp.PropertyName].Header,
                                ValueAfter = sValueAfter,
                                ValueBefore = sValueBefore,
                                DateTimeOfChange = dateTimeOfChange,
                                ThresholdCrossed=sThresholdCrossed
                            });
                    }
                   
                }
                catch (Exception ex)
                {
                    slog.Error(string.Format("An error occurred while building counters info, error = {0}", ex));
                }
                
            }

            return retVal;
        }

        /// <summary>
        /// Without valueBefore, the property's current value is formatted. Otherwise the given
        /// value is formatted with the property's metadata. A null valueBefore therefore always
        /// means the current value.
        /// </summary>
        protected virtual string GetRecordPropValue(RecordProperty recordProp, object valueBefore=null)
        {
             if (valueBefore == null)
             {
                 return recordProp.MetaData.Adapter.GetDBObject(recordProp).ToString();
             }
            return recordProp.MetaData.Adapter.GetDBObject(recordProp.MetaData, valueBefore).ToString();
        }

        /// <summary>
        /// Falls back to the displayed after value when there is no snapshot, the snapshot entry is
        /// null, or it is not PerfData. Otherwise it formats the snapshot's current value.
        /// </summary>
        private string GetCounterPreUpdatedValue(string counterName, CounterPaintStyle counterPaintStyle, string sDisplayedValue, Dictionary<string, object> countersValuesBeforeUpdate)
        {
            string stringValue = sDisplayedValue;
            object counterValueBeforeUpdate;
            if (countersValuesBeforeUpdate != null && countersValuesBeforeUpdate.TryGetValue(counterName, out counterValueBeforeUpdate) && counterValueBeforeUpdate != null)
            {
                PerfData perfValBeforeUpdate = counterValueBeforeUpdate as PerfData;
                if (perfValBeforeUpdate != null)
                {
                    stringValue = ConsoleSchemaFactory.CountersFormatterDictionary[counterPaintStyle.FormatterName].FormatBeforeValue(counterPaintStyle, perfValBeforeUpdate.fCurrentValue);
                }
            }
            return stringValue;
        }

        /// <summary>
        /// If the name is absent from the snapshot, or there is no snapshot, the after value is
        /// used. If the name is present but holds anything other than an eRecordSeverityLevel,
        /// including null, the result is an empty string.
        /// </summary>
        private string GetSeverityLevelPreUpdatedSeverity(string counterName, string sDisplayedValue, Dictionary<string, object> countersValuesBeforeUpdate)
        {
            string retStr = String.Empty;

            object counterValueBeforeUpdate;
            if (countersValuesBeforeUpdate != null && countersValuesBeforeUpdate.TryGetValue(counterName, out counterValueBeforeUpdate))
            {
                if (counterValueBeforeUpdate is eRecordSeverityLevel)
                {
                    eRecordSeverityLevel oldSeverityLevel = (eRecordSeverityLevel) counterValueBeforeUpdate;
                    retStr = SeverityLevelCounter.GetRecordSeverityLevelStr(oldSeverityLevel);
                }
            }
            else
            {
                retStr = sDisplayedValue;
            }


            return retStr;
        }

        /// <summary>
        /// Unlike the plain severity version, a null snapshot entry here falls back to the after
        /// value instead of yielding an empty string.
        /// </summary>
        private string GetConfigurableSeverityLevelPreUpdatedSeverity(string counterName, string sDisplayedValue, Dictionary<string, object> countersValuesBeforeUpdate)
        {
            string retStr = String.Empty;

            object counterValueBeforeUpdate;
            if (countersValuesBeforeUpdate != null && countersValuesBeforeUpdate.TryGetValue(counterName, out counterValueBeforeUpdate) && counterValueBeforeUpdate!=null)
            {
                if (counterValueBeforeUpdate is eConfigurableSeverityLevel)
                {
                    eConfigurableSeverityLevel oldConfigurableSeverityLevel = (eConfigurableSeverityLevel)counterValueBeforeUpdate;
                    retStr = ConfigurableSeverityLevelCounter.GetConfigurableSeverityLevelStr(oldConfigurableSeverityLevel);
                }
            }
            else
            {
                retStr = sDisplayedValue;
            }


            return retStr;
        }

        private string GetAdvancedTriggersCounterThresholdCrossed(CounterPaintStyle counterPaintStyle, string sCounterDisplayedValue)
        {
            string retStr;
            if (sCounterDisplayedValue.Equals("The column has more than one threshold."))
            {
                retStr = sCounterDisplayedValue;
            }
            else
            {
                retStr = ConsoleSchemaFactory.CountersFormatterDictionary[counterPaintStyle.FormatterName].FormatBeforeValue(counterPaintStyle, Convert.ToDouble(sCounterDisplayedValue));    
            }

            return retStr;
        }


        /// <summary>
        /// Holds the old and new record severity level together with the folder stress settings
        /// that applied.
        /// </summary>
        private class SeverityChangeState
        {
            public SeverityChangeState(eRecordSeverityLevel oldRecordSeverityLevel, eRecordSeverityLevel newRecordSeverityLevel, FolderStressLevelSettings settings)
            {
                OldRecordSeverityLevel = oldRecordSeverityLevel;
                NewRecordSeverityLevel = newRecordSeverityLevel;
                Settings = settings;
            }

            public eRecordSeverityLevel OldRecordSeverityLevel { get; set; }
            public eRecordSeverityLevel NewRecordSeverityLevel { get; set; }
            public FolderStressLevelSettings Settings { get; set; }
        }
        
        #region DbEvents
        /// <summary>
        /// Raised once at the end of each UpdateRecordData pass, carrying the record, the result
        /// and the context.
        /// </summary>
        public event EventHandler<RecordPropertyUpdateEventArgs> PropertiesUpdated;

        private void OnPropertiesUpdated(RecordPropertyUpdateEventArgs e)
        {
            if (PropertiesUpdated != null)
            {
                PropertiesUpdated(this, e);
            }
        }

        

        #endregion
        
        /// <summary>
        /// Indicates that the record was added to the DB (invoked by connection)
        /// </summary>
        bool _bMemberInDB;

        /// <summary>
        /// Returns null when the property is absent, when its value is null, or when reading fails.
        /// Failures are logged, not thrown.
        /// </summary>
        internal object GetRecordPropertyValue(string propertyName)
        {
            try
            {
                RecordProperty prop;

                if (this.Properties.TryGetValue(propertyName, out prop))
                {
                    return prop.Value;
                }
            }
            catch (Exception ex)
            {
                slog.Error(string.Format("An error occurred while reading record property value. Property {0}, record {1}", propertyName, Identity), ex);
            }

            return null;
        }

        #region record identity
        /// <summary>
        /// Set when the record connected to a data collector, will always be empty when not monitored
        /// </summary>
        public virtual Guid GetConnectionId()
        {
            // Every identity accessor here returns the information source id by default.
            // WriteActionParameters depends on overrides that make GetDataCollectorId and
            // GetInformationSourceId differ.
            return informationSourceId;
        }

        /// <summary>
        /// Gets the connetion record
        /// </summary>
        /// <returns>Can be null</returns>
        public virtual paRecord GetConnectionRecord()
        {
            // The base record has no connection record. Subclasses return one where it applies.
            return null;
        }

        public virtual Guid GetDataCollectorId()
        {
            return informationSourceId;
        }

        public virtual Guid GetInformationSourceId()
        {
            return informationSourceId;
        }
        #endregion
        
        /// <summary>
        /// Without a stress provider, both the result and the out rule are null.
        /// </summary>
        internal CachedCounterStressSettings GetCounterStressSettings(string counterName, out string specificInstanceRule)
        {
            if (this.stressProvider == null)
            {
                specificInstanceRule = null;
                return null;
            }
            return this.stressProvider.GetStressSetting(this, counterName, out specificInstanceRule);
        }

        /// <summary>
        /// Null without a stress provider.
        /// </summary>
        internal string GetStressFilter()
        {
            if (this.stressProvider == null)
            {
                return null;
            }
            return this.stressProvider.GetRecordStressFilter(this);
        }

        /// <summary>
        /// Without a stress provider, nothing is queued. Delayed evaluations are keyed by the
        /// counter's name.
        /// </summary>
        internal void QueueStressEvaluation(PerfCounter counter, TimeSpan stressDelay, CancellationToken cancellationToken)
        {
            if (this.stressProvider == null)
            {
                return;
            }

            this.stressProvider.QueueDelayedStessEvaluation(this, counter.CounterName, stressDelay, cancellationToken);
        }

        /// <summary>
        /// Indicates wheter this is a record with SnapshotGenerationCapableRecord as its base class
        /// </summary>
        public bool IsWindowsRecord
        {
            // Treated as Windows unless sOSCaption holds a non-null value without "windows" in any
            // casing. A missing or empty caption counts as Windows. For example, "Windows Server"
            // gives true and "Linux" gives false.
            get
            {
                RecordProperty prop;
                if (this.Properties.TryGetValue("sOSCaption", out prop))
                {
                    if (prop != null)
                    {
                        if (prop.Value != null)
                        {
                            if (prop.Value.ToString().IndexOf("windows", StringComparison.OrdinalIgnoreCase) < 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }

        }

        public virtual string GetSnapshot()
        {
            // Serializes the base record data with Json.NET.
            return JsonConvert.SerializeObject(base.GetRecordData());
        }

       
        /// <summary>
        /// Cleared again by ResetActivityFlag.
        /// </summary>
        public virtual bool ExcludedByBlackList
        {
            get; set;
        }

        protected bool IncludeInActivity
        {
            get
            {
                // The policy is asked on every read, not cached.
                return IncludeInActivityPolicy.ShouldInclude(this);
            }
        }

        public bool ShouldIncludeActivity
        {
            get
            {
                // A record takes part in activity only when its policy includes it and it is not
                // blacklisted.
                return IncludeInActivity && ExcludedByBlackList == false;
            }
        }

        /// <summary>
        /// Stored as an int so it can be switched atomically with Interlocked: 0 means not yet
        /// added, 1 means added.
        /// </summary>
        private int _bActivityFlag = 0;

        /// <summary>
        /// Returns true only for the first eligible call after a reset. Later calls return false
        /// until ResetActivityFlag runs. An ineligible record returns false and leaves the flag
        /// untouched.
        /// </summary>
        public virtual bool AddToActivity()
        {
            if (ShouldIncludeActivity == false)
            {
                return false;
            }

            return Interlocked.CompareExchange(ref _bActivityFlag, 1, 0) == 0;
        }

        public virtual List<UpdateRecordEventArgs> GetActivityDirtyRecords(RecordPropertyUpdateContext context)
        {
            // The base record contributes no extra dirty records to an activity pass.
            return new List<UpdateRecordEventArgs>();
        }

        #region IEntity Members


        public virtual string GetRecordName()
        {
            return string.Empty;
        }

        public virtual string GetRecordDisplayName()
        {
            // Defaults to Identity.
            return Identity;
        }

        /// <summary>
        /// Used for log messages, incident subjects, action descriptions and display names
        /// throughout this class.
        /// </summary>
        public abstract string Identity
        {
            get;
        }

        #endregion

        /// <summary>
        /// Only the first call records DisposedUtc and runs the disposal steps.
        /// </summary>
        public void Dispose()
        {
            if (_bDisposed)
            {
                return;
            }

            _bDisposed = true;

            this.DisposedUtc = DateTime.UtcNow;

            DisposeRecord();

        }

        protected virtual void OnRemovedFromDB()
        {
            // Removal from the database disposes the record by default.
            this.Dispose();
        }

        public abstract eEntityType EntityType { get; }

        /// <summary>
        /// Chooses the agent that runs the action and fills the audit details. For the four remote
        /// or capability execution contexts, the target stays the empty GUID's text. For other
        /// contexts, a record whose data collector id and information source id are both empty is
        /// rejected with an exception.
        /// </summary>
        public virtual void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            string sTargetAgent = Guid.Empty.ToString();

            if (oInstruction.ExecutionContext != eActionExecutionContext.ExecuteOnRemoteMachine &&
                oInstruction.ExecutionContext != eActionExecutionContext.ExecuteOnAllOwnerMachines &&
                oInstruction.ExecutionContext != eActionExecutionContext.UseActionExecutionCapabilityOrFail &&
                oInstruction.ExecutionContext != eActionExecutionContext.UseActionExecutionCapabilityOrRunInIISAgent)
            {
                Guid dataCollectorId = GetDataCollectorId();

                if (dataCollectorId == Guid.Empty)
                {
                    if (GetInformationSourceId() == Guid.Empty)
                    {
                        throw new Exception(string.Format("Instruction {0} has some inconsistencies. The execution context was set to run on the remote agent, but the target entity is global (Aggregated record). If the input entity is global, but execution should run on all remote machine the entity resides on, change the atomic entity attribute of the instruction to machine and override the OnActionCreated method of the ActionBuilder to assign additional parameters.", oInstruction.Title));
                    }
                }

                // With a data collector, the action targets that agent's id.
                sTargetAgent = dataCollectorId.ToString();

                // If the data collector is empty but the information source is set, the target is
                // cleared to an empty string, so that any agent responsible for the record can run
                // it. API or PowerShell actions keep the empty GUID text instead.
                if (dataCollectorId == Guid.Empty)
                {
                    // If "API / Python" we need to set this, otherwise (context action from Monitor tab) stays "" so whatever agents are responsible for the record will run it
                    if (!(Action.IsFromApiOrPowerShell))
                    {
                        //Clear any empty agent from the context menu
                        sTargetAgent = string.Empty;
                    }
                }
            }
            
            Action.sTargetAgent = sTargetAgent;

            Action.Description = "Identity: " + this.Identity;

            // The audit entity is built first, and then its agent id is overwritten with the
            // target chosen above.
            Action.AuditingInfo = this.CreateAuditInformation(Action, oInstruction);

            Action.AuditingInfo.SAgentId = sTargetAgent;

            // Each auditing evaluator receives the action and this record. Null, empty and "\"
            // results are left out of the details.
            foreach (KeyValuePair<string, Func<object, object, string>> auditEvaluator in oInstruction.InstructionInfo.AuditingDetails)
            {
                string value = auditEvaluator.Value.Invoke(Action, this);
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != @"\") // Don't allow empty values, \ is reserved keyword
                    {
                        Action.AuditingInfo.Details.Add(auditEvaluator.Key, value);
                    }
                }
            }

            // Script-based actions override the audit activity and add the script identifiers, the
            // execution context and, for automated origins, the trigger details.
            if (oInstruction.InstructionInfo.IsSBA)
            {
                Action.AuditingInfo.Activity = "Run Script Action";
                // The instruction's Tag is expected to hold the SBAVersion for script-based
                // instructions.
                SBAVersion sbaVersion = oInstruction.Tag as SBAVersion;
                Action.AuditingInfo.Details.Add("sbaId", sbaVersion.SBAId);
                Action.AuditingInfo.Details.Add("sbaRootId", sbaVersion.SBARootId);
                Action.AuditingInfo.Details.Add("sbaModifiedDate", sbaVersion.SBADescriptor.DateModified.ToString());
                Action.AuditingInfo.Details.Add("sbaRepo", sbaVersion.Source.ToString());
                Action.AuditingInfo.Details.Add("Name", Action.Title);

                Action.AuditingInfo.Details.Add("Execution Context", oInstruction.ExecutionContext.ToString());
                if (Action.Origin == "Automated Actions")
                {
                    Action.AuditingInfo.Details.Add("Trigger Id", Action.GetProperty<string>("TriggerId"));
                    Action.AuditingInfo.Details.Add("Trigger Name", Action.GetProperty<string>("TriggerName"));
                    Action.AuditingInfo.Details.Add("Trigger Type", Action.GetProperty<string>("TriggerType"));
                    Action.AuditingInfo.Details.Add("Trigger Scheduler Type", Action.GetProperty<string>("TriggerSchedulerType"));
                }
                
                // Only the argument names are audited, not their values.
                foreach(SBAArgumentDescriptor argDesc in sbaVersion.SBADescriptor.ExecutionDescriptor.GetArguments())
                {
                    Action.AuditingInfo.Arguments.Add(argDesc.Name);
                }

                

            }

        }

        /// <summary>
        /// Prepares the audit information entity for this instruction but, leaves the writing to the ActionBuilder. Since this explicit to the concerned data layer 
        /// it is left to the ActionBuilder to take care of, while the instruction or the record can determine the activity, check that it should audit and fill the details from 
        /// according to its the data model (e.g. human readable or technical notations)
        /// </summary>
        /// <param name="action">The action doing the auditing, if exists due to any audit</param>
        /// <param name="oInstruction">The relevant instruction which causes the audit</param>
        /// <returns>An AuditingInformation instance to be used by the ActionBuilder implementation</returns>
        public virtual AuditingInformation CreateAuditInformation(paAction action, Instruction oInstruction)
        {
            // The activity name is taken from the property bag's "AuditActionName" if present,
            // otherwise from the instruction's auditing name, otherwise from the action title.
            string activityName = oInstruction.AuditingActionName ?? action.Title;

            if (action.AuditingPropertyBag != null)
            {
                if (action.AuditingPropertyBag.ContainsKey("AuditActionName"))
                {
                    activityName = action.AuditingPropertyBag["AuditActionName"];
                }
            }

            // Details and Arguments start empty, so WriteActionParameters can add to them.
            // Building the target GUID may create the cached record identifier.
            AuditingInformation oInformation = new AuditingInformation()
            {
                RecordId = _sId,
                RecordTable = EntityName,
                TargetObjectGuid = this.GetRecordIdentifier().ToString(),
                TargetFolderpath = sFolderPath,
                TargetName = NameColumn,
                TargetType = EntityType.ToString(),
                Activity = activityName,
                IsShouldAudit = oInstruction.IsShouldAudit,
                Details = new Dictionary<string, string>(),
                Arguments = new List<string>()
            };

            return oInformation;
        }

        

        #region Folder Data

        /// <summary>
        /// Returns the record full folder path
        /// </summary>
        public virtual string sFolderPath
        {
            get { return _sFolderPath; }
            set { _sFolderPath = value; }
        }

        /// <summary>
        /// Provides the record 'Path' property value, when set, followed by the record folder path
        /// </summary>
        public virtual IEnumerable<string> GetFolderPaths()
        {
            // Read through GetRecordPropertyValue, so a missing property or a read error yields
            // null and is skipped.
            object value = GetRecordPropertyValue("Path");

            if (value != null)
            {
                string strValue = value as string;

                // A non-string Path value is ignored.
                if (strValue != null)
                {
                    yield return strValue;
                }
            }

            // The folder path is always yielded last, even when it is null. The sequence is built
            // lazily on each enumeration.
            yield return sFolderPath;
        }
        #endregion

        public bool IsContainerFolder
        {
            // return 'true' if 'this.EntityType' is one of the tree container entity types
            get 
            {
                // True only for entity types listed in TreeContainer.
                return TreeContainer.Contains(this.EntityType);
            }
        }

    }
}
