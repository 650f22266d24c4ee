using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Schema Factory for ZalriVio console
    /// </summary>
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Counters

        /// <summary>
        /// Builds the descriptors for the storage and virtual SAN counters. Every block follows the
        /// same order: create the descriptor, set its paint style, fetch its default stress
        /// descriptor, set severity and thresholds, then add it to the result. Each block is
        /// independent, so a counter can be added or removed without touching the others.
        /// </summary>
        private CounterDescriptorCollection BuildCounterDescriptors4()
        {
             // One collection per call. The descriptors added below belong only to this instance.
             CounterDescriptorCollection result = new CounterDescriptorCollection();
            // Reused for every counter. Each block must assign a new CounterDescriptor before
            // changing any property, or it would overwrite the previous counter that is already in
            // the collection.
            CounterDescriptor newDescriptor = null;


            // FreeSpace
            newDescriptor = new CounterDescriptor("FreeSpace");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Dynamic;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            // FreeSpace is the only counter here with a negative MaxScale. It is paired with
            // MinScale 10 and the "Bytes" format, so changes here also affect how the byte values
            // are scaled.
            newDescriptor.PaintStyle.MaxScale = -17;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "Bytes";
            // Threshold edits for this counter are scaled by MemorySize.MEGA, unlike the unitless
            // counters below.
            newDescriptor.EditTresholdFactor = MemorySize.MEGA;
            // Must be fetched again from the descriptor just created. Reusing the previous block's
            // stress descriptor would change the wrong counter.
            CounterStressDescriptor newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // Less free space is worse here, so the high level gets the smaller amount: 200 units
            // of ByteUnitScale against 500 for the mid level. Keep HighValue below MidValue when
            // changing either one.
            ApplyThreshold(newStressDescriptor.HighValue, true, 200u * ByteUnitScale, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 500u * ByteUnitScale, 1);
            result.Add(newDescriptor);

            // SDRSOutstandingWriteRequests
            newDescriptor = new CounterDescriptor("SDRSOutstandingWriteRequests");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            // The "#0" custom format rounds to a whole number, so 2.6 outstanding requests shows
            // as "3".
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // The high level (5) sits above the mid level (1), so any request still outstanding
            // reaches the mid level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 5, 0);
            ApplyThreshold(newStressDescriptor.MidValue, true, 1, 0);
            result.Add(newDescriptor);

            // WriteLatency
            newDescriptor = new CounterDescriptor("WriteLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            // The "#0 ms" format rounds to whole milliseconds, so 15.6 shows as "16 ms". The value
            // is compared against the thresholds, not the rounded text.
            newDescriptor.PaintStyle.NumberFormat = "#0 ms";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // These direct assignments repeat the numbers that ApplyThreshold passes below (15 and
            // 20). Change both places together so the two stay equal.
            newStressDescriptor.MidValue.Threshold = 15;
            newStressDescriptor.MidValue.LoadValue = 0;
            newStressDescriptor.HighValue.Threshold = 20;
            // An error reading this counter is shown at normal severity rather than raised as
            // stress.
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // For latency, higher is worse: 20 for the high level and 15 for the mid level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 20, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 15, 1);
            result.Add(newDescriptor);

            // IOPS
            newDescriptor = new CounterDescriptor("IOPS");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // Total IOPS use a high level of 2000 and a mid level of 1000. The last argument here
            // differs from the WriteIOPS and ReadIOPS blocks, which pass 0.
            ApplyThreshold(newStressDescriptor.HighValue, true, 2000, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 1000, 1);
            result.Add(newDescriptor);

            // WriteIOPS
            newDescriptor = new CounterDescriptor("WriteIOPS");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, true, 2000, 0);
            ApplyThreshold(newStressDescriptor.MidValue, true, 1000, 0);
            result.Add(newDescriptor);

            // WriteRate
            newDescriptor = new CounterDescriptor("WriteRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // Passed with the flag false and a value of 0. The same pattern appears below for
            // every counter that only displays without a threshold.
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // ActiveTime
            newDescriptor = new CounterDescriptor("ActiveTime");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Dynamic;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            // In a .NET custom format, the escaped "\%" is a literal percent sign, so the value is
            // not multiplied by 100: 42 shows as "42%". An unescaped % would show 42 as "4200%".
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // ActiveTime uses low percentages: 10 for the high level and 5 for the mid level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 10, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 5, 1);
            result.Add(newDescriptor);

            // MaxQueueDepth
            newDescriptor = new CounterDescriptor("MaxQueueDepth");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // ReadRate
            newDescriptor = new CounterDescriptor("ReadRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // SDRSOutstandingReadRequests
            newDescriptor = new CounterDescriptor("SDRSOutstandingReadRequests");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            ApplyThreshold(newStressDescriptor.HighValue, true, 5, 0);
            ApplyThreshold(newStressDescriptor.MidValue, true, 1, 0);
            result.Add(newDescriptor);

            // ReadLatency
            newDescriptor = new CounterDescriptor("ReadLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0 ms";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // Repeats the 17 and 22 passed to ApplyThreshold below. Both places must change
            // together.
            newStressDescriptor.MidValue.Threshold = 17;
            newStressDescriptor.HighValue.Threshold = 22;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, true, 22, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 17, 1);
            result.Add(newDescriptor);

            // ReadIOPS
            newDescriptor = new CounterDescriptor("ReadIOPS");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.MaxScale = 0;
            newDescriptor.PaintStyle.MinScale = 10;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // Same 2000 and 1000 levels as WriteIOPS, so read and write IOPS color alike.
            ApplyThreshold(newStressDescriptor.HighValue, true, 2000, 0);
            ApplyThreshold(newStressDescriptor.MidValue, true, 1000, 0);
            result.Add(newDescriptor);

            // FreeSpacePercentage
            newDescriptor = new CounterDescriptor("FreeSpacePercentage");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Dynamic;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            // MaxScale and MinScale are both 100 here, a fixed scale for a 0 to 100 percentage,
            // unlike the 0 and 10 used by the other counters.
            newDescriptor.PaintStyle.MaxScale = 100;
            newDescriptor.PaintStyle.MinScale = 100;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // Less free space is worse, so the high level is 5% and the mid level 10%. At 7% the
            // value passes the mid level but not the high level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 5, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 10, 1);
            result.Add(newDescriptor);

            // vSANCongestions
            newDescriptor = new CounterDescriptor("vSANCongestions");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            // No MaxScale or MinScale is set from here on, so the vSAN and cache counters keep the
            // PaintStyle defaults.
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // A duration of 0 seconds is set on both levels before the thresholds are applied.
            newStressDescriptor.MidValue.DurationInSeconds = 0;
            newStressDescriptor.MidValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            // A missing value (NA) and an error are both shown at normal severity.
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // Congestion uses 30 for the high level and 10 for the mid level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 30, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 10, 1);
            result.Add(newDescriptor);

            // vSANOutstandingIO
            newDescriptor = new CounterDescriptor("vSANOutstandingIO");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANCacheHitIOPS
            newDescriptor = new CounterDescriptor("vSANCacheHitIOPS");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANCacheHitRate
            newDescriptor = new CounterDescriptor("vSANCacheHitRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Dynamic;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.MidValue.DurationInSeconds = 0;
            newStressDescriptor.MidValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // For hit rate, lower is worse: 25 is set on the high level and 35 on the mid level.
            // Both are passed with the flag false, so keep that order if the flag is turned on.
            ApplyThreshold(newStressDescriptor.HighValue, false, 25, 0);
            ApplyThreshold(newStressDescriptor.MidValue, false, 35, 0);
            result.Add(newDescriptor);

            // vSANInboundIOThroughput
            newDescriptor = new CounterDescriptor("vSANInboundIOThroughput");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            // The "#0.##" format keeps up to two decimals and drops trailing zeros: 12.345 shows
            // as "12.35 Mbps" and 3 as "3 Mbps".
            newDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANOutboundIOThroughput
            newDescriptor = new CounterDescriptor("vSANOutboundIOThroughput");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANInboundPacketsPerSecond
            newDescriptor = new CounterDescriptor("vSANInboundPacketsPerSecond");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANOutboundPacketsPerSecond
            newDescriptor = new CounterDescriptor("vSANOutboundPacketsPerSecond");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANInboundPacketLossRate
            newDescriptor = new CounterDescriptor("vSANInboundPacketLossRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            // Unlike the other counters, a read error on packet loss is shown at high severity,
            // while a missing value stays normal.
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.High;
            // Only the high level is active, at 1%. The mid level is passed with the flag false,
            // so a loss of 1 or more goes straight to the high level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 1, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // vSANOutboundPacketLossRate
            newDescriptor = new CounterDescriptor("vSANOutboundPacketLossRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            // Matches the inbound loss counter so that both directions are shown the same way.
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.High;
            ApplyThreshold(newStressDescriptor.HighValue, true, 1, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // ReadCacheReadLatency
            newDescriptor = new CounterDescriptor("ReadCacheReadLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0.## ms";
            // The raw value is divided by 1000 before it is formatted. A raw 2500 shows as "2.5
            // ms", and 1234 shows as "1.23 ms".
            newDescriptor.PaintStyle.DevideFactor = 1000;
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            // DisableThresholds is called before the two ApplyThreshold calls, so those calls come
            // after it and run on the same stress descriptor.
            newStressDescriptor.DisableThresholds();
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // ReadCacheWriteLatency
            newDescriptor = new CounterDescriptor("ReadCacheWriteLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0.## ms";
            // Same divide-by-1000 scaling as the read-cache read latency. Keep the four cache and
            // buffer latencies alike so they can be compared.
            newDescriptor.PaintStyle.DevideFactor = 1000;
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            // ErrStressLevel is not set here, so this counter keeps the default from
            // StressDescriptorEx.Default, unlike its three related latency counters.
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // WriteBufferReadLatency
            newDescriptor = new CounterDescriptor("WriteBufferReadLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0.## ms";
            newDescriptor.PaintStyle.DevideFactor = 1000;
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // WriteBufferWriteLatency
            newDescriptor = new CounterDescriptor("WriteBufferWriteLatency");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0.## ms";
            newDescriptor.PaintStyle.DevideFactor = 1000;
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(newStressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(newStressDescriptor.MidValue, false, 0, 1);
            result.Add(newDescriptor);

            // ReadCacheHitRate
            newDescriptor = new CounterDescriptor("ReadCacheHitRate");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.MidValue.DurationInSeconds = 0;
            newStressDescriptor.MidValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // Lower is worse: 75 is set on the high level and 95 on the mid level. Both are passed
            // with the flag false.
            ApplyThreshold(newStressDescriptor.HighValue, false, 75, 0);
            ApplyThreshold(newStressDescriptor.MidValue, false, 95, 0);
            result.Add(newDescriptor);

            // WriteBufferMinFreePercentage
            newDescriptor = new CounterDescriptor("WriteBufferMinFreePercentage");
            newDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Static;
            newDescriptor.PaintStyle.DisplayBy = CounterProperties.LoadId;
            newDescriptor.PaintStyle.NumberFormat = "#0\\%";
            newStressDescriptor = newDescriptor.StressDescriptorEx.Default;
            newStressDescriptor.SeverityBy = CounterProperties.LoadId;
            newStressDescriptor.MidValue.DurationInSeconds = 0;
            newStressDescriptor.MidValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.HighValue.DurationInSeconds = 0;
            newStressDescriptor.HighValue.TimeUnits = TimeUnits.Seconds;
            newStressDescriptor.NAStressLevel = CounterErrorStressLevel.OK;
            newStressDescriptor.ErrStressLevel = CounterErrorStressLevel.OK;
            // For minimum free buffer space, lower is worse: 10% is the high level and 30% the mid
            // level. At 20% the value passes only the mid level.
            ApplyThreshold(newStressDescriptor.HighValue, true, 10, 2);
            ApplyThreshold(newStressDescriptor.MidValue, true, 30, 1);
            result.Add(newDescriptor);



        // The returned collection holds every counter in the order it was added above.
        return result;
       }

        #endregion
    }
}
