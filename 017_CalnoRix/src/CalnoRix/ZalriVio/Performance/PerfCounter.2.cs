/*
 * Keeps a performance counter's recent samples and statistics, turns them into a stress severity
 * and score, and draws them as graph points. Init attaches the owning record and the counter and
 * table names and must run before stress evaluation, because settings, notifications and
 * formatting all go through that record. Update takes each new sample, appends it to a
 * time-bounded history queue and calls OnUpdateValue, which runs UpdateSeverityWeight.
 * UpdateSeverityWeight first tries the disabled, faulted and column-limit overrides in
 * UpdateCounterForStressStatus, then the warning and error threshold infos, and reports any change
 * in load or score to the record. History, severity fields and threshold infos are shared state
 * guarded by lock(this).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Performance
{
  public partial class PerfCounter : PerfData
  {
    /// <summary>
    /// Builds the shared NA counter once per type and gives it the same tag as PerfData.NA.
    /// </summary>
    static PerfCounter()
    {
      PerfCounter perfCounter = new PerfCounter();
      perfCounter.Tag = PerfData.NA.Tag;
      PerfCounter.NA = perfCounter;
    }

    public PerfCounter()
      : base(50)
    {
    }

    /// <summary>
    /// Resolved through CounterRenderer on first read and cached; it is never refreshed afterwards.
    /// </summary>
    public CounterPaintStyle paintStyle
    {
      get
      {
        if (this.__paintStyle == null)
          this.__paintStyle = CounterRenderer.GetCounterPaintStyle(this);
        return this.__paintStyle;
      }
    }

    public string CounterName
    {
      get => this._sCounterName;
      protected set => this._sCounterName = value;
    }

    public string TableName
    {
      get => this._sTableName;
      private set => this._sTableName = value;
    }

    public string[] ScoringCounters
    {
      get => this.scoringCounters;
      private set => this.scoringCounters = value;
    }

    private ulong ValueFactorForThresholdCalculation
    {
      get => this._ValueFactorForThresholdCalculation;
      set => this._ValueFactorForThresholdCalculation = value;
    }

    private ulong EditThresholdFactor
    {
      get => this._EditThresholdFactor;
      set => this._EditThresholdFactor = value;
    }

    public Client.Records.paRecord Record
    {
      get => this._paRecord;
      protected set => this._paRecord = value;
    }

    public bool ShouldAffectGeneralStress
    {
      get => this._ShouldAffectGeneralStress;
      private set => this._ShouldAffectGeneralStress = value;
    }

    /// <summary>
    /// An explicit value set through the setter wins over the paint style's MaxScale.
    /// </summary>
    public float MaxScale
    {
      get
      {
        float num = !this.__fMaxScale.HasValue ? this.paintStyle.MaxScale : (float) this.__fMaxScale.Value;
        // A non-positive scale is read as a CounterProperties value and resolved through
        // GetPropertyValue; a value matching no case falls back to fMaxInHistory.
        if ((double) num <= 0.0)
          num = this.GetPropertyValue((CounterProperties) (long) num, this.fMaxInHistory);
        // Raised to at least MinScale and, unless the style ignores it, to the history maximum.
        // Example: explicit 80, MinScale 100, history max 120 gives 120.
        float val1_1 = Math.Max(num, (float) this.paintStyle.MinScale);
        if (!this.paintStyle.IgnoreMaxInHistory)
          val1_1 = Math.Max(val1_1, this.fMaxInHistory);
        return val1_1;
      }
      set => this.__fMaxScale = new float?(value);
    }

    public float DisplayValue => this.GetPropertyValue(this.paintStyle.DisplayBy, this.fCurrentValue);

    public virtual eScoringValue ScoringValue
    {
      get => this._eScoringValue;
      set => this._eScoringValue = value;
    }

    public ICounterThresholdInfo WarningThresholdInfo
    {
      get => this._averageThresholdInfo;
      private set => this._averageThresholdInfo = value;
    }

    public ICounterThresholdInfo ErrorThresholdInfo
    {
      get => this._maxThresholdInfo;
      private set => this._maxThresholdInfo = value;
    }

    public int SeverityWeight => this._iSeverity;

    /// <summary>
    /// Returns only infos that already exist. Severities other than Error and Warning give null.
    /// </summary>
    private ICounterThresholdInfo GetThresholdInfoBySeverity(eSeverityLevel severity)
    {
      switch (severity)
      {
        case eSeverityLevel.Error:
          return this.ErrorThresholdInfo;
        case eSeverityLevel.Warning:
          return this.WarningThresholdInfo;
        default:
          return (ICounterThresholdInfo) null;
      }
    }

    /// <summary>
    /// Creates and stores the info on first request for Error or Warning. Any other severity gives
    /// null.
    /// </summary>
    private ICounterThresholdInfo GetOrCreateThresholdInfoBySeverity(
      eSeverityLevel severity)
    {
      switch (severity)
      {
        case eSeverityLevel.Error:
          ICounterThresholdInfo errorThresholdInfo = this.ErrorThresholdInfo;
          return (ICounterThresholdInfo) (errorThresholdInfo ?? (this.ErrorThresholdInfo = (ICounterThresholdInfo) new CounterThresholdInfo(eSeverityLevel.Error)));
        case eSeverityLevel.Warning:
          ICounterThresholdInfo warningThresholdInfo = this.WarningThresholdInfo;
          return (ICounterThresholdInfo) (warningThresholdInfo ?? (this.WarningThresholdInfo = (ICounterThresholdInfo) new CounterThresholdInfo(eSeverityLevel.Warning)));
        default:
          return (ICounterThresholdInfo) null;
      }
    }

    /// <summary>
    /// Returns true when the outputs are final: a disabled or faulted counter, or one caught by the
    /// column limit. Returns false when the descriptor is null, or when the counter is neither
    /// disabled nor faulted and is not caught by the limit. On false the caller must run the normal
    /// warning and error threshold evaluation itself.
    /// </summary>
    private bool UpdateCounterForStressStatus(
      CounterStressDescriptor stressDescriptor,
      string cachedCounterSettingsId,
      float valueForThresholdComparison,
      out int counterLoadValue,
      out eSeverityLevel severityLevel,
      out eScoringValue scoringResult)
    {
      CounterErrorStressLevel counterErrorStressLevel = CounterErrorStressLevel.NoError;
      counterLoadValue = 0;
      severityLevel = eSeverityLevel.NoIssue;
      scoringResult = eScoringValue.NA;
      if (stressDescriptor == null)
        return false;
      // Disabled and faulted counters take their stress level from the descriptor and then go
      // through the switch below.
      if (this.IsDisabled())
      {
        counterErrorStressLevel = stressDescriptor.NAStressLevel;
        scoringResult = eScoringValue.NA;
      }
      else if (this.IsFaulted())
      {
        counterErrorStressLevel = stressDescriptor.ErrStressLevel;
        scoringResult = eScoringValue.ERR;
      }
      else
      {
        // The column limit overrides thresholds entirely and returns without touching the
        // threshold infos. A reverse-severity hit reports Low with NoIssue rather than High with
        // Error.
        if (this.CheckIfCounterExceedDefaultColumnLimitPerTable(out bool isReverseSeverityPerfCounter))
        {
          if (!isReverseSeverityPerfCounter)
          {
            scoringResult = eScoringValue.High;
            severityLevel = eSeverityLevel.Error;
          }
          else
          {
            scoringResult = eScoringValue.Low;
            severityLevel = eSeverityLevel.NoIssue;
          }
          return true;
        }
        return false;
      }
      ICounterThresholdInfo thresholdInfo1 = (ICounterThresholdInfo) null;
      // NoError clears all stress. ThresholdHigh drops an active error info and drives the warning
      // info when MidValue is enabled. ThresholdHighHigh drives the error info. Any other level
      // leaves the outputs at their defaults, and the load stays 0 unless an info is updated.
      switch (counterErrorStressLevel)
      {
        case CounterErrorStressLevel.NoError:
          this.ResetStressLevel();
          break;
        case CounterErrorStressLevel.ThresholdHigh:
          thresholdInfo1 = this.GetThresholdInfoBySeverity(eSeverityLevel.Error);
          // Only infos whose status is not the zero status are reset.
          if (thresholdInfo1 != null && thresholdInfo1.ThresholdStatus != 0)
            thresholdInfo1.Reset();
          if (stressDescriptor.MidValue != null && stressDescriptor.MidValue.Enabled)
          {
            ICounterThresholdInfo andCreateThresholdInfoBySeverity = this.GetOrCreateThresholdInfoBySeverity(eSeverityLevel.Warning);
            andCreateThresholdInfoBySeverity.Update((PerfData) this, stressDescriptor.MidValue, true, cachedCounterSettingsId);
            severityLevel = eSeverityLevel.Warning;
            counterLoadValue = andCreateThresholdInfoBySeverity.LoadValue;
          }
          else
          {
            thresholdInfo1 = this.GetThresholdInfoBySeverity(eSeverityLevel.Warning);
            if (thresholdInfo1 != null)
              thresholdInfo1.Reset();
          }
          break;
        case CounterErrorStressLevel.ThresholdHighHigh:
          if (stressDescriptor.HighValue != null && stressDescriptor.HighValue.Enabled)
          {
            ICounterThresholdInfo andCreateThresholdInfoBySeverity = this.GetOrCreateThresholdInfoBySeverity(eSeverityLevel.Error);
            andCreateThresholdInfoBySeverity.Update((PerfData) this, stressDescriptor.HighValue, true, cachedCounterSettingsId);
            severityLevel = eSeverityLevel.Error;
            counterLoadValue = andCreateThresholdInfoBySeverity.LoadValue;
          }
          else
          {
            thresholdInfo1 = this.GetThresholdInfoBySeverity(eSeverityLevel.Error);
            if (thresholdInfo1 != null)
              thresholdInfo1.Reset();
          }
          break;
      }
      return true;
    }

    /// <summary>
    /// Looks up a configured limit keyed by table and counter name and compares it with the current
    /// value, not the averaged value used by thresholds. Example: limit 100, value 120 gives true
    /// with the reverse flag false. A ReverseSeverityPerfCounter at value 50 that is already at
    /// Error gives true with the flag set.
    /// </summary>
    private bool CheckIfCounterExceedDefaultColumnLimitPerTable(
      out bool isReverseSeverityPerfCounter)
    {
      // Exact type match, so subclasses of ReverseSeverityPerfCounter do not count.
      bool flag1 = this.GetType() == typeof (ReverseSeverityPerfCounter);
      float valueAs = this.GetPropertyValue(CounterProperties.fCurrentValue, this.fCurrentValue);
      isReverseSeverityPerfCounter = false;
      IColumnsLimitConfigurationComponent limitComponent = ServiceDirector.GetService<IColumnsLimitConfigurationComponent>();
      string columnLimitKey = ColumnLimitConfigElement.GetColumnLimitKey(this.TableName, this.CounterName);
      ColumnsLimitConfigurationItemModel itemModel;
      limitComponent.Objects.TryGetValue(columnLimitKey, out itemModel);
      if (itemModel != null)
      {
        // A limit of 0 never triggers this branch.
        if (valueAs >= itemModel.Limit && itemModel.Limit > 0U)
          return true;
        if (flag1 && valueAs < itemModel.Limit && this.SeverityLevel == eSeverityLevel.Error)
        {
          isReverseSeverityPerfCounter = true;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Recomputes load, severity and score from the current statistics and notifies the record when
    /// load or score changed. Counters whose record has stress disabled are skipped without any
    /// change.
    /// </summary>
    public virtual void UpdateSeverityWeight(
      SeverityUpdateReason reason)
    {
      if (this.Record != null && this.Record.IsStressDisabled)
        return;
      int severityWeight = 0;
      eSeverityLevel eSeverityLevel = eSeverityLevel.NoIssue;
      eScoringValue scoringValueOld = eScoringValue.NA;
      eScoringValue eScoringValueNew = eScoringValue.NA;
      int num1 = 0;
      lock (this)
      {
        // The old values are captured under the same lock as the update, so the comparison after
        // the lock sees a consistent pair.
        severityWeight = this._iSeverity;
        scoringValueOld = this.ScoringValue;
        CounterStressDescriptor stressDescriptor1 = this.GetCounterStressDescriptor(out bool _, out Client.Records.paTreeContainerEntityRecord definedOn);
        string s = string.Empty;
        // The GUID of the folder that defines the settings is passed to the threshold infos as the
        // settings location.
        if (definedOn != null)
          s = definedOn.oGuid.ToString();
        // The descriptor's SeverityBy selects which statistic is compared; an unmatched value
        // falls back to the average in history.
        float propertyValueAs = this.GetPropertyValue(stressDescriptor1.SeverityBy, this.fAvarageInHistory);
        // The divide factor applies only when no edit-threshold factor is set, and a positive
        // value factor is then multiplied in. Example: average 2048, divide factor 1024, both
        // factors 0 gives 2.
        if (this.paintStyle != null && this.paintStyle.HasDevideFactor && this.EditThresholdFactor == 0UL)
          propertyValueAs /= (float) this.paintStyle.DevideFactor;
        if (this.ValueFactorForThresholdCalculation > 0UL)
          propertyValueAs *= (float) this.ValueFactorForThresholdCalculation;
        // On false, the score starts at Low. The warning info is evaluated first and the error
        // info second, so an error in stress overrides the warning's severity, load and score.
        if (!this.UpdateCounterForStressStatus(stressDescriptor1, s, propertyValueAs, out num1, out eSeverityLevel, out eScoringValueNew))
        {
          eScoringValueNew = eScoringValue.Low;
          // An info is created only when its level is enabled. An info that already exists is
          // still updated even when its level is disabled or missing.
          ICounterThresholdInfo counterThresholdInfo1 = stressDescriptor1.MidValue == null || !stressDescriptor1.MidValue.Enabled ? this.GetThresholdInfoBySeverity(eSeverityLevel.Warning) : (ICounterThresholdInfo) this.GetOrCreateThresholdInfoBySeverity(eSeverityLevel.Warning);
          counterThresholdInfo1?.Update((PerfData) this, stressDescriptor1.MidValue, (double) propertyValueAs, s);
          if (counterThresholdInfo1 != null && counterThresholdInfo1.ThresholdStatus == ThresholdStatus.InStress)
          {
            eSeverityLevel = counterThresholdInfo1.SeverityType;
            num1 = counterThresholdInfo1.LoadValue;
            eScoringValueNew = eScoringValue.Mid;
          }
          ICounterThresholdInfo counterThresholdInfo2 = stressDescriptor1.HighValue == null || !stressDescriptor1.HighValue.Enabled ? this.GetThresholdInfoBySeverity(eSeverityLevel.Error) : (ICounterThresholdInfo) this.GetOrCreateThresholdInfoBySeverity(eSeverityLevel.Error);
          counterThresholdInfo2?.Update((PerfData) this, stressDescriptor1.HighValue, (double) propertyValueAs, s);
          if (counterThresholdInfo2 != null && counterThresholdInfo2.ThresholdStatus == ThresholdStatus.InStress)
          {
            eSeverityLevel = counterThresholdInfo2.SeverityType;
            num1 = counterThresholdInfo2.LoadValue;
            eScoringValueNew = eScoringValue.High;
          }
        }
        // These three fields are committed together under the lock.
        this.SeverityLevel = eSeverityLevel;
        this._iSeverity = num1;
        this.ScoringValue = eScoringValueNew;
      }
      // Returns when both load and score are unchanged, or when no record is attached. Otherwise
      // the notification is raised outside this method's lock, though a caller may still hold it.
      if (severityWeight == num1 && scoringValueOld == eScoringValueNew || this.Record == null)
        return;
      CounterSeverityChangedEventArgs e = new CounterSeverityChangedEventArgs();
      e.Counter = this;
      e.OldScoringValue = scoringValueOld;
      e.NewScoringValue = eScoringValueNew;
      e.OldLoadValue = severityWeight;
      e.NewLoadValue = num1;
      e.Reason = reason;
      this.NotifySeverityChanged(e);
    }

    /// <summary>
    /// Forwards to the owning record; without a record the event is dropped.
    /// </summary>
    protected virtual void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
    {
      Client.Records.paRecord record = this.Record;
      if (record == null)
        return;
      record.NotifySeverityChanged(e);
    }

    /// <summary>
    /// Returns an empty descriptor with no folder when the record has no cached settings or no
    /// record is attached.
    /// </summary>
    protected virtual CounterStressDescriptor GetCounterStressDescriptor(
      out bool isInherited,
      out Client.Records.paTreeContainerEntityRecord definedOn)
    {
      isInherited = false;
      definedOn = (Client.Records.paTreeContainerEntityRecord) null;
      CachedCounterStressSettings stressSettingsFromCache = this.GetStressSettingsFromCache();
      if (stressSettingsFromCache == null)
        return new CounterStressDescriptor();
      isInherited = stressSettingsFromCache.Inherited;
      definedOn = stressSettingsFromCache.DefinedOnFolder;
      return stressSettingsFromCache.StressDescriptor;
    }

    /// <summary>
    /// Also writes the record's cache id into _StressSettingsCacheId through the out parameter;
    /// GetCounterFilter later reuses that id.
    /// </summary>
    protected CachedCounterStressSettings GetStressSettingsFromCache()
    {
      Client.Records.paRecord record = this.Record;
      return record == null ? (CachedCounterStressSettings) null : record.GetStresSettings(this.CounterName, out this._StressSettingsCacheId);
    }

    private void ResetScoreForDisableEntity()
    {
      lock (this)
        this.ScoringValue = eScoringValue.NA;
    }

    /// <summary>
    /// Clears the load, resets any active warning and error info, and sets severity to NoIssue.
    /// ScoringValue is left as it is.
    /// </summary>
    public void ResetStressLevel()
    {
      lock (this)
      {
        this._iSeverity = 0;
        ICounterThresholdInfo counterThresholdInfo = this.GetThresholdInfoBySeverity(eSeverityLevel.Warning);
        if (counterThresholdInfo != null && counterThresholdInfo.ThresholdStatus != 0)
          counterThresholdInfo.Reset();
        counterThresholdInfo = this.GetThresholdInfoBySeverity(eSeverityLevel.Error);
        if (counterThresholdInfo != null && counterThresholdInfo.ThresholdStatus != 0)
          counterThresholdInfo.Reset();
        this.SeverityLevel = eSeverityLevel.NoIssue;
      }
    }

    public virtual int CompareThrsholdValue(double value, double threshold) => value.CompareTo(threshold);

    public virtual bool IsValueCrossedThreshold(
      double value,
      double threshold,
      eSeverityLevel severity)
    {
      // Equality counts as crossed. The severity argument is not used here.
      return this.CompareThrsholdValue(value, threshold) >= 0;
    }

    /// <summary>
    /// When the current severity is Warning or Error but has no info yet, a blank info of that
    /// severity is used. For other severities the info is null, so the result is null.
    /// </summary>
    public virtual StressedCounterInfo GetCounterThresholdInfo()
    {
      ICounterThresholdInfo thresholdInfo = this.GetThresholdInfoBySeverity(this.SeverityLevel) ?? (this.SeverityLevel != eSeverityLevel.Warning && this.SeverityLevel != eSeverityLevel.Error ? (ICounterThresholdInfo) null : (ICounterThresholdInfo) new CounterThresholdInfo(this.SeverityLevel));
      return this.GenerateCounterThresholdInfo(thresholdInfo);
    }

    public virtual StressedCounterInfo GetSimulatedCounterThresholdInfo(
      Client.Records.paRecord record = null)
    {
      // Always reports at error level, using a blank error info when none exists. The record
      // argument is used only when this counter has no Record.
      return this.GenerateCounterThresholdInfo(this.GetThresholdInfoBySeverity(eSeverityLevel.Error) ?? (ICounterThresholdInfo) new CounterThresholdInfo(eSeverityLevel.Error), record);
    }

    /// <summary>
    /// Returns null whenever neither this counter's Record nor the argument supplies a record, or
    /// when the info is null. The field is found in the schema by the record's entity-type table
    /// and the counter name.
    /// </summary>
    private StressedCounterInfo GenerateCounterThresholdInfo(
      ICounterThresholdInfo counterThresholdInfo,
      Client.Records.paRecord record = null)
    {
      Client.Records.paRecord paRecord = this.Record == null ? record : this.Record;
      if (counterThresholdInfo == null && paRecord != null)
        return (StressedCounterInfo) null;
      if (paRecord == null)
        return (StressedCounterInfo) null;
      ZalriVioFieldDescriptor field = ZalriVioSchemaFactory.Schema[ZalriVioSchema.EntityTypeToAssociatedTableName(paRecord.EntityType), this.CounterName];
      StressedCounterInfo counterThresholdInfo1 = new StressedCounterInfo();
      counterThresholdInfo1.CounterName = this.CounterName;
      counterThresholdInfo1.CounterDescription = field.Header;
      counterThresholdInfo1.TableName = this.TableName;
      // An empty ProblemDescription falls back to the field's Description.
      counterThresholdInfo1.ProblemDescription = string.IsNullOrEmpty(field.ProblemDescription) ? field.Description : field.ProblemDescription;
      counterThresholdInfo1.CountersForThreshhold = (List<StressedCounterInfo>) null;
      counterThresholdInfo1.CrossedValue = counterThresholdInfo.CrossedValue;
      counterThresholdInfo1.FormatedCrossedValue = this.FormatTheValue(counterThresholdInfo.CrossedValue);
      counterThresholdInfo1.CurrentValue = this.FormatTheValue(counterThresholdInfo.ValueWhenCrossed);
      counterThresholdInfo1.dValue = counterThresholdInfo.ValueWhenCrossed;
      counterThresholdInfo1.CrossTimestamp = counterThresholdInfo.CrossTimestamp;
      counterThresholdInfo1.LoadValue = counterThresholdInfo.LoadValue;
      counterThresholdInfo1.SeverityType = counterThresholdInfo.SeverityType;
      counterThresholdInfo1.SettingsFolderGuid = counterThresholdInfo.SettingsLocation;
      // The filter is the stress-settings cache id, or the record's settings filter if no id is
      // stored yet.
      counterThresholdInfo1.RecordFilter = this.GetCounterFilter();
      counterThresholdInfo1.TotalWeight = this.GetTotalCounterWeight();
      counterThresholdInfo1.Tag = this.Tag;
      return counterThresholdInfo1;
    }

    /// <summary>
    /// Pairs the current severity with a blank threshold info, so the crossed values come from a
    /// fresh CounterThresholdInfo.
    /// </summary>
    public StressedCounterInfo GetCounterWithoutThresholdInfo()
    {
      StressedCounterInfo counterWithoutThresholdInfo = this.GenerateCounterThresholdInfo((ICounterThresholdInfo) new CounterThresholdInfo(this.SeverityLevel));
      return counterWithoutThresholdInfo;
    }

    /// <summary>
    /// The first non-empty id is kept for good. An empty filter from the record is stored too, but
    /// it is asked for again on the next call.
    /// </summary>
    private string GetCounterFilter()
    {
      if (!string.IsNullOrEmpty(this._StressSettingsCacheId))
        return this._StressSettingsCacheId;
      Client.Records.paRecord record = this.Record;
      return record == null ? string.Empty : (this._StressSettingsCacheId = record.GetCacheSettingsFilter());
    }

    private int GetTotalCounterWeight()
    {
      Client.Records.paRecord record = this.Record;
      return record == null ? 0 : record.StressLoadValue;
    }

    /// <summary>
    /// Disabled or faulted counters show their tag instead of a number. Otherwise the formatter
    /// named by the paint style formats the value.
    /// </summary>
    private string FormatTheValue(double val)
    {
      return this.IsDisabled() || this.IsFaulted() ? this.Tag : ConsoleSchemaFactory.CountersFormatterDictionary[this.paintStyle.FormatterName].FormatValue((PerfData) this, val);
    }

    /// <summary>
    /// Clears every statistic, the history queue and the last-removed entry, so the next sample
    /// starts a new history.
    /// </summary>
    private void ResetDataSamples()
    {
      this._fAvarageInHistory = this._fAvarageValue = this._fMaxInHistory = this._fMaxValue = this._fMinValue = 0.0f;
      this.LastValue = (HistoryValue) null;
      this._History = (Queue<HistoryValue>) null;
      this.ResetTag();
      this._oLastRemovedFromQueue = (HistoryValue) null;
      this.maxInHistRef = new PerfData.MaxInHistoryRef();
      this.sampleSize = 0;
      this.lastSignificantAVG = 0.0f;
    }

    protected virtual void ResetTag() => this.Tag = PerfData.NA.Tag;

    /// <summary>
    /// Record is assigned before base.Init runs, and the counter and table names are set right
    /// after it.
    /// </summary>
    public virtual void Init(
      ZalriVioFieldDescriptor fieldDescriptor,
      Client.Records.RecordCacheCreationContext context,
      CounterUpdateBehavior behavior)
    {
      this.Record = context.Record;
      base.Init(behavior);
      this.CounterName = fieldDescriptor.Name;
      this.TableName = fieldDescriptor.TableName;
      // Without a counter descriptor both factors keep their current values.
      CounterDescriptor counterDescriptor = fieldDescriptor.GetCounterDescriptor();
      if (counterDescriptor != null)
      {
        this.ValueFactorForThresholdCalculation = counterDescriptor.ValueForThresholdCalculationFactor;
        this.EditThresholdFactor = counterDescriptor.EditTresholdFactor;
      }
      // Auxiliary fields from an aux class report the table's alias as their table name.
      if (fieldDescriptor.IsAuxilaryField)
      {
        ZalriVioTableSchema zalriVioTableSchema = ZalriVioSchemaFactory.Schema[fieldDescriptor.TableName];
        if (zalriVioTableSchema.IsAuxClass)
          this.TableName = zalriVioTableSchema.Alias;
      }
      if (fieldDescriptor.Settings.GetValueAs<ScoringUpdateConfiguration>("ScoringUpdateConfiguration") is ScoringUpdateConfiguration updateConfiguration)
        this.ScoringCounters = updateConfiguration.ScoreColumns;
      if (this.CheckIfCounterExceedDefaultColumnLimitPerTable(out bool isReverseSeverityPerfCounter) && isReverseSeverityPerfCounter)
        this.SeverityLevel = eSeverityLevel.Error;
      // Counters that are configurable stress counters, or that feed a configurable stress column,
      // are excluded from general stress.
      this.ShouldAffectGeneralStress = !this._isCounfigurableStressCounter && !fieldDescriptor.IsAffectConfigurableStressColumn;
    }

    /// <summary>
    /// Returns true only when the statistic that drives the display changed. Example: a style
    /// displaying by fMaxInHistory reports a change only when the MaxValueUpdate flag is set.
    /// </summary>
    public override bool UpdateValue(float fValue, ITimeProvider timeProvider)
    {
      PerfData.PropertyChangeFlags changeFlags = this.UpdateValueInternal(fValue, this.fCriticalValueDelta, timeProvider);
      if (changeFlags == PerfData.PropertyChangeFlags.None)
        return false;
      switch (this.paintStyle.DisplayBy)
      {
        case CounterProperties.fMaxInHistory:
          return (changeFlags & PerfData.PropertyChangeFlags.MaxValueUpdate) != PerfData.PropertyChangeFlags.None;
        case CounterProperties.fAvarageInHistory:
          return (changeFlags & PerfData.PropertyChangeFlags.MinValueUpdate) != PerfData.PropertyChangeFlags.None;
        default:
          return (changeFlags & PerfData.PropertyChangeFlags.CurrentValueUpdate) != PerfData.PropertyChangeFlags.None;
      }
    }

    /// <summary>
    /// The old score and load are captured before the reset. The record is then told the counter
    /// went to NA with load 0, even if nothing changed before.
    /// </summary>
    internal virtual void KillCounter(PerfData objCounter)
    {
      CounterSeverityChangedEventArgs e = new CounterSeverityChangedEventArgs();
      e.OldScoringValue = this.ScoringValue;
      e.OldLoadValue = this._iSeverity;
      this.ResetDataSamples();
      e.NewLoadValue = 0;
      e.NewScoringValue = eScoringValue.NA;
      e.Reason = SeverityUpdateReason.ValueChanged;
      e.Counter = this;
      this.ResetStressLevel();
      this.ResetScoreForDisableEntity();
      this.NotifySeverityChanged(e);
    }

    /// <summary>
    /// Returns true when the history gained a sample or the counter was reset. Insignificant
    /// samples return false after refreshing the statistics.
    /// </summary>
    public bool Update(PerfData oPerf)
    {
      lock (this)
      {
        if (oPerf == PerfData.Reset)
        {
          // Reset is a sentinel compared by reference and clears the counter completely.
          this.KillCounter(oPerf);
          return true;
        }
        if (oPerf == null)
          return this.UpdateTag(oPerf);
        if (oPerf.LastValue == null)
        {
          // A sample without a value is ignored while the counter reads zero. Otherwise it is
          // treated as a 0 sample, which writes a LastValue onto the caller's object.
          if ((double) this.fCurrentValue == 0.0)
            return this.UpdateTag(oPerf);
          oPerf.LastValue = new HistoryValue(0.0f);
        }
        if (oPerf.LastValue.IsInsignificant(this.LastValue, 0.0f))
        {
          if (this.UpdateHistoryStatistics(oPerf))
            this.OnUpdateValue();
          return false;
        }
        // Shifts the timestamp of the incoming sample object itself by the record's source skew in
        // seconds.
        if (this.Record != null && this.Record.InformationSourceTimeSkew != 0)
          oPerf.LastValue.TimeStamp = oPerf.LastValue.TimeStamp.AddSeconds((double) this.Record.InformationSourceTimeSkew);
        this.LastValue = oPerf.LastValue;
        this.UpdateHistoryStatistics(oPerf);
        if (this._History == null)
          this._History = new Queue<HistoryValue>();
        this._History.Enqueue(this.LastValue);
        // The window spans history length times slot seconds back from the newest sample. Example:
        // 60 slots of 5 s with a newest sample at t=1000 s removes entries older than t=700 s.
        DateTime dateTime = this.LastValue.TimeStamp.Subtract(new TimeSpan(0, 0, this._iHistoryLength * CounterRenderer.GeneralSettings.iGraphSlotInSeconds));
        // Trims by count and by age. The last removed entry is kept so the graph can draw a line
        // in from the left edge.
        while (this._History.Count > this._iHistoryLength || this._History.Peek().TimeStamp.ToUniversalTime() < dateTime.ToUniversalTime())
          this._oLastRemovedFromQueue = this._History.Dequeue();
        // Monitor locks are reentrant, so the lock in UpdateSeverityWeight does not block, and
        // severity notification runs while this lock is held.
        this.OnUpdateValue();
        return true;
      }
    }

    /// <summary>
    /// Uses the committed value of a PerfCounter, so sorting stays stable while samples arrive
    /// between commits. Other PerfData is compared by its current value.
    /// </summary>
    public override int CompareTo(object obj)
    {
      float obj1 = 0.0f;
      if (obj is PerfCounter)
        obj1 = ((PerfCounter) obj).commitedValue;
      else if (obj is PerfData perfData)
        obj1 = perfData.fCurrentValue;
      float valueForCompareOnly1 = this.GetObjectCurrentValueForCompareOnly(obj, obj1, true);
      float valueForCompareOnly2 = this.GetObjectCurrentValueForCompareOnly((object) this, this.commitedValue, true);
      return valueForCompareOnly2.CompareTo(valueForCompareOnly1);
    }

    public override IComparable GetComparableValue() => (IComparable) this.GetObjectCurrentValueForCompareOnly((object) this, this.commitedValue, true);

    /// <summary>
    /// Maps the history into diagram coordinates with time on X and value on Y inverted. A flat
    /// bottom line is returned when there is no scale, no history length or no slot duration.
    /// </summary>
    public virtual PointF[] GetGraphPoints(RectangleF diagram)
    {
      float height = (float) diagram.Height;
      float num1 = this.MaxScale;
      if ((double) num1 == 0.0)
        num1 = this.fMaxInHistory;
      if ((double) num1 == 0.0)
        return new PointF[2]
        {
          new PointF(0.0f, height),
          new PointF(diagram.Width, height)
        };
      // Peaks are capped at 75% of the height. Example: height 200 and scale 50 give a cap of 150
      // px and 3 px per unit.
      float num2 = (float) diagram.Height * 0.75f;
      float num3 = num2 / num1;
      if (this._iHistoryLength == 0)
        return new PointF[2]
        {
          new PointF(0.0f, height),
          new PointF(diagram.Width, height)
        };
      int iGraphSlotInSeconds = CounterRenderer.GeneralSettings.iGraphSlotInSeconds;
      if (iGraphSlotInSeconds == 0)
        return new PointF[2]
        {
          new PointF(0.0f, height),
          new PointF(diagram.Width, height)
        };
      // Pixels per second. Example: width 300 over 60 slots of 5 s gives 1 px/s.
      float num4 = (float) diagram.Width / (float) (this._iHistoryLength * iGraphSlotInSeconds);
      DateTime now = DateTime.Now;
      DateTime dateTime1 = now.Subtract(new TimeSpan(0, 0, iGraphSlotInSeconds * this._iHistoryLength));
      PointF[] points;
      int val2 = 0;
      DateTime dateTime3;
      lock (this)
      {
        if (this._History == null)
          this._History = new Queue<HistoryValue>();
        // The origin is the window start, the later of the window start and the last removed
        // sample, or the oldest sample. The first two cases reserve slot 0 for a leading point.
        if (this._History.Count == 0)
        {
          dateTime3 = dateTime1;
        }
        else
        {
          DateTime timeStamp = this._History.Peek().TimeStamp;
          if (dateTime1 > timeStamp)
          {
            dateTime3 = dateTime1;
            val2 = 1;
          }
          else if (this._oLastRemovedFromQueue != null)
          {
            dateTime3 = dateTime1 <= this._oLastRemovedFromQueue.TimeStamp ? this._oLastRemovedFromQueue.TimeStamp : dateTime1;
            val2 = 1;
          }
          else
            dateTime3 = timeStamp;
        }
        // One slot per history entry, one for the current value, and the optional leading slot.
        points = new PointF[this._History.Count + 1 + val2];
        int index = val2;
        int val1_1 = -1;
        HistoryValue historyValue1 = (HistoryValue) null;
        HistoryValue historyValue2 = (HistoryValue) null;
        // Samples before the origin keep the default point. The latest of them is remembered as
        // the interpolation start, and it also clears any visible sample found before it.
        foreach (HistoryValue historyValue3 in this._History)
        {
          float val1_2 = (float) historyValue3.TimeStamp.Subtract(dateTime3).TotalSeconds * num4;
          if ((double) val1_2 >= 0.0)
          {
            if (val1_1 < 0)
            {
              val1_1 = index;
              historyValue2 = historyValue3;
            }
            points[index] = new PointF(val1_2, height - Math.Min(num3 * historyValue3.Value, num2));
          }
          else
          {
            historyValue1 = historyValue3;
            if (historyValue2 != null)
            {
              val1_1 = -1;
              historyValue2 = (HistoryValue) null;
            }
          }
          ++index;
        }
        // The final point sits at now, clamped to the width. If now falls before the origin it
        // moves to the right edge, and now is shifted to the origin plus the window.
        float val1_3 = (float) now.Subtract(dateTime3).TotalSeconds * num4;
        if ((double) val1_3 > (double) diagram.Width)
          val1_3 = (float) diagram.Width;
        else if ((double) val1_3 < 0.0)
        {
          val1_3 = (float) diagram.Width;
          int num5 = this._iHistoryLength * iGraphSlotInSeconds;
          now = dateTime3.AddSeconds((double) num5);
        }
        float num6 = this.LastValue?.Value ?? 0.0f;
        points[this._History.Count + val2] = new PointF(val1_3, height - Math.Min(num3 * num6, num2));
        // With no visible sample, the final point serves as the first visible one.
        if (historyValue2 == null)
        {
          HistoryValue historyValue4 = new HistoryValue(num6);
          historyValue4.TimeStamp = now;
          historyValue2 = historyValue4;
          val1_1 = this._History.Count + val2;
        }
        // Slots before the first visible point are filled along a line ending at that point. The
        // slope comes from the last earlier sample, or from the last removed one, and is flat when
        // neither exists.
        if (val1_1 > 0)
        {
          float num5 = 0.0f;
          if (historyValue1 == null)
            historyValue1 = this._oLastRemovedFromQueue;
          if (historyValue1 == null)
            historyValue1 = historyValue2;
          else
            num5 = (float) (((double) historyValue2.Value - (double) historyValue1.Value) * (double) num3) / ((float) historyValue2.TimeStamp.Subtract(historyValue1.TimeStamp).TotalSeconds * num4);
          float num9 = (float) historyValue2.TimeStamp.Subtract(dateTime3).TotalSeconds * num4;
          // Filled slots are spaced evenly from x=0 to the first visible x.
          float num7 = num9 / (float) val1_1;
          for (int index1 = 0; index1 < val1_1; ++index1)
          {
            float num8 = (float) historyValue2.Value * num3 - num5 * (num9 - (float) index1 * num7);
            points[index1] = new PointF((float) index1 * num7, height - Math.Min(num8, num2));
          }
          float width = (float) diagram.Width;
          PointF p2 = new PointF(0.0f, height);
          // Any point outside 0..width is replaced by the last in-range point before it, or by the
          // bottom-left corner, so the polyline stays inside the diagram. This clamping runs only
          // when leading slots were filled.
          for (int index2 = 0; index2 < points.Length; ++index2)
          {
            PointF point = points[index2];
            if ((double) point.X >= 0.0 && (double) point.X <= (double) width)
              p2 = point;
            else
              points[index2] = p2;
          }
        }
      }
      return points;
    }

    /// <summary>
    /// Exceptions from OnDisposing are swallowed, so disposal never throws.
    /// </summary>
    public void Dispose()
    {
      try
      {
        this.OnDisposing();
      }
      catch (Exception)
      {
      }
    }

    public virtual bool HasMoreInfo()
    {
      eSeverityLevel severityLevel = this.SeverityLevel;
      return severityLevel == eSeverityLevel.Error || severityLevel == eSeverityLevel.Warning;
    }

    /// <summary>
    /// Copies the statistics into a new PerfData. LastValue is the same object, not a copy.
    /// </summary>
    public PerfData ToPerfData() => new PerfData()
    {
      LastValue = this.LastValue,
      Tag = this.Tag,
      fMaxInHistory = this.fMaxInHistory,
      fMaxValue = this.fMaxValue,
      fMinValue = this.fMinValue,
      fAvarageValue = this.fAvarageValue,
      fAvarageInHistory = this.fAvarageInHistory
    };

    /// <summary>
    /// Snapshots the display value that CompareTo and GetComparableValue use.
    /// </summary>
    public void OnBeforeCommit() => this.commitedValue = this.DisplayValue;

    /// <summary>
    /// Every accepted sample triggers a severity recomputation.
    /// </summary>
    protected override void OnUpdateValue() => this.UpdateSeverityWeight(SeverityUpdateReason.ValueChanged);

    /// <summary>
    /// The record is detached after the reset, so later notifications are dropped.
    /// </summary>
    protected virtual void OnDisposing()
    {
      this.ResetStressLevel();
      this.ResetScoreForDisableEntity();
      this.Record = (Client.Records.paRecord) null;
    }

    private float GetPropertyValue(CounterProperties eProp, float fDefault) => this.GetPropertyValue(eProp, fDefault, (PerfData) this);

    /// <summary>
    /// Maps a CounterProperties value to the matching statistic of perfData. Values with no case
    /// return fDefault.
    /// </summary>
    public float GetPropertyValue(
      CounterProperties eProp,
      float fDefault,
      PerfData perfData)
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
        default:
          return fDefault;
      }
    }
  }
}
