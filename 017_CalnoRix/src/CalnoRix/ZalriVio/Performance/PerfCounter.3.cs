/*
 * Tracks one performance column of a record as a stream of samples with a time-bounded history. It
 * turns those samples into a severity level, a load weight and a scoring value, and draws the
 * history as graph points. Update adds samples to the history while holding a lock on the
 * instance, then calls UpdateSeverityWeight. That method takes a separate _lockObject, reads the
 * record's cached stress descriptor and scales the chosen statistic. It then applies either the
 * disabled, faulted or column-limit rules of ProcessStressDescriptor, or the warning and error
 * threshold infos in turn. Changes in load or scoring reach the owning record through
 * NotifySeverityChanged after that lock is released. Init must run first, because the stress
 * lookup, the column-limit key and the schema lookup all depend on Record, CounterName and
 * TableName.
 */
namespace CalnoRix.ZalriVio.Performance
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Extensions;

    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Schema.Extensions;
    using CalnoRix.Common;
    using CalnoRix.Services;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.CoreComponents.Extensions;
    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;

    /// <summary>
    /// Implementation of LoadWatch perfomance counter class.
    /// </summary>
    public partial class PerfCounter : PerfData
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PerfCounter"/>
        /// Created only from statics.
        /// </summary>
        public PerfCounter()
            : base(50)
        {
            _lockObject = new object();
            // Both threshold infos exist from construction on, so GetThresholdInfo returns
            // non-null for Warning and Error on every instance, including the static NA instance.
            InitThresholds();
        }

        static PerfCounter()
        {
            // Builds the NA instance used by this class, giving it the same Tag as PerfData.NA so
            // both show the same placeholder text.
            PerfCounter oNA = new PerfCounter();
            oNA.Tag = PerfData.NA.Tag;
            NA = oNA;
        }
        /// <summary>
        /// Gets the paint style of the counter.
        /// </summary>
        public CounterPaintStyle paintStyle
        {
            get
            {
                // The style is resolved lazily on first access and reused afterwards, so later
                // changes seen by CounterRenderer do not reach an existing counter.
                if (__paintStyle == null)
                {
                    __paintStyle = CounterRenderer.GetCounterPaintStyle(this);
                }

                return __paintStyle;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string CounterName
        {
            get
            {
                return _sName;
            }

            protected set
            {
                _sName = value;
            }
        }

        public string TableName
        {
            get
            {
                return _tblName;
            }

            private set
            {
                _tblName = value;
            }
        }

        public string[] ScoringCounters
        {
            get
            {
                return _scoringCounters;
            }

            private set
            {
                _scoringCounters = value;
            }
        }

        /// <summary>
        /// Multiplier applied to the checked value in UpdateSeverityWeight when it is above zero;
        /// zero leaves the value unscaled.
        /// </summary>
        private ulong ValueFactorForThresholdCalculation
        {
            get
            {
                return _valueFactorForThresholdCalculation;
            }

            set
            {
                _valueFactorForThresholdCalculation = value;
            }
        }

        /// <summary>
        /// When non-zero, UpdateSeverityWeight skips dividing the checked value by the paint
        /// style's DevideFactor.
        /// </summary>
        private ulong EditThresholdFactor
        {
            get
            {
                return _EditThresholdFactor;
            }

            set
            {
                _EditThresholdFactor = value;
            }
        }

        /// <summary>
        /// Gets the control record.
        /// </summary>
        /// <value>The record.</value>
        public paRecord Record
        {
            get
            {
                return _Record;
            }

            protected set
            {
                _Record = value;
            }
        }

        public bool ShouldAffectGeneralStress
        {
            get
            {
                return _bShouldAffectGeneralStress;
            }

            private set
            {
                _bShouldAffectGeneralStress = value;
            }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public float MaxScale
        {
            get
            {
                float fMaxScaleResult;
                // An explicitly set value takes precedence over the paint style's MaxScale.
                if (_fMaxScale == null)
                {
                    fMaxScaleResult = paintStyle.MaxScale;
                }
                else
                {
                    fMaxScaleResult = (float)_fMaxScale;
                }

                // A non-positive scale is read as a CounterProperties code naming which statistic
                // to use; a code that matches no case falls back to fMaxInHistory.
                if (fMaxScaleResult <= 0)
                {
                    fMaxScaleResult = (float)GetPropertyValue((CounterProperties)(long)fMaxScaleResult, fMaxInHistory);
                }

                // Example: style MaxScale 100, MinScale 10, fMaxInHistory 250 gives 250 when
                // history is not ignored, and 100 when IgnoreMaxInHistory is set.
                fMaxScaleResult = Math.Max(fMaxScaleResult, (float)paintStyle.MinScale);
                if (!(paintStyle.IgnoreMaxInHistory))
                {
                    //when installed as LU - maxscale will be max-in-history but since maxinhistory don't have empty/please wait... values in the beginning the counter may show based on faulty maxscale.
                    fMaxScaleResult = Math.Max(fMaxScaleResult, fMaxInHistory);
                }

                return fMaxScaleResult;
            }

            set
            {
                _fMaxScale = value;
            }
        }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>The display value.</value>
        public float DisplayValue
        {
            get
            {
                // Shows the statistic picked by the paint style's DisplayBy; any selector that
                // GetPropertyValue does not map yields the current value.
                return GetPropertyValue(paintStyle.DisplayBy, fCurrentValue);
            }
        }

        public virtual eScoringValue ScoringValue
        {
            get
            {
                return _eScoringValue;
            }
            set
            {
                _eScoringValue = value;
            }
        }

        public ICounterThresholdInfo WarningThresholdInfo
        {
            get
            {
                return _WarningThresholdInfo;
            }

            private set
            {
                _WarningThresholdInfo = value;
            }
        }

        public ICounterThresholdInfo ErrorThresholdInfo
        {
            get
            {
                return _ErrorThresholdInfo;
            }

            private set
            {
                _ErrorThresholdInfo = value;
            }
        }

        public int SeverityWeight
        {
            get
            {
                // Read without taking _lockObject, so a caller may see the value from just before
                // or just after a concurrent UpdateSeverityWeight.
                return _iSeverityWeight;
            }
        }

        /// <summary>
        /// Gets the threshold info that corresponds to specific severity.
        /// </summary>
        /// <param name="sevLevel">Severity to get threshold info for.</param>
        /// <returns>The threshold info associated with the severity.</returns>
        protected virtual ICounterThresholdInfo GetThresholdInfo(eSeverityLevel sevLevel)
        {
            // Only Warning and Error have threshold infos; every other level, including Fatal,
            // which this class uses as the "no stress" level after a reset, yields null.
            switch (sevLevel)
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
        /// Init the thresholds objects.
        /// </summary>
        private void InitThresholds()
        {
            WarningThresholdInfo = new CounterThresholdInfo(eSeverityLevel.Warning);

            ErrorThresholdInfo = new CounterThresholdInfo(eSeverityLevel.Error);
        }

        /// <summary>
        /// Returns false when the regular warning and error threshold evaluation in
        /// UpdateSeverityWeight should run, and true when this method has already decided the
        /// outcome. The out values start as load 0, severity Fatal and scoring NA, and callers use
        /// them only when true is returned.
        /// </summary>
        private bool ProcessStressDescriptor(CounterStressDescriptor stressDescriptor, string definedOnGuid, float currentValue, out int loadValue, out eSeverityLevel severityLevel, out eScoringValue scoringvalue)
        {
            CounterErrorStressLevel eStressLevel = CounterErrorStressLevel.Low;
            loadValue = 0;
            severityLevel = eSeverityLevel.Fatal;
            scoringvalue = eScoringValue.NA;

            // Does not contribute to stress level.
            // Recommended for counters which values should not indicate anomalies
            if (stressDescriptor == null)
            {
                return false;
            }

            ICounterThresholdInfo info;

            // Disabled and faulted counters take their stress level from the descriptor's NA and
            // error settings and are the only cases that reach the switch below.
            if (this.IsDisabled())
            {
                eStressLevel = stressDescriptor.NAStressLevel;
                scoringvalue = eScoringValue.NA;
            }
            else if (this.IsFaulted())
            {
                eStressLevel = stressDescriptor.ErrStressLevel;
                scoringvalue = eScoringValue.ERR;
            }
            else
            {

                // For a healthy counter only the column-limit configuration can short-circuit
                // evaluation. The threshold infos are left untouched here, so the caller stores
                // load 0 together with the chosen severity and scoring.
                if (IsFaultyThreshold(out bool isReverseSeverity))
                {
                    // Example: limit 80, current value 90 on a normal counter gives Error with
                    // High scoring. A reverse counter already at Error whose value drops below the
                    // limit gives Fatal with Low scoring.
                    if (!isReverseSeverity)
                    {
                        eStressLevel = CounterErrorStressLevel.High;
                        scoringvalue = eScoringValue.High;
                        severityLevel = eSeverityLevel.Error;
                    }
                    else
                    {
                        eStressLevel = CounterErrorStressLevel.Low;
                        scoringvalue = eScoringValue.Low;
                        severityLevel = eSeverityLevel.Fatal;
                    }

                    return true;
                }

                return false;
            }

            info = null;

            switch (eStressLevel)
            {
                // Low clears weight, both threshold infos and the severity level. ResetStressLevel
                // re-enters _lockObject, which Monitor allows on the same thread, so calling it
                // from inside UpdateSeverityWeight's lock does not block.
                case CounterErrorStressLevel.Low:
                    {
                        ResetStressLevel();
                    }

                    break;

                case CounterErrorStressLevel.Mid:
                    {
                        // First, reset the High severity
                        info = GetThresholdInfo(eSeverityLevel.Error);
                        // The error info is cleared first so a counter dropping from High to Mid
                        // does not keep reporting an error crossing.
                        if (info != null && info.ThresholdStatus != ThresholdStatus.NoStress)
                        {
                            info.Reset();
                        }

                        info = GetThresholdInfo(eSeverityLevel.Warning);

                        if (info != null)
                        {
                            if (stressDescriptor.MidValue != null &&
                                stressDescriptor.MidValue.Enabled == true)
                            {
                                // The warning info is updated from the descriptor's MidValue, and
                                // the resulting load value becomes the counter's weight.
                                info.Update(this, stressDescriptor.MidValue, true, definedOnGuid);
                                severityLevel = eSeverityLevel.Warning;
                                loadValue = info.LoadValue;
                            }
                            else
                            {
                                // Reset the severity, let the counter be calculated according to General Settings
                                info.Reset();
                            }
                        }
                    }

                    break;

                case CounterErrorStressLevel.High:
                    {
                        info = GetThresholdInfo(eSeverityLevel.Error);
                        if (info != null)
                        {
                            // The error info is updated only when a HighValue is configured and
                            // enabled; otherwise it is cleared. The warning info is not touched in
                            // this case.
                            if (stressDescriptor.HighValue != null &&
                                stressDescriptor.HighValue.Enabled == true)
                            {
                                info.Update(this, stressDescriptor.HighValue, true, definedOnGuid);
                                severityLevel = eSeverityLevel.Error;
                                loadValue = info.LoadValue;
                            }
                            else
                            {
                                // Reset the severity, let the counter be calculated according to General Settings
                                info.Reset();
                            }
                        }
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Compares the current value, not the scaled value checked in UpdateSeverityWeight,
        /// against a per-table, per-column limit taken from the column-limit configuration service.
        /// </summary>
        private bool IsFaultyThreshold(out bool isReverseSignificant)
        {
            // An exact type match is used, so only ReverseSeverityPerfCounter itself counts as
            // reverse and a class derived from it does not.
            var isReverseThreshold = this.GetType() == typeof(ReverseSeverityPerfCounter);
            float currentValue = this.GetPropertyValue(CounterProperties.CurrentValue, fCurrentValue);

            isReverseSignificant = false;

            var columnsLimitConfigurationComponent = ServiceDirector.GetService<IColumnsLimitConfigurationComponent>();
            // The key is built from TableName and CounterName, so both must be set by Init before
            // this runs.
            var configurationItemKey = ColumnLimitConfigElement.GetColumnLimitKey(this.TableName, this.CounterName);
            columnsLimitConfigurationComponent.Objects.TryGetValue(configurationItemKey, out ColumnsLimitConfigurationItemModel configurationItemModel);

            if (configurationItemModel != null)
            {
                // A limit of zero or less never triggers the normal rule. Example: limit 0, value
                // 5 fails here, and also fails the reverse rule because 5 is not below 0.
                if (currentValue >= configurationItemModel.Limit && configurationItemModel.Limit > 0)
                {
                    return true;
                }

                // The reverse rule holds only while the counter is already at Error severity. It
                // then reports the value falling below the limit through isReverseSignificant.
                if (isReverseThreshold && currentValue < configurationItemModel.Limit && SeverityLevel == eSeverityLevel.Error)
                {
                    isReverseSignificant = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes severity, load weight and scoring from the latest statistics and the record's
        /// stress settings, then raises a change notification when load or scoring differ from
        /// before.
        /// </summary>
        public virtual void UpdateSeverityWeight(SeverityUpdateReason reason)
        {
            var record = Record;

            // Records with stress disabled keep whatever severity state the counter already has.
            if (record?.IsStressDisabled == true)
            {
                return;
            }

            int iLoadValue = 0;
            eSeverityLevel eSeverityLevel = eSeverityLevel.Fatal;
            eScoringValue oldScoringValue = eScoringValue.NA;

            eScoringValue newScoringValue = eScoringValue.NA;
            int newLoad = 0;
            lock (_lockObject)
            {
                // The old weight and scoring are captured under the same lock as the update, so
                // the change test after the lock compares consistent snapshots.
                iLoadValue = _iSeverityWeight;
                oldScoringValue = ScoringValue;

                CounterStressDescriptor stressDescriptor = GetCounterStressDescriptor(out _, out paTreeContainerEntityRecord definedOn);
                // An empty string is passed on as the defining folder when the settings are not
                // defined on a specific folder.
                string definedOnGuid = string.Empty;

                if (definedOn != null)
                {
                    definedOnGuid = definedOn.oGuid.ToString();
                }

                // The statistic named by the descriptor's SeverityBy is checked; a selector with
                // no match falls back to the average over the history.
                float valueToCheck = GetPropertyValue(stressDescriptor.SeverityBy, fAvarageInHistory);

                // right now the divide factor was defined only for 'Memory usage' column. we shouldn't divide in the value of the column displays.
                if (paintStyle != null && paintStyle.HasDevideFactor && EditThresholdFactor == 0)
                {
                    valueToCheck /= (float)paintStyle.DevideFactor;
                }

                // Threshold values must go through the threshold calculation
                if (ValueFactorForThresholdCalculation > 0)
                {
                    valueToCheck *= (float)ValueFactorForThresholdCalculation;
                }

                if (!ProcessStressDescriptor(stressDescriptor, definedOnGuid, valueToCheck, out newLoad, out eSeverityLevel, out newScoringValue))
                {
                    // On the regular path scoring defaults to Low, severity stays Fatal and load
                    // stays 0 unless a threshold info reports InStress.
                    newScoringValue = eScoringValue.Low;

                    // First check warnings
                    ICounterThresholdInfo info = GetThresholdInfo(eSeverityLevel.Warning);

                    if (info != null)
                    {
                        info.Update(this, stressDescriptor.MidValue, valueToCheck, definedOnGuid);

                        if (info.ThresholdStatus == ThresholdStatus.InStress)
                        {
                            eSeverityLevel = info.SeverityType;
                            newLoad = info.LoadValue;
                            newScoringValue = eScoringValue.Mid;
                        }
                    }

                    // Then errors
                    info = GetThresholdInfo(eSeverityLevel.Error);

                    if (info != null)
                    {
                        info.Update(this, stressDescriptor.HighValue, valueToCheck, definedOnGuid);

                        if (info.ThresholdStatus == ThresholdStatus.InStress)
                        {
                            eSeverityLevel = info.SeverityType;
                            newLoad = info.LoadValue;
                            newScoringValue = eScoringValue.High;
                        }
                    }
                }

                // Severity, weight and scoring are all written inside the lock, so readers that
                // take _lockObject never see a mix of old and new values.
                SeverityLevel = eSeverityLevel;
                _iSeverityWeight = newLoad;
                ScoringValue = newScoringValue;
            }

            // The notification is raised outside _lockObject, so record handlers run without
            // holding it. It is skipped when neither load nor scoring changed, even if the
            // severity level did.
            if (iLoadValue != newLoad || oldScoringValue != newScoringValue)
            {
                if (Record != null)
                {
                    CounterSeverityChangedEventArgs oEventArgs = new CounterSeverityChangedEventArgs();

                    oEventArgs.Counter = this;
                    oEventArgs.OldScoringValue = oldScoringValue;
                    oEventArgs.NewScoringValue = newScoringValue;
                    oEventArgs.OldLoadValue = iLoadValue;
                    oEventArgs.NewLoadValue = newLoad;
                    oEventArgs.Reason = reason;

                    NotifySeverityChanged(oEventArgs);
                }
            }
        }

        protected virtual void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        {
            // Record is copied to a local first so a concurrent OnDisposing that clears it cannot
            // cause a null call between the check and the call.
            var record = Record;
            if (record != null)
            {
                record.OnSeverityChanged(e);
            }
        }

        protected virtual CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited, out paTreeContainerEntityRecord definedOn)
        {
            isInherited = false;
            definedOn = null;

            CachedCounterStressSettings cachedStressSettings = GetStressSettingsFromCache();

            // Without cached settings, including when there is no record, a fresh default
            // descriptor is returned with isInherited false and no defining folder.
            if (cachedStressSettings == null)
            {
                return new CounterStressDescriptor();
            }

            isInherited = cachedStressSettings.Inherited;
            definedOn = cachedStressSettings.DefinedOnFolder;

            return cachedStressSettings.StressDescriptor;
        }

        protected CachedCounterStressSettings GetStressSettingsFromCache()
        {
            var record = Record;
            if (record == null)
            {
                return null;
            }

            // The record also refreshes _cachedFilter through the out parameter, and
            // GetRecordFilter later reuses that value.
            return record.GetStressDescriptor(CounterName, out _cachedFilter);
        }

        private void ResetScore()
        {
            // Scoring is kept separate from ResetStressLevel, which does not touch it. Reset and
            // OnDisposing therefore call both.
            lock (_lockObject)
            {
                ScoringValue = eScoringValue.NA;
            }
        }

        /// <summary>
        /// Clears the load weight, resets any threshold info not already at NoStress, and sets
        /// severity to Fatal, the level this class treats as unstressed.
        /// </summary>
        public void ResetStressLevel()
        {
            lock (_lockObject)
            {
                _iSeverityWeight = 0;

                ICounterThresholdInfo info = GetThresholdInfo(eSeverityLevel.Warning);

                if (info != null && info.ThresholdStatus != ThresholdStatus.NoStress)
                {
                    info.Reset();
                }

                info = GetThresholdInfo(eSeverityLevel.Error);

                if (info != null && info.ThresholdStatus != ThresholdStatus.NoStress)
                {
                    info.Reset();
                }

                SeverityLevel = eSeverityLevel.Fatal;
            }
        }

        /// <summary>
        /// Returns number that describing comporison of two values.
        /// </summary>
        public virtual int CompareThrsholdValue(double value, double threshold)
        {
            // Uses double.CompareTo, so the result is negative, zero or positive. Example: value
            // 90 against threshold 80 is positive.
            return value.CompareTo(threshold);
        }

        public virtual bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            // A value equal to the threshold counts as crossed for normal counters;
            // ReverseSeverityPerfCounter overrides this.
            return CompareThrsholdValue(value, threshold) >= 0;
        }

        public virtual StressedCounterInfo GetCounterThresholdInfo()
        {
            // With severity at Fatal or any other level without an info, the helper returns null.
            ICounterThresholdInfo info = GetThresholdInfo(SeverityLevel);
            return CreateCounterThresholdInfoInternal(info);
        }

        /// <summary>
        /// Helper method that has been to be used only for simulation purposes.
        /// </summary>
        /// <returns>Simulated counter threshold info. </returns>
        public virtual StressedCounterInfo GetSimulatedCounterThresholdInfo(paRecord record = null)
        {
            // Always reports the error threshold info. The record argument is used only when this
            // counter has no Record of its own.
            ICounterThresholdInfo info = GetThresholdInfo(eSeverityLevel.Error);
            return CreateCounterThresholdInfoInternal(info, record);
        }

        private StressedCounterInfo CreateCounterThresholdInfoInternal(ICounterThresholdInfo info, paRecord record = null)
        {
            // The counter's own Record takes precedence over the passed record.
            paRecord rec = Record == null ? record : Record;

            // Together with the next check, this returns null whenever the info is null or no
            // record is available, so the code below can use both freely.
            if (info == null && rec != null)
            {
                return null;
            }

            if (rec == null)
            {
                return null;
            }

            // The column's header and descriptions come from the schema entry for the record's
            // entity table and this counter name.
            ZalriVioFieldDescriptor oField = ZalriVioSchemaFactory.Schema[ZalriVioSchema.EntityTypeToAssociatedTableName(rec.EntityType), CounterName];

            StressedCounterInfo result = new StressedCounterInfo();

            result.CounterName = CounterName;
            result.CounterDescription = oField.Header;
            result.TableName = TableName;
            // An empty problem description falls back to the field's general description.
            result.ProblemDescription = oField.ProblemDescription.IsNullOrEmpty() ? oField.Description : oField.ProblemDescription;
            result.CountersForThreshhold = null;
            result.CrossedValue = info.CrossedValue;
            result.FormatedCrossedValue = FormatValue(info.CrossedValue);
            result.CurrentValue = FormatValue(info.ValueWhenCrossed);
            result.dValue = info.ValueWhenCrossed;
            result.CrossTimestamp = info.CrossTimestamp;
            result.LoadValue = info.LoadValue;
            result.SeverityType = info.SeverityType;
            result.SettingsFolderGuid = info.SettingsLocation;
            result.RecordFilter = GetRecordFilter();
            result.TotalWeight = GetCurentRecordSeverity();
            result.Tag = Tag;

            return result;
        }

        public StressedCounterInfo GetCounterWithoutThresholdInfo()
        {
            // A freshly created info that has never been updated is used, so the crossing fields
            // are whatever CounterThresholdInfo starts with, while record, filter and weight data
            // are still filled in.
            CounterThresholdInfo info = new CounterThresholdInfo(SeverityLevel);
            return CreateCounterThresholdInfoInternal(info);
        }

        private string GetRecordFilter()
        {
            // An empty cached filter is not treated as cached, so the record is asked again on
            // each call until it returns a non-empty filter.
            if (!string.IsNullOrEmpty(_cachedFilter))
            {
                return _cachedFilter;
            }

            paRecord r = Record;
            if (r == null)
            {
                return string.Empty;
            }

            return _cachedFilter = r.GetFilter();
        }

        private int GetCurentRecordSeverity()
        {
            paRecord r = Record;
            if (r == null)
            {
                return 0;
            }

            return r.StressLoadValue;
        }

        private string FormatValue(double value)
        {
            // Disabled or faulted counters show their Tag text instead of a formatted number.
            if (this.IsDisabled() || this.IsFaulted())
            {
                return Tag;
            }
            // The formatter is chosen by the paint style's FormatterName from the shared formatter
            // dictionary.
            return ConsoleSchemaFactory.CountersFormatterDictionary[paintStyle.FormatterName].FormatValue(this, value);
        }

        private void ResetPerfCounter()
        {
            // All accumulated statistics, the history queue, the last trimmed sample and the
            // max-in-history tracking return to a blank state.
            _fAvarageInHistory = _fAvarageValue = _fMaxInHistory = _fMaxValue = _fMinValue = 0f;
            LastValue = null;
            _History = new Queue<HistoryValue>();
            ResetTag();
            _oLastRemovedFromQueue = null;
            maxInHistRef = new MaxInHistoryRef();

            sampleSize = 0;
            lastSignificantAVG = 0f;
        }

        protected virtual void ResetTag()
        {
            Tag = PerfData.NA.Tag;
        }

        public virtual void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {
            // Record is assigned first, before the base initialization and before any schema or
            // configuration lookups.
            Record = context.Record;
            base.Init(behavior);
            CounterName = fieldDescriptor.Name;
            TableName = fieldDescriptor.TableName;
            CounterDescriptor counterDescriptor = fieldDescriptor.GetCounterDescriptor();
            if (counterDescriptor != null)
            {
                // Both factors keep their zero defaults when the field has no counter descriptor,
                // which turns off scaling and keeps the DevideFactor division active.
                ValueFactorForThresholdCalculation = counterDescriptor.ValueForThresholdCalculationFactor;
                EditThresholdFactor = counterDescriptor.EditTresholdFactor;
            }

            if (fieldDescriptor.IsAuxilaryField)
            {
                var tableSchema = ZalriVioSchemaFactory.Schema[fieldDescriptor.TableName];
                // Auxiliary fields of an auxiliary table are reported under the table's alias
                // rather than its own name.
                if (tableSchema.IsAuxClass)
                {
                    TableName = tableSchema.Alias;
                }
            }

            var settingsWithScoringCounters = fieldDescriptor.Settings.GetValueAs<ScoringUpdateConfiguration>("ScoringUpdateConfiguration");

            if (settingsWithScoringCounters != null)
            {
                ScoringCounters = settingsWithScoringCounters.ScoreColumns;
            }

            // Runs after CounterName and TableName are set, because the column-limit key is built
            // from them.
            if (IsFaultyThreshold(out bool isReverseSignificant) && isReverseSignificant)
            {
                SeverityLevel = eSeverityLevel.Error;
            }

            // A counter that is itself a configurable stress counter, or that feeds a configurable
            // stress column, is kept out of the general stress level.
            ShouldAffectGeneralStress = !_isCounfigurableStressCounter && !fieldDescriptor.IsAffectConfigurableStressColumn;
        }

        /// <summary>
        /// Update the value of counter according to given one.
        /// </summary>
        /// <param name="fValue">The new value</param>
        /// <returns>return <c>true</c> if redraw is required</returns>
        public override bool UpdateValue(float fValue, ITimeProvider timeProvider)
        {
            // UpdateValueInternal reports which statistics changed through flags; no flags means
            // nothing changed and no redraw is needed.
            PropertyChangeFlags eFlags = UpdateValueInternal(fValue, fCriticalValueDelta, timeProvider);

            if (eFlags == 0)
            {
                return false;
            }

            // A redraw is requested only when the statistic being displayed changed. Example: with
            // DisplayBy Avg_of_Current, a change that sets only the Value flag returns false.
            switch (paintStyle.DisplayBy)
            {
                case CounterProperties.Avg_of_Current:
                    return (eFlags & PropertyChangeFlags.Average) != 0;
                case CounterProperties.Max_of_Current:
                    return (eFlags & PropertyChangeFlags.Maximum) != 0;
                default:
                    return (eFlags & PropertyChangeFlags.Value) != 0;
            }
        }

        internal virtual void Reset(PerfData oPerf)
        {
            // The old scoring and load are captured before any reset so the notification can
            // report the transition.
            var eventArgs = new CounterSeverityChangedEventArgs();
            eventArgs.OldScoringValue = ScoringValue;
            eventArgs.OldLoadValue = _iSeverityWeight;

            ResetPerfCounter();

            eventArgs.NewLoadValue = 0;
            eventArgs.NewScoringValue = eScoringValue.NA;
            eventArgs.Reason = SeverityUpdateReason.ValueChanged;
            eventArgs.Counter = this;
            ResetStressLevel();
            ResetScore();
            // The notification is raised on every reset, even if the old values were already 0 and
            // NA. It only reaches a listener when Record is set.
            NotifySeverityChanged(eventArgs);
        }

        /// <summary>
        /// Update the counter.
        /// </summary>
        /// <remarks>
        /// This method should be called from the GUI thread.
        /// </remarks>
        /// <param name="oPerf"></param>
        public bool Update(PerfData oPerf)
        {
            // Locking the instance serializes history changes with GetGraphPoints, which takes the
            // same lock. Severity updates reached from here then take _lockObject, so the lock
            // order is the instance first, then _lockObject.
            lock (this)
            {
                // PerfData.Reset is a sentinel instance compared by reference that clears the
                // whole counter.
                if (oPerf == PerfData.Reset)
                {
                    Reset(oPerf);
                    return true;
                }
                else if (oPerf == null)
                {
                    return UpdateTag(oPerf);
                }
                else if (oPerf.LastValue == null)
                {
                    // A sample without a value is ignored when the counter is at zero. Otherwise
                    // it is treated as a zero reading so the drop is recorded.
                    if (fCurrentValue == 0)
                    // there are situations were we call update with an object with no last value. we can safel ignore it if the current value is 0.
                    {
                        return UpdateTag(oPerf);
                    }

                    oPerf.LastValue = new HistoryValue(0);
                }

                // A sample no different from the last one only refreshes the history statistics.
                // Severity is recomputed if they changed, and false is returned because no new
                // point was added.
                if (oPerf.LastValue.IsInsignificant(LastValue, 0))
                {
                    if (UpdateHistoryStatistics(oPerf))
                    {
                        OnUpdateValue();
                    }

                    return false;
                }

                paRecord rec = Record;
                if (rec != null && rec.InformationSourceTimeSkew != 0)
                {
                    // The source's time skew, in seconds, is added to the sample time before
                    // storing it, so history timestamps follow the local clock.
                    oPerf.LastValue.TimeStamp = oPerf.LastValue.TimeStamp.AddSeconds(rec.InformationSourceTimeSkew);
                }

                LastValue = oPerf.LastValue;

                UpdateHistoryStatistics(oPerf);

                _History.Enqueue(LastValue);

                // The history keeps at most _iHistoryLength samples spanning at most
                // _iHistoryLength times the slot length. Example: 60 samples with 2-second slots
                // gives a 120-second window before the newest sample.
                DateTime dtCutIfBeyond = LastValue.TimeStamp.Subtract(new TimeSpan(0, 0, _iHistoryLength * CounterRenderer.GeneralSettings.iGraphSlotInSeconds));

                HistoryValue first = _History.Peek();

                while (_History.Count > _iHistoryLength || first.TimeStamp.ToUniversalTime() < dtCutIfBeyond.ToUniversalTime())
                {
                    // The last sample trimmed off is kept so GetGraphPoints can extend the line
                    // from the left edge.
                    _oLastRemovedFromQueue = _History.Dequeue();
                    first = _History.Peek();
                }

                OnUpdateValue();
                return true;
            }
        }

        public override int CompareTo(object obj)
        {
            float compareToPlaceHolder = 0;

            // Another PerfCounter is compared by its committed value and other PerfData by its
            // current value. Any other object uses 0.
            if (obj is PerfCounter)
            {
                compareToPlaceHolder = ((PerfCounter)obj).commitedValue;
            }
            else if (obj is PerfData)
            {
                compareToPlaceHolder = ((PerfData)obj).fCurrentValue;
            }

            var otherValue = GetObjectCurrentValueForCompareOnly(obj, compareToPlaceHolder, true);
            return GetObjectCurrentValueForCompareOnly(this, commitedValue, true).CompareTo(otherValue);
        }

        public override IComparable GetComparableValue()
        {
            // Uses the value frozen by OnBeforeCommit, so the ordering stays the same between
            // commits even while live values change.
            return GetObjectCurrentValueForCompareOnly(this, commitedValue, true);
        }

        /// <summary>
        /// Gets the diagram points.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        public virtual PointF[] GetGraphPoints(RectangleF diagram)
        {
            float fBottom = diagram.Height;
            float fScale = this.MaxScale;

            // A zero scale falls back to the history maximum. If that is also zero, a flat line
            // along the bottom is drawn.
            if (fScale == 0)
            {
                fScale = this.fMaxInHistory;
            }

            if (fScale == 0)
            {
                return new PointF[]
                           {
                               new PointF(0, fBottom), new PointF(diagram.Width, fBottom)
                           };
            }

            // max should be peek in the graph
            float fGraphHeight = (float)diagram.Height * .75f;

            float fYFactor = fGraphHeight / fScale;

            // A zero history length or slot length would divide by zero in the x factor, so a flat
            // bottom line is drawn instead.
            if (_iHistoryLength == 0)
            {
                return new PointF[]
                           {
                               new PointF(0, fBottom), new PointF(diagram.Width, fBottom)
                           };
            }

            int iGraphSlotInSeconds = CounterRenderer.GeneralSettings.iGraphSlotInSeconds;

            if (iGraphSlotInSeconds == 0)
            {
                return new PointF[]
                           {
                               new PointF(0, fBottom), new PointF(diagram.Width, fBottom)
                           };
            }

            // Pixels per second across the full history window. Example: width 300 with 60 slots
            // of 2 seconds gives 2.5 pixels per second.
            float fXFactor = (float)diagram.Width / (_iHistoryLength * iGraphSlotInSeconds);
            DateTime dtNow = DateTime.Now;
            DateTime dtLeftMost = dtNow.Subtract(new TimeSpan(0, 0, iGraphSlotInSeconds * _iHistoryLength));
            DateTime dtLastPointDate;
            PointF[] points;
            int iRightCount = 0;

            lock (this)
            {
                // Chooses the time at x = 0. An empty history uses the window start. A sample
                // older than the window start, or a previously trimmed sample, also uses the
                // window start or that sample's time and reserves one extra leading point.
                // Otherwise the oldest sample's time is used.
                if (_History.Count == 0)
                {
                    dtLastPointDate = dtLeftMost;
                }
                else
                {
                    DateTime dtFirst = _History.Peek().TimeStamp;
                    if (dtLeftMost > dtFirst)
                    {
                        dtLastPointDate = dtLeftMost;
                        iRightCount = 1;
                    }
                    else if (_oLastRemovedFromQueue != null)
                    {
                        dtLastPointDate = dtLeftMost > _oLastRemovedFromQueue.TimeStamp ? dtLeftMost : this._oLastRemovedFromQueue.TimeStamp;
                        iRightCount = 1;
                    }
                    else
                    {
                        dtLastPointDate = dtFirst;
                        iRightCount = 0;
                    }
                }

                // The array holds every history sample, one trailing point for the present and the
                // optional leading point.
                points = new PointF[_History.Count + 1 + iRightCount];

                int iCounter = iRightCount;

                int positionInBounds = -1;

                HistoryValue prev = null;
                HistoryValue pointInBounds = null;

                foreach (HistoryValue item in _History)
                {
                    // Samples before the left-edge time get a negative x and are not placed. The
                    // newest of them is kept as prev for the interpolation below.
                    float iX = (float)item.TimeStamp.Subtract(dtLastPointDate).TotalSeconds * fXFactor;
                    if (iX >= 0)
                    {
                        if (positionInBounds < 0)
                        {
                            positionInBounds = iCounter;
                            pointInBounds = item;
                        }

                        points[iCounter] = new PointF(iX, fBottom - Math.Min(fYFactor * item.Value, fGraphHeight));
                    }
                    else
                    {
                        prev = item;
                        // If a sample goes out of bounds after one was found in bounds, the search
                        // for the first in-bounds sample starts over.
                        if (pointInBounds != null)
                        {
                            positionInBounds = -1;
                            pointInBounds = null;
                        }
                    }

                    iCounter += 1;
                }

                float iRightMostX = (float)dtNow.Subtract(dtLastPointDate).TotalSeconds * fXFactor;
                // A present time beyond the window is clamped to the right edge.
                if (iRightMostX > diagram.Width)
                {
                    iRightMostX = diagram.Width;
                }
                else if (iRightMostX < 0)
                {
                    iRightMostX = diagram.Width;
                    int gapSeconds = _iHistoryLength * iGraphSlotInSeconds;
                    dtNow = dtLastPointDate.AddSeconds(gapSeconds);
                }

                // The trailing point repeats the last value, or zero if there is none, at the
                // present time.
                float iPastLastValue = LastValue != null ? LastValue.Value : 0;
                points[_History.Count + iRightCount] = new PointF(iRightMostX, fBottom - Math.Min(fYFactor * iPastLastValue, fGraphHeight));

                // When no sample fell inside the diagram, the trailing point acts as the first
                // in-bounds point.
                if (pointInBounds == null)
                {
                    HistoryValue tmpHistoryValue = new HistoryValue(iPastLastValue);
                    tmpHistoryValue.TimeStamp = dtNow;
                    pointInBounds = tmpHistoryValue;
                    positionInBounds = _History.Count + iRightCount;
                }

                // Slots before the first in-bounds point are filled by a straight line through
                // prev and that point, spaced evenly from x = 0.
                if (positionInBounds > 0)
                {
                    float dSlope = 0;

                    if (prev == null)
                    {
                        // Without an out-of-bounds sample, the last trimmed sample is used.
                        // Without either, the slope stays 0 and the line is flat.
                        prev = this._oLastRemovedFromQueue;
                    }

                    if (prev == null)
                    {
                        prev = pointInBounds;
                    }
                    else
                    {
                        float iPointInBoundsXPosition = (float)pointInBounds.TimeStamp.Subtract(prev.TimeStamp).TotalSeconds * fXFactor;
                        dSlope = ((pointInBounds.Value - prev.Value) * fYFactor) / iPointInBoundsXPosition;
                    }

                    float iDirectPointsX = (float)pointInBounds.TimeStamp.Subtract(dtLastPointDate).TotalSeconds * fXFactor;
                    float iDirectXCoperate = iDirectPointsX / positionInBounds;

                    for (int count = 0; count < positionInBounds; count++)
                    {
                        // Example: in-bounds value 10 at x = 50, prev value 6 twenty pixels
                        // earlier, y factor 2 gives slope 0.4. With two slots spaced 25 apart, the
                        // heights are 0 and 10.
                        float linePoint = (pointInBounds.Value * fYFactor) - (dSlope * (iDirectPointsX - (count * iDirectXCoperate)));

                        points[count] = new PointF(count * iDirectXCoperate, fBottom - Math.Min(linePoint, fGraphHeight));
                    }

                    // Remove points which are out of bounds.
                    float diagramWidth = diagram.Width;
                    PointF pBottom = new PointF(0, fBottom);
                    // Any point left of 0 or right of the width is replaced by the previous valid
                    // point, starting from the bottom-left corner, so the line never leaves the
                    // diagram.
                    for (int i = 0; i < points.Length; i++)
                    {
                        PointF pCurrent = points[i];
                        if (pCurrent.X < 0 || pCurrent.X > diagramWidth)
                        {
                            points[i] = pBottom;
                        }
                        else
                        {
                            pBottom = pCurrent;
                        }
                    }
                }
            }

            return points;
        }

        public void Dispose()
        {
            // Any exception thrown while releasing stress state is swallowed, so disposing never
            // throws.
            try
            {
                OnDisposing();
            }
            catch (Exception)
            {
                // ignore;
            }
        }

        public virtual bool HasMoreInfo()
        {
            eSeverityLevel severityLevel = this.SeverityLevel;
            // Only Warning and Error have threshold details to show; Fatal and other levels report
            // none.
            return severityLevel == eSeverityLevel.Error || severityLevel == eSeverityLevel.Warning;
        }

        public PerfData ToPerfData()
        {
            // Only the last value, tag and summary statistics are carried over. The history queue,
            // thresholds and record are not.
            PerfData minimalCounter = new PerfData();

            minimalCounter.LastValue = this.LastValue;
            minimalCounter.Tag = this.Tag;
            minimalCounter.fMaxInHistory = this.fMaxInHistory;
            minimalCounter.fMaxValue = this.fMaxValue;
            minimalCounter.fMinValue = this.fMinValue;
            minimalCounter.fAvarageValue = this.fAvarageValue;
            minimalCounter.fAvarageInHistory = this.fAvarageInHistory;

            return minimalCounter;
        }

        public void OnBeforeCommit()
        {
            // Freezes the displayed value for sorting by CompareTo and GetComparableValue until
            // the next commit.
            commitedValue = DisplayValue;
        }

        protected override void OnUpdateValue()
        {
            // Every accepted value change re-evaluates severity, which may raise a severity change
            // notification.
            UpdateSeverityWeight(SeverityUpdateReason.ValueChanged);
        }

        protected virtual void OnDisposing()
        {
            ResetStressLevel();
            ResetScore();
            // Clearing Record makes later notifications, stress lookups and filter lookups do
            // nothing or return defaults.
            Record = null;
        }

        private float GetPropertyValue(CounterProperties eProp, float fDefault)
        {
            return GetPropertyValue(eProp, fDefault, this);
        }

        public float GetPropertyValue(CounterProperties eProp, float fDefault, PerfData perfData)
        {
            // Maps a statistic selector to the matching field of the given PerfData; a selector
            // with no case here returns fDefault.
            switch (eProp)
            {
                case CounterProperties.CurrentValue:
                    return perfData.fCurrentValue;
                case CounterProperties.Max_of_Peek:
                    return perfData.fMaxValue;
                case CounterProperties.Minimum:
                    return perfData.fMinValue;
                case CounterProperties.Max_of_Current:
                    return perfData.fMaxInHistory;
                case CounterProperties.Avarage:
                    return perfData.fAvarageValue;
                case CounterProperties.Avg_of_Current:
                    return perfData.fAvarageInHistory;
            }

            return fDefault;
        }
    }

    public class ReverseSeverityPerfCounter : PerfCounter
    {
        #region Methods

        public ReverseSeverityPerfCounter()
        {
        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            // Reverse counters are crossed only when the value is strictly below the threshold.
            // Example: 80 against 80 does not count.
            return CompareThrsholdValue(value, threshold) < 0;
        }
        #endregion
    }

    public class TimeSpanPerfCounter : PerfCounter
    {
        public TimeSpanPerfCounter()
            : base()
        {
            // The resolution is set after the base constructor has already created both threshold
            // infos.
            TimeSpanResolution = TimeSpanResolution.Milliseconds;
        }
    }
}
