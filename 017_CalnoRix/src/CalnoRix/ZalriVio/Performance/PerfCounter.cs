/*
 * Keeps one counter's sample history, derives its display scale and graph points, and classifies
 * its stress against warning and error thresholds. Update(PerfData) takes the instance lock,
 * handles reset and null inputs, skips insignificant samples, then appends to _History and trims
 * it by count and time window. OnUpdateValue then runs UpdateSeverityWeight, which gets a stress
 * descriptor from the record's cache and scales the checked value. Column limits, disabled or
 * faulted states, or the warning and error threshold infos then decide severity, weight and
 * scoring value. The record is notified when weight or scoring changes; Init sets Record, names
 * and threshold factors that these later calls read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;

namespace CalnoRix.ZalriVio.Performance
{
    public class PerfCounter : PerfData
    {
        public PerfCounter() : base(50) { }

        /// <summary>
        /// Shared instance whose Tag matches PerfData.NA's Tag.
        /// </summary>
        public static readonly PerfCounter NA = new PerfCounter { Tag = PerfData.NA.Tag };

        protected CounterPaintStyle __paintStyle;

        public CounterPaintStyle paintStyle
        {
            get
            {
                // A null style from CounterRenderer is not cached, so the lookup repeats on the
                // next read until a style is returned.
                if (__paintStyle == null)
                {
                    __paintStyle = CounterRenderer.GetCounterPaintStyle(this);
                }
                return __paintStyle;
            }
        }

        /// <summary>
        /// Snapshot of DisplayValue taken in OnBeforeCommit; CompareTo and GetComparableValue sort
        /// by it, so ordering only moves when a commit happens, not on every incoming sample.
        /// </summary>
        protected float commitedValue;

        /// <summary>
        /// Null means the scale comes from paintStyle.MaxScale; the setter stores any value,
        /// including zero or negative ones, which MaxScale then reinterprets.
        /// </summary>
        private float? _MaxScale;
        /// <summary>
        /// Load value chosen by the last UpdateSeverityWeight; ResetStressLevel sets it back to 0.
        /// </summary>
        private int iSeverityWeight;
        /// <summary>
        /// Overwritten through the out parameter on every GetStressSettingsFromCache call, and also
        /// used as a cache by GetRecord_PerfocmnceCounterId.
        /// </summary>
        private string _settingsFolderGuid;

        public string CounterName { get; protected set; }
        public string TableName { get; private set; }
        public string [] ScoringCounters { get; private set; }
        /// <summary>
        /// When greater than zero, the checked stress value is multiplied by this before thresholds
        /// are compared.
        /// </summary>
        private ulong ValueFactorForThresholdCalculation { get; set; }
        /// <summary>
        /// While this is 0, the paint style's divide factor is applied to the checked value; any
        /// non-zero value skips that division.
        /// </summary>
        private ulong EditThresholdFactor { get; set; }
        public paRecord Record { get; protected set; }
        public bool ShouldAffectGeneralStress { get; private set; }

        public float MaxScale
        {
            get
            {
                // A non-positive maximum is cast to CounterProperties and read as that statistic,
                // falling back to fMaxInHistory when it names none; the result is then raised to
                // MinScale and, unless IgnoreMaxInHistory is set, to fMaxInHistory. Example:
                // MaxScale 100, MinScale 10, fMaxInHistory 150 gives 150; with IgnoreMaxInHistory
                // it gives 100.
                var fMax = _MaxScale == null ? paintStyle.MaxScale : (float)_MaxScale;
                if (fMax <= 0f)
                {
                    fMax = GetPropertyValue((CounterProperties)fMax, fMaxInHistory);
                }
                fMax = Math.Max(fMax, paintStyle.MinScale);
                if (!paintStyle.IgnoreMaxInHistory)
                {
                    fMax = Math.Max(fMax, fMaxInHistory);
                }
                return fMax;
            }
            set
            {
                _MaxScale = value;
            }
        }

        public float DisplayValue
        {
            get
            {
                // The statistic named by DisplayBy; when DisplayBy names none of the six
                // statistics, fCurrentValue is returned.
                return GetPropertyValue(paintStyle.DisplayBy, fCurrentValue);
            }
        }


        public virtual eScoringValue ScoringValue { get; set; }

        /// <summary>
        /// Null until an enabled warning level is first evaluated, since only
        /// GetThresholdInfoOfSeverity_OrCreate assigns it; ErrorThresholdInfo follows the same rule
        /// for the error level.
        /// </summary>
        public ICounterThresholdInfo WarningThresholdInfo { get; private set; }
        public ICounterThresholdInfo ErrorThresholdInfo { get; private set; }

        public int SeverityWeight { get { return iSeverityWeight; } }

        /// <summary>
        /// Lookup only: returns the stored info or null, and null for every severity other than
        /// Warning and Error.
        /// </summary>
        private  ICounterThresholdInfo GetThresholdInfoOfSeverity(eSeverityLevel severity)
        {
            switch (severity)
            {
                case eSeverityLevel.Warning:
                    return WarningThresholdInfo;
                case eSeverityLevel.Error:
                    return ErrorThresholdInfo;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates and stores the info on first request for Warning or Error, so later lookups
        /// return the same object.
        /// </summary>
        private ICounterThresholdInfo GetThresholdInfoOfSeverity_OrCreate(eSeverityLevel severity)
        {
            switch (severity)
            {
                case eSeverityLevel.Warning:
                    return WarningThresholdInfo ?? (WarningThresholdInfo = new CounterThresholdInfo(eSeverityLevel.Warning));
                case eSeverityLevel.Error:
                    return ErrorThresholdInfo ?? (ErrorThresholdInfo = new CounterThresholdInfo(eSeverityLevel.Error));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true when severity was settled here (disabled, faulted, or a column limit hit),
        /// and false when the caller must run the normal warning/error comparison. A null
        /// descriptor also yields false, with outputs left at Normal, 0 and NA.
        /// </summary>
        private bool GetCounterSeverityByDescriptor(CounterStressDescriptor PerfDataStressToCheck, string sActionDefinitionGuid, float fPerfDataStressToCheckValue, out int iLoadValue, out eSeverityLevel eSeverityLevel, out eScoringValue eScoringValue)
        {
            var nNaturalStressLevel = CounterErrorStressLevel.NoStress;
            iLoadValue = 0;
            eSeverityLevel = eSeverityLevel.Normal;
            eScoringValue = eScoringValue.NA;
            if (PerfDataStressToCheck == null)
            {
                return false;
            }
            bool eGetScoringValue;
            ICounterThresholdInfo ITresholdInfo;
            // A disabled counter uses the descriptor's NA stress level and a faulted one its error
            // stress level; both then fall through to the stress-level switch below.
            if (this.IsDisabled())
            {
                nNaturalStressLevel = PerfDataStressToCheck.NAStressLevel;
                eScoringValue = eScoringValue.NA;
            }
            else if (this.IsFaulted())
            {
                nNaturalStressLevel = PerfDataStressToCheck.ErrStressLevel;
                eScoringValue = eScoringValue.ERR;
            }
            else if (this.GetReversedThresholdCheckConditionValue(out eGetScoringValue))
            {
                // Column-limit result: a false flag means the limit was reached, giving High and
                // Error; a true flag means a reverse counter dropped below its limit while in
                // Error, giving Low and Normal. Either way the threshold infos are left untouched.
                if (!eGetScoringValue)
                {
                    nNaturalStressLevel = CounterErrorStressLevel.HighStress;
                    eScoringValue = eScoringValue.High;
                    eSeverityLevel = eSeverityLevel.Error;
                }
                else
                {
                    nNaturalStressLevel = CounterErrorStressLevel.NoStress;
                    eScoringValue = eScoringValue.Low;
                    eSeverityLevel = eSeverityLevel.Normal;
                }

                return true;
            }
            else
            {
                // No disabled, faulted or limit condition, so the caller evaluates thresholds from
                // the measured value.
                return false;
            }

            ITresholdInfo = null;
            // Maps the configured stress level for disabled/faulted counters onto the threshold
            // infos. Any other level leaves severity Normal and load 0 but still returns true.
            switch (nNaturalStressLevel)
            {
                // ResetStressLevel locks this instance again; Monitor locks are re-entrant, so the
                // nested lock taken from UpdateSeverityWeight does not block.
                case CounterErrorStressLevel.NoStress:
                    ResetStressLevel();
                    break;

                case CounterErrorStressLevel.MidStress:

                    // Mid stress clears an active error threshold first, so only the warning level
                    // can be in effect afterwards.
                    ITresholdInfo = this.GetThresholdInfoOfSeverity(eSeverityLevel.Error);
                    if(ITresholdInfo != null)
                        if (ITresholdInfo.ThresholdStatus != ThresholdStatus.None)
                            ITresholdInfo.Reset();

                    if (PerfDataStressToCheck.MidValue != null && PerfDataStressToCheck.MidValue.Enabled)
                    {
                        ITresholdInfo = GetThresholdInfoOfSeverity_OrCreate(eSeverityLevel.Warning);
                        // Uses the Update overload taking a bool instead of the measured value.
                        ITresholdInfo.Update(this, PerfDataStressToCheck.MidValue, true, sActionDefinitionGuid);
                        eSeverityLevel = eSeverityLevel.Warning;
                        iLoadValue = ITresholdInfo.LoadValue;
                    }
                    else
                        this.GetThresholdInfoOfSeverity(eSeverityLevel.Warning)?.Reset();

                    break;

                case CounterErrorStressLevel.HighStress:

                    // Unlike the mid case, an existing warning info is not reset here; only the
                    // error info is updated or reset.
                    if (PerfDataStressToCheck.HighValue != null && PerfDataStressToCheck.HighValue.Enabled)
                    {
                        ITresholdInfo = GetThresholdInfoOfSeverity_OrCreate(eSeverityLevel.Error);
                        ITresholdInfo.Update(this, PerfDataStressToCheck.HighValue, true, sActionDefinitionGuid);
                        eSeverityLevel = eSeverityLevel.Error;
                        iLoadValue = ITresholdInfo.LoadValue;
                    }
                    else
                        this.GetThresholdInfoOfSeverity(eSeverityLevel.Error)?.Reset();
                    break;
            }

            return true;
        }

        private bool GetReversedThresholdCheckConditionValue(out bool eGetScoringValue)
        {
            // Exact type comparison, so types deriving from ReverseSeverityPerfCounter are not
            // treated as reverse counters here.
            var isReverseCounter = this.GetType() == typeof(ReverseSeverityPerfCounter);
            var value = GetPropertyValue(CounterProperties.fCurrentValue, fCurrentValue);
            eGetScoringValue = false;

            // The limit is looked up by a key built from table and counter name. Example: limit
            // 80, value 85 returns true with the flag false. For a reverse counter in Error, value
            // 70 returns true with the flag true. A limit of 0 never triggers the first branch.
            var columnsLimitConfig = ServiceDirector.GetService<IColumnsLimitConfigurationComponent>();
            var key = ColumnLimitConfigElement.GetColumnLimitKey(TableName, CounterName); // table name and column name
            // Leaves columnLimit null when no entry exists for the key, so the method returns
            // false.
            columnsLimitConfig.Objects.TryGetValue<ColumnsLimitConfigurationItemModel>(key, out var columnLimit);
            if (columnLimit != null)
            {
                if (value >= columnLimit.Limit && columnLimit.Limit > 0)
                    return true;
                else if (isReverseCounter && value < columnLimit.Limit)
                {
                    if(SeverityLevel == eSeverityLevel.Error)
                    {
                        eGetScoringValue = true;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>Update severity and stress cause of the counter</summary>
        public virtual void UpdateSeverityWeight(SeverityUpdateReason reason)
        {
            // A record with stress disabled makes the update a no-op: no state change and no
            // notification.
            if (this.Record != null)
            {
                if (this.Record.IsStressDisabled)
                {
                    return;
                }
            }
            var iCurrLoadValue = 0;
            var eCurrSeverity = eSeverityLevel.Normal;
            var eCurrScoringValue = eScoringValue.NA;
            var eAffectingScoringValue = eScoringValue.NA;
            var iAffectingLoadValue = 0;
            // Old weight and scoring are read inside the same lock as the new ones are written, so
            // the later change check compares a consistent pair.
            lock (this)
            {
                iCurrLoadValue = iSeverityWeight;
                eCurrScoringValue = ScoringValue;

                // GetCounterStressDescriptor returns an empty descriptor rather than null when no
                // settings are cached, so the descriptor members below can be read without a null
                // check.
                var stressDescriptor = this.GetCounterStressDescriptor(out var fromFolder, out var definedOnFolderIfNotInherited);
                var actionDefinitionGuid = string.Empty;

                // The action definition guid stays empty when the settings report no defining
                // folder.
                if (definedOnFolderIfNotInherited != null)
                    actionDefinitionGuid = definedOnFolderIfNotInherited.oGuid.ToString();

                // The checked value is the statistic named by SeverityBy, or fAvarageInHistory
                // when SeverityBy names none.
                float fStressToCheckValue = GetPropertyValue((CounterProperties)stressDescriptor.SeverityBy, fAvarageInHistory);

                if (paintStyle != null)
                {
                    // Division comes before multiplication. Example: value 2048, DevideFactor
                    // 1024, EditThresholdFactor 0 gives 2; with ValueFactorForThresholdCalculation
                    // 100 the checked value becomes 200.
                    if (paintStyle.HasDevideFactor)
                    {
                        if (EditThresholdFactor == 0)
                            fStressToCheckValue = fStressToCheckValue / (float)paintStyle.DevideFactor;
                    }
                }
                if (ValueFactorForThresholdCalculation > 0)
                {
                    fStressToCheckValue = fStressToCheckValue * (float)ValueFactorForThresholdCalculation;
                }
                // Warning is evaluated before error, so when both are in stress the error level's
                // severity, load and High scoring win.
                if (!this.GetCounterSeverityByDescriptor(stressDescriptor, actionDefinitionGuid, fStressToCheckValue, out iAffectingLoadValue, out eCurrSeverity, out eAffectingScoringValue))
                {

                    // Default when no threshold is in stress: Low scoring, with severity Normal
                    // and load 0 from the out parameters.
                    eAffectingScoringValue = eScoringValue.Low;
                    // An info is created only for an enabled level, but an already existing info
                    // is still updated with the descriptor's value for that level, whatever its
                    // enabled state.
                    var ITresholdInfo = (stressDescriptor.MidValue == null || !stressDescriptor.MidValue.Enabled) ? this.GetThresholdInfoOfSeverity(eSeverityLevel.Warning) : this.GetThresholdInfoOfSeverity_OrCreate(eSeverityLevel.Warning);
                    if (ITresholdInfo != null)
                    {
                        ITresholdInfo.Update(this, stressDescriptor.MidValue, fStressToCheckValue, actionDefinitionGuid);
                        if (ITresholdInfo.ThresholdStatus == ThresholdStatus.InStress)
                        {
                            eCurrSeverity = ITresholdInfo.SeverityType;
                            iAffectingLoadValue = ITresholdInfo.LoadValue;
                            eAffectingScoringValue = eScoringValue.Mid;
                        }
                    }

                    ITresholdInfo =
                        (stressDescriptor.HighValue == null || !stressDescriptor.HighValue.Enabled) ? this.GetThresholdInfoOfSeverity(eSeverityLevel.Error) : this.GetThresholdInfoOfSeverity_OrCreate(eSeverityLevel.Error);
                    if (ITresholdInfo != null)
                    {
                        ITresholdInfo.Update(this, stressDescriptor.HighValue, fStressToCheckValue, actionDefinitionGuid);
                        if (ITresholdInfo.ThresholdStatus == ThresholdStatus.InStress)
                        {
                            eCurrSeverity = ITresholdInfo.SeverityType;
                            iAffectingLoadValue = ITresholdInfo.LoadValue;
                            eAffectingScoringValue = eScoringValue.High;
                        }
                    }
                }

                // Results are stored together under the lock so readers never see severity from
                // one pass and weight from another.
                SeverityLevel = eCurrSeverity;
                iSeverityWeight = iAffectingLoadValue;
                this.ScoringValue = eAffectingScoringValue;
            }

            // Notification runs outside the lock and only when load or scoring changed; a severity
            // change with equal load and scoring raises nothing.
            if (iCurrLoadValue != iAffectingLoadValue || eCurrScoringValue != eAffectingScoringValue)
            {
                if (this.Record != null)
                {
                    var counterSeverityChangedArgs = new CounterSeverityChangedEventArgs();
                    counterSeverityChangedArgs.Counter = this;
                    counterSeverityChangedArgs.OldScoringValue = eCurrScoringValue;
                    counterSeverityChangedArgs.NewScoringValue = eAffectingScoringValue;
                    counterSeverityChangedArgs.OldLoadValue = iCurrLoadValue;
                    counterSeverityChangedArgs.NewLoadValue = iAffectingLoadValue;
                    counterSeverityChangedArgs.Reason = reason;
                    this.NotifySeverityChanged(counterSeverityChangedArgs);
                }
            }
        }

        protected virtual void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        {
            // Without a record the change is dropped.
            Record?.SetSeverityChange(e);
        }

        protected virtual CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited,
            out paTreeContainerEntityRecord definedOn)
        {
            // Outputs default to not inherited and no folder when the record has no cached
            // settings.
            isInherited = false;
            definedOn = null;
            var settings = GetStressSettingsFromCache();
            if (settings == null)
            {
                return new CounterStressDescriptor();
            }

            isInherited = settings.Inherited;
            definedOn = settings.DefinedOnFolder;
            return settings.StressDescriptor;
        }

        protected CachedCounterStressSettings GetStressSettingsFromCache()
        {
            if (this.Record == null)
            {
                return null;
            }

            // Besides returning the settings, this refreshes _settingsFolderGuid through the out
            // parameter.
            return this.Record.getStressSetting(CounterName, out _settingsFolderGuid);
        }

        private void ResetCounterScoreValue()
        {
            lock (this)
            {
                this.ScoringValue = eScoringValue.NA;
            }
        }

        /// <summary>
        /// Clears load, resets threshold infos that are not already None, and sets Normal;
        /// ScoringValue is left as is and is cleared separately by ResetCounterScoreValue.
        /// </summary>
        public void ResetStressLevel()
        {
            lock (this)
            {
                iSeverityWeight = 0;
                var ct = this.GetThresholdInfoOfSeverity(eSeverityLevel.Warning);
                if (ct != null)
                {
                    if(ct.ThresholdStatus != ThresholdStatus.None)
                        ct.Reset();
                }

                ct = this.GetThresholdInfoOfSeverity(eSeverityLevel.Error);
                if (ct != null)
                {
                    if (ct.ThresholdStatus != ThresholdStatus.None)
                        ct.Reset();
                }
                SeverityLevel = eSeverityLevel.Normal;
            }
        }

        /// <summary>
        /// Overridable comparison used by IsValueCrossedThreshold; the default is plain numeric
        /// ordering.
        /// </summary>
        public virtual int CompareThrsholdValue(double value, double threshold)
        {
            return value.CompareTo(threshold);
        }

        public virtual bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            // A value equal to the threshold counts as crossed, for example 80 against 80; the
            // severity argument is not used by this default.
            return CompareThrsholdValue(value, threshold) >= 0; //value >= threshold
        }
        public virtual StressedCounterInfo GetCounterThresholdInfo()
        {
            // Warning or Error with no stored info gets a blank info; any other severity passes
            // null, which makes GetStressedCounterInfo return null.
            var thresholdInfo = this.GetThresholdInfoOfSeverity(this.SeverityLevel);
            if (thresholdInfo == null && (this.SeverityLevel == eSeverityLevel.Warning || this.SeverityLevel == eSeverityLevel.Error))
                thresholdInfo = new CounterThresholdInfo(this.SeverityLevel);

            return GetStressedCounterInfo(thresholdInfo);
        }

        public virtual StressedCounterInfo GetSimulatedCounterThresholdInfo(paRecord record = null)
        {
            // Always reports the error level; the record argument is used only when this counter
            // has no Record of its own.
            var thresholdInfo = this.GetThresholdInfoOfSeverity(eSeverityLevel.Error);
            if (thresholdInfo == null)
                thresholdInfo = new CounterThresholdInfo(eSeverityLevel.Error);
            return GetStressedCounterInfo(thresholdInfo, record);
        }

        private StressedCounterInfo GetStressedCounterInfo(ICounterThresholdInfo counterThresholdInfo, paRecord record = null)
        {
            // The counter's own Record takes priority over the argument; a missing record or a
            // missing threshold info both yield null.
            record = this.Record == null ? record : this.Record;
            if (counterThresholdInfo == null && record != null)
                return null;
            if (record == null)
                return null;
            // The field description is looked up by the record entity's associated table and this
            // counter's name.
            var filedDescriptor = ZalriVioSchemaFactory.Schema[ZalriVioSchema.EntityTypeToAssociatedTableName(record.EntityType), this.CounterName];
            var info = new StressedCounterInfo
            {
                CounterName = this.CounterName,
                CounterDescription = filedDescriptor.Header,
                TableName = this.TableName,
                ProblemDescription = string.IsNullOrEmpty(filedDescriptor.ProblemDescription) ? filedDescriptor.Description : filedDescriptor.ProblemDescription,
                CountersForThreshhold = null,
                CrossedValue =counterThresholdInfo.CrossedValue, 
                FormatedCrossedValue = this.GetFormatedDisplayValue(counterThresholdInfo.CrossedValue),
                CurrentValue = GetFormatedDisplayValue(counterThresholdInfo.ValueWhenCrossed),
                dValue = counterThresholdInfo.ValueWhenCrossed,
                CrossTimestamp = counterThresholdInfo.CrossTimestamp,
                LoadValue = counterThresholdInfo.LoadValue,
                SeverityType = counterThresholdInfo.SeverityType,
                SettingsFolderGuid =  counterThresholdInfo.SettingsLocation,
                RecordFilter = GetRecord_PerfocmnceCounterId(),
                TotalWeight =  GetTotalWeight(),
                Tag = Tag
            };
            return info;
        }

        public StressedCounterInfo GetCounterWithoutThresholdInfo()
        {
            // A fresh info carries no crossing data, so the report holds names, descriptions and
            // weights at the current severity.
            var thresholdInfo = new CounterThresholdInfo(this.SeverityLevel);
            return GetStressedCounterInfo(thresholdInfo);
        }

        private string GetRecord_PerfocmnceCounterId()
        {
            // Returns the cached guid, which may also have been set by the last stress-settings
            // lookup; otherwise fetches it from the record and caches it, or returns empty without
            // a record.
            if (!string.IsNullOrEmpty(_settingsFolderGuid))
                return _settingsFolderGuid;

            var record = this.Record;

            if (record == null)
                return string.Empty;

            return _settingsFolderGuid = record.Get_PerfocmnceCounter_ID();
        }
        private int GetTotalWeight()
        {
            var record = this.Record;

            // Returns 0 when no record is attached.
            if (record == null)
                return default;

            return record.StressLoadValue;
        }

        private string GetFormatedDisplayValue(double value)
        {
            // Disabled and faulted counters show their Tag instead of a number; otherwise the
            // formatter registered under the paint style's FormatterName formats the value.
            if (this.IsDisabled() || this.IsFaulted())
            {
                return Tag;
            }

            return ConsoleSchemaFactory.CountersFormatterDictionary[paintStyle.FormatterName].FormatValue(this, value);
        }

        private void ResetFields()
        {
            // Clears every statistic, the history queue, the last removed sample and the sampling
            // state, so the next sample starts a fresh series.
            _fAvarageInHistory = _fAvarageValue = _fMaxInHistory = _fMaxValue = _fMinValue = 0.0F;

            LastValue = null;
            _History = null;
            ResetTag();
            _oLastRemovedFromQueue = null;
            maxInHistRef = default(MaxInHistoryRef);
            sampleSize = 0;
            lastSignificantAVG = 0.0F;
        }

        protected virtual void ResetTag()
        {
            // Overridable so subclasses can choose what Tag a reset counter shows.
            Tag = PerfData.NA.Tag;
        }

        public virtual void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {
            // Record is assigned before the base initialisation and before the column-limit check
            // below, which reads TableName and CounterName set here.
            Record = context.Record;
            base.Init(behavior);
            CounterName = fieldDescriptor.Name;
            TableName = fieldDescriptor.TableName;
            var counterDescriptor = fieldDescriptor.GetCounterDescriptor();
            if (counterDescriptor != null)
            {
                ValueFactorForThresholdCalculation = counterDescriptor.ValueForThresholdCalculationFactor;
                EditThresholdFactor = counterDescriptor.EditTresholdFactor;
            }
            // For auxiliary fields whose table is an aux class, TableName is replaced by the
            // table's alias, which also changes the column-limit key.
            if (fieldDescriptor.IsAuxilaryField)
            {
                var tableschema = ZalriVioSchemaFactory.Schema[fieldDescriptor.TableName];
                if (tableschema.IsAuxClass)
                {
                    TableName = tableschema.Alias;
                }
            }
            var scoringUpdateJObject = fieldDescriptor.Settings.GetValueAs<ScoringUpdateConfiguration>("ScoringUpdateConfiguration");
            if (scoringUpdateJObject != null)
            {
                ScoringCounters = scoringUpdateJObject.ScoreColumns;
            }

            // Sets Error only when the limit check reports a reverse counter below its limit while
            // already in Error.
            if (GetReversedThresholdCheckConditionValue(out var v) && v)
                SeverityLevel = eSeverityLevel.Error;

            // The counter affects general stress only when neither the inherited
            // configurable-stress flag nor the field's configurable-stress marker is set.
            ShouldAffectGeneralStress = !_isCounfigurableStressCounter && !fieldDescriptor.IsAffectConfigurableStressColumn;
        }

        public override bool UpdateValue(float fValue, ITimeProvider timeProvider)
        {
            // Returns false when nothing changed; otherwise true only if the change flag this
            // switch pairs with paintStyle.DisplayBy is set, with other display modes following
            // the current-value flag.
            PropertyChangeFlags iChanged = base.UpdateValueInternal(fValue, fCriticalValueDelta, timeProvider);
            if (iChanged == PropertyChangeFlags.None)
            {
                return false;
            }
            switch (paintStyle.DisplayBy)
            {
                case CounterProperties.fMaxInHistory:
                    return (iChanged & PropertyChangeFlags.AverageValueInHistory) != 0;
                case CounterProperties.fAvarageInHistory:
                    return (iChanged & PropertyChangeFlags.AverageValue) != 0;
                default:
                    return (iChanged & PropertyChangeFlags.CurrentValue) != 0;
            }
        }

        internal virtual void ResetForNewValue(PerfData oPerf)
        {
            // Old load and scoring are captured before the reset clears them, so the notification
            // reports the drop to 0 and NA.
            var e = new CounterSeverityChangedEventArgs();
            e.OldScoringValue = this.ScoringValue;
            e.OldLoadValue = iSeverityWeight;
            ResetFields();
            e.NewLoadValue = 0;
            e.NewScoringValue = eScoringValue.NA;
            e.Reason = SeverityUpdateReason.ValueChanged;
            e.Counter = this;
            ResetStressLevel();
            ResetCounterScoreValue();
            this.NotifySeverityChanged(e);
        }

        public bool Update(PerfData oPerf)
        {
            paRecord record;
            DateTime now;
            HistoryValue nextObj;
            lock (this)
            {
                // Reset is recognised by reference to the PerfData.Reset instance, not by its
                // contents.
                if (oPerf == PerfData.Reset)
                {
                    ResetForNewValue(oPerf);
                    return true;
                }
                else if (oPerf == null)
                {
                    return UpdateTag(oPerf);
                }

                // A sample without a value only updates the tag when the counter already reads 0;
                // otherwise a zero sample is put on the incoming object so the counter drops to 0.
                if (oPerf.LastValue == null)
                {
                    if (this.fCurrentValue == 0)
                    {
                        return UpdateTag(oPerf);
                    }
                    else
                    {
                        oPerf.LastValue = new HistoryValue(0f);
                    }
                }

                // An insignificant change only refreshes history statistics and may rerun
                // severity, but is not queued and returns false.
                if (oPerf.LastValue.IsInsignificant(LastValue, 0))
                {
                    //Add to history if fill in critical range.
                    if (this.UpdateHistoryStatistics(oPerf))
                    {
                        OnUpdateValue();
                    }
                    return false;
                }

                record = this.Record;
                if (record != null)
                {
                    // The record's skew, in seconds, is added to the incoming sample's timestamp,
                    // changing the caller's object as well.
                    if (record.InformationSourceTimeSkew != 0)
                    {
                        oPerf.LastValue.TimeStamp = oPerf.LastValue.TimeStamp.AddSeconds(record.InformationSourceTimeSkew);
                    }
                }

                this.LastValue = oPerf.LastValue;

                var bUpdated = this.UpdateHistoryStatistics(oPerf);

                if (this._History == null)
                {
                    this._History = new Queue<HistoryValue>();
                }
                this._History.Enqueue(this.LastValue);
                now = this.LastValue.TimeStamp;

                // Window length is history length times slot seconds; for example 60 slots of 5
                // seconds keeps samples newer than 300 seconds before the newest timestamp.
                var minTimestamp = now.Subtract(new TimeSpan(0, 0, this._iHistoryLength *
                           CounterRenderer.GeneralSettings.iGraphSlotInSeconds));

                nextObj = _History.Peek();
                // Trims by count and by age; the last dequeued sample is kept so GetGraphPoints
                // can interpolate the left edge.
                while (_History.Count > _iHistoryLength || nextObj.TimeStamp.ToUniversalTime() < minTimestamp.ToUniversalTime())
                {
                    _oLastRemovedFromQueue = _History.Dequeue();
                    nextObj = _History.Peek();
                }

                OnUpdateValue();

                return true;
            }
        }

        public override int CompareTo(object obj)
        {
            var objValue = 0.0f;
            if (obj is PerfCounter)
            {
                objValue = ((PerfCounter)obj).commitedValue;
            }
            else if (obj is PerfData)
            {
                objValue = ((PerfData)obj).fCurrentValue;
            }
            var v = base.GetObjectCurrentValueForCompareOnly(obj, objValue, true);
            var thisV = base.GetObjectCurrentValueForCompareOnly(this, commitedValue, true);
            return thisV.CompareTo(v);
        }

        public override IComparable GetComparableValue()
        {
            return base.GetObjectCurrentValueForCompareOnly(this, commitedValue, true);
        }

        /// <summary>
        /// Maps history to points: x is seconds after baseTimestamp times width over the window, y
        /// is height minus value times ratio, capped at 75% of the height. Example: width 300, 60
        /// slots of 5 seconds gives 1 px per second; height 100 and scale 150 give ratio 0.5, so
        /// value 100 plots at y 50.
        /// </summary>
        public virtual PointF[] GetGraphPoints(RectangleF diagram)
        {
            var baseHeight = diagram.Height;

            var fMax = this.MaxScale;
            if (fMax == 0)
            {
                fMax = this.fMaxInHistory;
            }
            // A zero scale, zero history length or zero slot length yields a flat line along the
            // bottom, avoiding division by zero in the ratios.
            if (fMax == 0)
            {
                return new[] { new PointF(0, baseHeight), new PointF(diagram.Width, baseHeight) };
            }

            var diagramActualHeight = ((float)diagram.Height) * 0.75f;
            var fRatio = diagramActualHeight / fMax;

            if (_iHistoryLength == 0)
            {
                return new[] { new PointF(0, baseHeight), new PointF(diagram.Width, baseHeight) };
            }

            var slotInSeconds = CounterRenderer.GeneralSettings.iGraphSlotInSeconds;
            if (slotInSeconds == 0)
            {
                return new[] { new PointF(0, baseHeight), new PointF(diagram.Width, baseHeight) };
            }

            var fByTimeRatio = ((float)diagram.Width) / (_iHistoryLength * slotInSeconds);

            // The right edge is the local clock, while sample timestamps come from Update,
            // possibly shifted by the record's skew.
            var nowForRewriteTimeInterval = DateTime.Now;
            var minTimestamp = nowForRewriteTimeInterval.Subtract(new TimeSpan(0, 0, slotInSeconds *
                                                 _iHistoryLength));
            DateTime first;
            DateTime baseTimestamp;
            PointF[] temp;

            var increment = 0;
            lock (this)
            {

                if (_History == null)
                {
                    _History = new Queue<HistoryValue>();
                }

                // An empty queue starts at the window start. Samples older than the window start
                // there too, reserving slot 0. A last removed sample starts at the later of it and
                // the window start, also reserving slot 0; otherwise drawing starts at the oldest
                // sample.
                if (_History.Count == 0)
                {
                    baseTimestamp = minTimestamp;
                }
                else
                {
                    first = _History.Peek().TimeStamp;
                    if (minTimestamp > first)
                    {
                        baseTimestamp = minTimestamp;
                        increment = 1;
                    }
                    else if (_oLastRemovedFromQueue != null)
                    {
                        baseTimestamp = (minTimestamp > _oLastRemovedFromQueue.TimeStamp)
                            ? minTimestamp
                            : _oLastRemovedFromQueue.TimeStamp;
                        increment = 1;
                    }
                    else
                    {
                        baseTimestamp = first;
                    }
                }

                // One slot per sample, one for the current value at the right edge, plus the
                // optional leading slot.
                temp = new PointF[_History.Count + 1 + increment];

                var i = increment;
                var lastNegativeIndex = -1;

                HistoryValue lastNegative = null;
                HistoryValue firstPositive = null;
                // Transform history into points:
                foreach (var v in _History)
                {
                    // Samples before baseTimestamp get negative x and leave their slot empty; a
                    // negative sample after positive ones restarts the search for the first
                    // positive.
                    float x = (float)v.TimeStamp.Subtract(baseTimestamp).TotalSeconds * fByTimeRatio;
                    if (x >= 0)
                    {
                        if (lastNegativeIndex < 0)
                        {
                            lastNegativeIndex = i;
                            firstPositive = v;
                        }
                        temp[i] = new PointF(x, baseHeight - Math.Min(fRatio * v.Value, diagramActualHeight));
                    }
                    else
                    {
                        lastNegative = v;
                        if (firstPositive != null)
                        {
                            lastNegativeIndex = -1;
                            firstPositive = null;
                        }
                    }
                    i++;
                }
                // The right-edge x is capped at the width; a negative width, when the clock is
                // behind the samples, uses the full width and moves the end time to base plus the
                // window.
                float fDiagramWidth = (float)nowForRewriteTimeInterval.Subtract(baseTimestamp).TotalSeconds * fByTimeRatio;

                if (fDiagramWidth > diagram.Width)
                {
                    fDiagramWidth = diagram.Width;
                }
                else if (fDiagramWidth < 0)
                {
                    fDiagramWidth = diagram.Width;
                    var historyLengthInSeconds = (_iHistoryLength * slotInSeconds);
                    nowForRewriteTimeInterval = baseTimestamp.AddSeconds(historyLengthInSeconds);

                }

                var fCurrValue = LastValue?.Value ?? 0.0F;
                temp[_History.Count + increment] =
                    new PointF(fDiagramWidth, baseHeight - Math.Min(fRatio * fCurrValue, diagramActualHeight));

                // With no sample at or after baseTimestamp, the right-edge point becomes the
                // anchor and every slot before it is rebuilt.
                if (firstPositive == null)
                {
                    firstPositive = new HistoryValue(fCurrValue) { TimeStamp = nowForRewriteTimeInterval };
                    lastNegativeIndex = _History.Count + increment;
                }

                // Slots before the anchor are rebuilt on a line to it, sloped from the last
                // negative or removed sample, or flat without either. Example: anchor value 40 at
                // x 30, index 3, ratio 0.5, prior value 20 at x -10 gives fk 0.25, so slot 0 is at
                // x 0 with height 12.5.
                if (lastNegativeIndex > 0)
                {

                    float fk = 0F;
                    if (lastNegative == null)
                    {
                        lastNegative = this._oLastRemovedFromQueue;
                    }

                    if (lastNegative == null)
                    {
                        lastNegative = firstPositive;
                    }
                    else
                    {
                        var dx = (float)(firstPositive.TimeStamp.Subtract(lastNegative.TimeStamp)).TotalSeconds * fByTimeRatio;
                        fk = (firstPositive.Value - lastNegative.Value) * fRatio / dx;
                    }

                    var fbx = (float)(firstPositive.TimeStamp.Subtract(baseTimestamp)).TotalSeconds * fByTimeRatio;
                    var bxk = fbx / (lastNegativeIndex);

                    for (var j = 0; j < lastNegativeIndex; j++)
                    {
                        float newH = firstPositive.Value * fRatio - fk * (fbx - j * bxk);

                        temp[j] = new PointF(j * bxk, baseHeight - Math.Min(newH, diagramActualHeight));
                    }

                    // Points outside 0..width are replaced by the previous in-range point, or by
                    // the bottom-left corner when none came before.
                    var actWidth = diagram.Width;
                    var zeroPoint = new PointF(0, baseHeight);
                    for (var j = 0; j < temp.Length; j++)
                    {
                        var p = temp[j];
                        if (p.X < 0F || p.X > actWidth)
                        {
                            temp[j] = zeroPoint;
                        }
                        else
                        {
                            zeroPoint = p;
                        }
                    }

                }
            }
            return temp;
        }

        public void Dispose()
        {
            // Exceptions from OnDisposing are swallowed, so disposal never throws.
            try
            {
                OnDisposing();
            }
            catch (Exception)
            {
            }
        }

        public virtual bool HasMoreInfo()
        {
            var curSev = this.SeverityLevel;
            // Only Warning and Error have threshold details to show.
            return curSev == eSeverityLevel.Error || curSev == eSeverityLevel.Warning;
        }

        public PerfData ToPerfData()
        {
            // Copies the statistics and last sample into a plain PerfData; the history queue is
            // not included.
            return new PerfData
            {
                LastValue = this.LastValue,
                Tag = this.Tag,
                fMaxInHistory = this.fMaxInHistory,
                fMaxValue = this.fMaxValue,
                fMinValue = this.fMinValue,
                fAvarageValue = this.fAvarageValue,
                fAvarageInHistory = this.fAvarageInHistory
            };
        }

        public void OnBeforeCommit()
        {
            // Freezes the displayed value used for sorting until the next commit.
            this.commitedValue = this.DisplayValue;
        }

        protected override void OnUpdateValue()
        {
            // Every accepted sample recomputes severity with the ValueChanged reason.
            this.UpdateSeverityWeight(SeverityUpdateReason.ValueChanged);
        }

        protected virtual void OnDisposing()
        {
            // Clears stress and scoring before detaching the record, so later severity changes
            // notify nothing and settings lookups return empty descriptors.
            this.ResetStressLevel();
            this.ResetCounterScoreValue();
            this.Record = null;
        }

        private float GetPropertyValue(CounterProperties eProp, float fDefault)
        {
            return GetPropertyValue(eProp, fDefault, this);
        }

        /// <summary>
        /// Reads the named statistic from the given PerfData; values outside these six cases return
        /// fDefault.
        /// </summary>
        public float GetPropertyValue(CounterProperties eProp, float fDefault, PerfData perfData)
        {
            switch (eProp)
            {
                case CounterProperties.fCurrentValue:
                    return perfData.fCurrentValue;
                case CounterProperties.fMaxValue:
                    return perfData.fMaxValue;
                case CounterProperties.fMinValue:
                    return perfData.fMinValue;
                case CounterProperties.fMaxInHistory:
                    return perfData.fMaxInHistory;
                case CounterProperties.fAvarageValue:
                    return perfData.fAvarageValue;
                case CounterProperties.fAvarageInHistory:
                    return perfData.fAvarageInHistory;
            }
            return fDefault;
        }
    }
}
