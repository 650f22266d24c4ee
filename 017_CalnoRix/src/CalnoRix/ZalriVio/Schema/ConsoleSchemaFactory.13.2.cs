using System.Security;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
  /// <summary>
  /// Builds the default counter descriptors for the console: how each counter is drawn, how it is
  /// formatted, and its warning and critical levels. Each counter is configured completely before
  /// it is added, and the `counter` variable is then reused for the next one.
  /// </summary>
  public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
  {
    /// <summary>
    /// Returns a new collection on every call, so callers can change it without affecting later
    /// calls. The counters are added in the order listed, one entry per name.
    /// </summary>
    private CounterDescriptorCollection GeneralCounters()
    {
      CounterDescriptorCollection counters = new CounterDescriptorCollection();
      CounterDescriptor counter = null;

      counter = new CounterDescriptor("FreeSpace");
        counter.PaintStyle.DisplayType = eCounterDisplayType.AsProgressWithValue;
        counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
        counter.PaintStyle.MaxScale = -17;
        counter.PaintStyle.MinScale = 10;
        counter.PaintStyle.NumberFormat = "Bytes";
        // Threshold values for this counter are edited in MemorySize.MEGA units, while the display
        // format is "Bytes". The ApplyThreshold values are therefore written as multiples of MB.
        counter.EditTresholdFactor = MemorySize.MEGA;
        CounterStressDescriptor s = counter.StressDescriptorEx.Default;
        s.SeverityBy = CounterProperties.EntityIndex;
        // For free space the critical value, 200 * MB, is smaller than the warning value, 500 *
        // MB. Less free space is the worse state here, the reverse of IOPS, where the critical
        // value is the larger one.
        ApplyThreshold(s.HighValue, true, 200 * ByteUnitScale, 2);
        ApplyThreshold(s.MidValue, true, 500 * ByteUnitScale, 1);
      counters.Add(counter);



      counter = new CounterDescriptor("SDRSOutstandingWriteRequests");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_2 = counter.StressDescriptorEx.Default;
      s_2.SeverityBy = CounterProperties.EntityIndex;
      // The last argument is 0 on both calls here, while most counters pass 2 for high and 1 for
      // mid. SDRSOutstandingReadRequests and the read and write IOPS counters share this pattern.
      ApplyThreshold(s_2.HighValue, true, 5, 0);
      ApplyThreshold(s_2.MidValue, true, 1, 0);
      counters.Add(counter);


      counter = new CounterDescriptor("WriteLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0 ms";
      CounterStressDescriptor s_3 = counter.StressDescriptorEx.Default;
      s_3.SeverityBy = CounterProperties.EntityIndex;
      // These direct assignments come before the ApplyThreshold calls, so any field that ApplyThreshold
      // also writes ends up with the ApplyThreshold value. Change the numbers here and in the calls
      // together, 15 and 20, or the two will disagree.
      s_3.MidValue.Threshold = 15;
      s_3.MidValue.LoadValue = 0;
      s_3.HighValue.Threshold = 20; 
      s_3.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_3.HighValue, true, 20, 2);
      ApplyThreshold(s_3.MidValue, true, 15, 1);

      counters.Add(counter);



      counter = new CounterDescriptor("IOPS");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_4 = counter.StressDescriptorEx.Default;
      s_4.SeverityBy = CounterProperties.EntityIndex;
      ApplyThreshold(s_4.HighValue, true, 2000, 2);
      ApplyThreshold(s_4.MidValue, true, 1000, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("WriteIOPS");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_5 = counter.StressDescriptorEx.Default;
      s_5.SeverityBy = CounterProperties.EntityIndex;
      s_5.ErrStressLevel = CounterErrorStressLevel.OK;
      // Error readings map to OK, and both levels are enabled at 1000 and 2000 with a last
      // argument of 0.
      ApplyThreshold(s_5.HighValue, true, 2000, 0);
      ApplyThreshold(s_5.MidValue, true, 1000, 0);
      counters.Add(counter);

      counter = new CounterDescriptor("WriteRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0 KB/s";
      CounterStressDescriptor s_6 = counter.StressDescriptorEx.Default;
      s_6.SeverityBy = CounterProperties.EntityIndex;
      s_6.ErrStressLevel = CounterErrorStressLevel.OK;
      // Both levels are passed false with a value of 0. This pattern is used by every rate,
      // throughput and outstanding-IO counter that has no thresholds.
      ApplyThreshold(s_6.HighValue, false, 0, 2);
      ApplyThreshold(s_6.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("ActiveTime");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsProgressWithValue;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      // In .NET custom formats the backslash makes % a literal character, so a reading of 12 shows
      // as "12%". An unescaped % would multiply by 100 and show "1200%". Keep the escape on every
      // percentage counter below.
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_7 = counter.StressDescriptorEx.Default;
      s_7.SeverityBy = CounterProperties.EntityIndex;
      // ActiveTime is drawn as a progress bar with a literal %. The critical level is 10 and the
      // warning level 5, so a higher value is worse.
      ApplyThreshold(s_7.HighValue, true, 10, 2);
      ApplyThreshold(s_7.MidValue, true, 5, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("MaxQueueDepth");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_8 = counter.StressDescriptorEx.Default;
      s_8.SeverityBy = CounterProperties.EntityIndex;
      ApplyThreshold(s_8.HighValue, false, 0, 2);
      ApplyThreshold(s_8.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("ReadRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0 KB/s";
      CounterStressDescriptor s_9 = counter.StressDescriptorEx.Default;
      s_9.SeverityBy = CounterProperties.EntityIndex;
      s_9.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_9.HighValue, false, 0, 2);
      ApplyThreshold(s_9.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("SDRSOutstandingReadRequests");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_10 = counter.StressDescriptorEx.Default;
      s_10.SeverityBy = CounterProperties.EntityIndex;
      ApplyThreshold(s_10.HighValue, true, 5, 0);
      ApplyThreshold(s_10.MidValue, true, 1, 0);
      counters.Add(counter);

      counter = new CounterDescriptor("ReadLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0 ms";
      CounterStressDescriptor s_11 = counter.StressDescriptorEx.Default;
      s_11.SeverityBy = CounterProperties.EntityIndex;
      // Same pattern as WriteLatency, with 17 and 22 here. The direct thresholds and the
      // ApplyThreshold values must match.
      s_11.MidValue.Threshold = 17;
      s_11.HighValue.Threshold = 22;
      s_11.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_11.HighValue, true, 22, 2);
      ApplyThreshold(s_11.MidValue, true, 17, 1);

      counters.Add(counter);

      counter = new CounterDescriptor("ReadIOPS");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.MaxScale = 0;
      counter.PaintStyle.MinScale = 10;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_12 = counter.StressDescriptorEx.Default;
      s_12.SeverityBy = CounterProperties.EntityIndex;
      s_12.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_12.HighValue, true, 2000, 0);
      ApplyThreshold(s_12.MidValue, true, 1000, 0);
      counters.Add(counter);

      counter = new CounterDescriptor("FreeSpacePercentage");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsProgressWithValue;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      // Both scale bounds are 100 here, unlike the 0 and 10 used by most counters above. This
      // counter's values are percentages.
      counter.PaintStyle.MaxScale = 100;
      counter.PaintStyle.MinScale = 100;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_13 = counter.StressDescriptorEx.Default;
      s_13.SeverityBy = CounterProperties.EntityIndex;
      // Same direction as FreeSpace: 5% is the critical level and 10% the warning level. Swapping
      // the two would raise a warning before the critical state instead of after it.
      ApplyThreshold(s_13.HighValue, true, 5, 2);
      ApplyThreshold(s_13.MidValue, true, 10, 1);
      counters.Add(counter);

      // From here on MaxScale and MinScale are not set, so these counters keep the descriptor's
      // default scale.
      counter = new CounterDescriptor("vSANCongestions");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_14 = counter.StressDescriptorEx.Default;
      s_14.SeverityBy = CounterProperties.EntityIndex;
      // DurationInSeconds is 0 and TimeUnits is None on both levels, so the level is applied to
      // each sample as it arrives, with no hold-time qualifier. The same settings appear on the
      // hit-rate and write-buffer percentage counters.
      s_14.MidValue.DurationInSeconds = 0;
      s_14.MidValue.TimeUnits = TimeUnits.None;
      s_14.HighValue.DurationInSeconds = 0;
      s_14.HighValue.TimeUnits = TimeUnits.None;
      s_14.NAStressLevel = CounterErrorStressLevel.OK;
      s_14.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_14.HighValue, true, 30, 2);
      ApplyThreshold(s_14.MidValue, true, 10, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANOutstandingIO");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_15 = counter.StressDescriptorEx.Default;
      s_15.SeverityBy = CounterProperties.EntityIndex;
      s_15.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_15.HighValue, false, 0, 2);
      ApplyThreshold(s_15.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANCacheHitIOPS");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_16 = counter.StressDescriptorEx.Default;
      s_16.SeverityBy = CounterProperties.EntityIndex;
      s_16.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_16.HighValue, false, 0, 2);
      ApplyThreshold(s_16.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANCacheHitRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsProgressWithValue;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_17 = counter.StressDescriptorEx.Default;
      s_17.SeverityBy = CounterProperties.EntityIndex;
      s_17.MidValue.DurationInSeconds = 0;
      s_17.MidValue.TimeUnits = TimeUnits.None;
      s_17.HighValue.DurationInSeconds = 0;
      s_17.HighValue.TimeUnits = TimeUnits.None;
      s_17.NAStressLevel = CounterErrorStressLevel.OK;
      s_17.ErrStressLevel = CounterErrorStressLevel.OK;
      // HighValue is 25 and MidValue 35, so a lower hit rate is the worse state. Both calls pass
      // false and a last argument of 0.
      ApplyThreshold(s_17.HighValue, false, 25, 0);
      ApplyThreshold(s_17.MidValue, false, 35, 0);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANInboundIOThroughput");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      // "#0.##" shows at most two decimals and drops trailing zeros, so 3.456 shows as "3.46 Mbps"
      // and 3.5 as "3.5 Mbps".
      counter.PaintStyle.NumberFormat = "#0.## Mbps";
      CounterStressDescriptor s_18 = counter.StressDescriptorEx.Default;
      s_18.SeverityBy = CounterProperties.EntityIndex;
      s_18.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_18.HighValue, false, 0, 2);
      ApplyThreshold(s_18.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANOutboundIOThroughput");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0.## Mbps";
      CounterStressDescriptor s_19 = counter.StressDescriptorEx.Default;
      s_19.SeverityBy = CounterProperties.EntityIndex;
      s_19.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_19.HighValue, false, 0, 2);
      ApplyThreshold(s_19.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANInboundPacketsPerSecond");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_20 = counter.StressDescriptorEx.Default;
      s_20.SeverityBy = CounterProperties.EntityIndex;
      s_20.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_20.HighValue, false, 0, 2);
      ApplyThreshold(s_20.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANOutboundPacketsPerSecond");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0";
      CounterStressDescriptor s_21 = counter.StressDescriptorEx.Default;
      s_21.SeverityBy = CounterProperties.EntityIndex;
      s_21.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_21.HighValue, false, 0, 2);
      ApplyThreshold(s_21.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANInboundPacketLossRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_22 = counter.StressDescriptorEx.Default;
      s_22.SeverityBy = CounterProperties.EntityIndex;
      // Only HighValue gets the zero duration here. MidValue keeps its default because it is
      // disabled below.
      s_22.HighValue.DurationInSeconds = 0;
      s_22.HighValue.TimeUnits = TimeUnits.None;
      s_22.NAStressLevel = CounterErrorStressLevel.OK;
      // The packet-loss counters are the only ones that map a counter error to Err instead of OK,
      // so a failed reading shows as an error. A missing reading, set by NAStressLevel, still
      // shows as OK.
      s_22.ErrStressLevel = CounterErrorStressLevel.Err;
      // Only the HighValue level is enabled, at 1%. MidValue is switched off, so there is no
      // warning stage for packet loss.
      ApplyThreshold(s_22.HighValue, true, 1, 2);
      ApplyThreshold(s_22.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("vSANOutboundPacketLossRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_23 = counter.StressDescriptorEx.Default;
      s_23.SeverityBy = CounterProperties.EntityIndex;
      s_23.HighValue.DurationInSeconds = 0;
      s_23.HighValue.TimeUnits = TimeUnits.None;
      s_23.NAStressLevel = CounterErrorStressLevel.OK;
      s_23.ErrStressLevel = CounterErrorStressLevel.Err;
      // Mirrors the inbound packet-loss counter: errors map to Err, only the high level is enabled
      // at 1%, and the mid level is off.
      ApplyThreshold(s_23.HighValue, true, 1, 2);
      ApplyThreshold(s_23.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("ReadCacheReadLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0.## ms";
      // The raw reading is scaled by this factor before the "#0.## ms" format is applied, so it
      // must match the unit the counter actually reports. If the factor is a divisor, 2500 shows
      // as "2.5 ms". The same factor is used on the three write-buffer and cache latency counters
      // that follow.
      counter.PaintStyle.DevideFactor = 1000;
      CounterStressDescriptor s_24 = counter.StressDescriptorEx.Default;
      s_24.SeverityBy = CounterProperties.EntityIndex;
      // DisableThresholds runs before ApplyThreshold, so whatever the two ApplyThreshold calls write is
      // applied afterwards. Moving this call below them changes the result.
      s_24.DisableThresholds();
      s_24.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_24.HighValue, false, 0, 2);
      ApplyThreshold(s_24.MidValue, false, 0, 1);
      counters.Add(counter);

      // Unlike the other three latency counters in this group, ErrStressLevel is not set here, so
      // a counter error uses the descriptor default.
      counter = new CounterDescriptor("ReadCacheWriteLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0.## ms";
      counter.PaintStyle.DevideFactor = 1000;
      CounterStressDescriptor s_25 = counter.StressDescriptorEx.Default;
      s_25.SeverityBy = CounterProperties.EntityIndex;
      ApplyThreshold(s_25.HighValue, false, 0, 2);
      ApplyThreshold(s_25.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("WriteBufferReadLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0.## ms";
      counter.PaintStyle.DevideFactor = 1000;
      CounterStressDescriptor s_26 = counter.StressDescriptorEx.Default;
      s_26.SeverityBy = CounterProperties.EntityIndex;
      s_26.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_26.HighValue, false, 0, 2);
      ApplyThreshold(s_26.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("WriteBufferWriteLatency");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0.## ms";
      counter.PaintStyle.DevideFactor = 1000;
      CounterStressDescriptor s_27 = counter.StressDescriptorEx.Default;
      s_27.SeverityBy = CounterProperties.EntityIndex;
      s_27.ErrStressLevel = CounterErrorStressLevel.OK;
      ApplyThreshold(s_27.HighValue, false, 0, 2);
      ApplyThreshold(s_27.MidValue, false, 0, 1);
      counters.Add(counter);

      counter = new CounterDescriptor("ReadCacheHitRate");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_28 = counter.StressDescriptorEx.Default;
      s_28.SeverityBy = CounterProperties.EntityIndex;
      s_28.MidValue.DurationInSeconds = 0;
      s_28.MidValue.TimeUnits = TimeUnits.None;
      s_28.HighValue.DurationInSeconds = 0;
      s_28.HighValue.TimeUnits = TimeUnits.None;
      s_28.NAStressLevel = CounterErrorStressLevel.OK;
      s_28.ErrStressLevel = CounterErrorStressLevel.OK;
      // As with vSANCacheHitRate, the cut-offs run downward: 75 for HighValue and 95 for MidValue.
      // The second argument is false for both, so this differs from the levels enabled with true
      // above.
      ApplyThreshold(s_28.HighValue, false, 75, 0);
      ApplyThreshold(s_28.MidValue, false, 95, 0);
      counters.Add(counter);

      counter = new CounterDescriptor("WriteBufferMinFreePercentage");
      counter.PaintStyle.DisplayType = eCounterDisplayType.AsNumber;
      counter.PaintStyle.DisplayBy = CounterProperties.EntityIndex;
      counter.PaintStyle.NumberFormat = "#0\\%";
      CounterStressDescriptor s_29 = counter.StressDescriptorEx.Default;
      s_29.SeverityBy = CounterProperties.EntityIndex;
      s_29.MidValue.DurationInSeconds = 0;
      s_29.MidValue.TimeUnits = TimeUnits.None;
      s_29.HighValue.DurationInSeconds = 0;
      s_29.HighValue.TimeUnits = TimeUnits.None;
      s_29.NAStressLevel = CounterErrorStressLevel.OK;
      s_29.ErrStressLevel = CounterErrorStressLevel.OK;
      // WriteBufferMinFreePercentage has its high level at 10 and its mid level at 30, so a lower
      // free percentage is worse. The display format is a plain number with a literal %, not a
      // progress bar.
      ApplyThreshold(s_29.HighValue, true, 10, 2);
      ApplyThreshold(s_29.MidValue, true, 30, 1);
      counters.Add(counter);

      // Every counter above is added exactly once, and each name appears only once in the
      // collection.
      return counters;
    }
  }
}
