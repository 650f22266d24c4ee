/*
 * Builds the table of display and alert settings for the console's counters and returns it as a
 * new CounterDescriptorCollection. For each counter name, a block creates a CounterDescriptor and
 * fills its PaintStyle with a display type, a DisplayBy link, scale limits and a number format or
 * named formatter. The block then sets the descriptor's Default stress descriptor in one of three
 * ways: by writing its mid and high Threshold fields, by calling ApplyThreshold on each level, or
 * by calling DisableThresholds. Every block ends by adding its descriptor, so the collection holds
 * the 38 descriptors in source order.
 */
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Runs straight through with no branching or input, so each call returns a fresh
        /// collection with the same contents. Two locals are reused from block to block. A new
        /// block must reassign counterDescriptor first and then fetch its own stress descriptor
        /// before writing any threshold. Otherwise the writes land on the previous counter's
        /// settings.
        /// </summary>
        private CounterDescriptorCollection GetCounterDescriptorCollection()
        {
            // Starts empty. Nothing else is added apart from the Add call that closes each block
            // below, so the returned contents are exactly the descriptors built here.
            CounterDescriptorCollection _CounterDescriptorCollection = new CounterDescriptorCollection();
            // Shared by every block. It is valid only between its assignment and the Add call that
            // ends that block.
            CounterDescriptor counterDescriptor = null;
            // Points at the Default stress descriptor of the counter being built. Blocks that only
            // disable thresholds call DisableThresholds directly and leave this variable stale, so
            // it must be reassigned before any later use.
            CounterStressDescriptor stressDescriptor = null;
            // Active memory is shown as a gauge bar in bytes, with a scale that has no upper
            // bound.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.ActiveMemory);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.ActiveMemory;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            // Unlike the digit patterns used further down, this format is a word and not a .NET
            // numeric pattern. The same word is used for every byte-sized counter in this method.
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // Fetches the Default stress entry of the descriptor just created. All threshold
            // writes that follow in this block go through this reference.
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.ActiveMemory;
            // The LU suffix makes the literal a ulong. 4000000000 is larger than int.MaxValue
            // (2,147,483,647), so the suffix keeps the value exact.
            ApplyThreshold(stressDescriptor.HighValue, true, 4000000000LU, 0);
            // The mid level here is 1,000,000,000, a quarter of the high level's 4,000,000,000.
            // Unlike the high call, it passes false as the second argument.
            ApplyThreshold(stressDescriptor.MidValue, false, 1 * 1000000000LU, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU usage is shown as a vertical bar on a percent scale with no upper bound.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUUsage);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUUsage;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            // The C# literal "#0\\%" becomes the .NET pattern #0\%, where the backslash makes the
            // percent sign literal. As a result, the value is not multiplied by 100. For example,
            // 85 formats as "85%", not "8500%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.CPUUsage;
            // These thresholds are written straight into the mid and high levels rather than
            // through ApplyThreshold. Mid is 80 and high is 90, so a reading of 85 lies between
            // the two levels.
            stressDescriptor.MidValue.Threshold = 80;
            stressDescriptor.HighValue.Threshold = 90;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Memory usage uses the byte format like ActiveMemory, but this block sets no
            // SeverityBy on its stress descriptor.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.MemUsage);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.MemUsage;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            // The scaled minimum comes from multiplying the shared ScaleInMinimal constant.
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal * 8; // Minimum is 8 bytes
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // Besides ActiveMemory's byte format, this counter also sets EditTresholdFactor to
            // MemorySize.MEGA. Only one other descriptor here sets it:
            // VirtualMachineMemoryBallooning.
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // Both values are ulong products. Written as int arithmetic, 8 * 1000000000 would
            // overflow int and fail as a constant expression, so the LU suffix on the right
            // operand is required. The levels come out as 8,000,000,000 (high) and 4,000,000,000
            // (mid).
            ApplyThreshold(stressDescriptor.HighValue, true, 8 * 1000000000LU, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 4 * 1000000000LU, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Average dynamic memory pressure is a gauge in percent. It uses ScaleInPercentMinimal
            // as its minimum, where the CPU percent counters use ScaleInMinimal.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.DynamicMemoryAvgPressure);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.DynamicMemoryAvgPressure;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.DynamicMemoryAvgPressure;
            // Both levels pass true as the second argument. The last argument is 2 for high and 1
            // for mid, a pairing repeated only for SwapOutRateMem. With the literal-percent
            // format, the two levels read as "150%" and "100%".
            ApplyThreshold(stressDescriptor.HighValue, true, 150, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 100, 1);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // The next four memory counters (maximum, minimum, demand and startup) share one
            // pattern: a byte gauge with no upper bound and an 8-times minimum, with both
            // thresholds switched off.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.MemoryMaximum);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.MemoryMaximum;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal * 8; // Minimum is 8 bytes
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // Calls DisableThresholds on the Default entry directly, without assigning
            // stressDescriptor. After this block, the variable still refers to
            // DynamicMemoryAvgPressure's stress entry.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Minimum memory has the same layout as MemoryMaximum, with only the counter name and
            // DisplayBy link changed.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.MemoryMinimum);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.MemoryMinimum;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal * 8; // Minimum is 8 bytes
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Memory demand has the same layout as the previous two blocks, with thresholds
            // disabled.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.MemoryDemand);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.MemoryDemand;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal * 8; // Minimum is 8 bytes
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Startup memory is the last of the four threshold-free byte gauges.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.StartupMemory);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.StartupMemory;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal * 8; // Minimum is 8 bytes
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Received-packet drops are shown as a whole-number vertical bar with the events
            // minimum scale.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.DroppedRx);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.DroppedRx;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.CouterInEventsMinimal;
            // The pattern #0 rounds to an integer and keeps at least one digit, so 0 shows as "0"
            // and 3.6 shows as "4".
            counterDescriptor.PaintStyle.NumberFormat = "#0";

            // stressDescriptor is reassigned here, because the four blocks above left it pointing
            // at an earlier counter.
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.DroppedRx;
            // With mid at 1 and high at 10, any single counted drop already reaches the mid level.
            stressDescriptor.MidValue.Threshold = 1;
            stressDescriptor.HighValue.Threshold = 10;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Transmit-side drops mirror the DroppedRx block exactly: the same format, scale and
            // 1/10 levels.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.DroppedTx);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.DroppedTx;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.CouterInEventsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.DroppedTx;
            stressDescriptor.MidValue.Threshold = 1;
            stressDescriptor.HighValue.Threshold = 10;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU ready is shown in literal-percent format, with mid at 5 and high at 10.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUReady);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUReady;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.CPUReady;
            stressDescriptor.MidValue.Threshold = 5;
            stressDescriptor.HighValue.Threshold = 10;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // This counter uses the same percent layout as CPUReady, with a lower mid level of 3
            // and the same high of 10.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUExSMPUse);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUExSMPUse;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.CPUExSMPUse;
            stressDescriptor.MidValue.Threshold = 3;
            stressDescriptor.HighValue.Threshold = 10;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU system time is shown in percent with mid 10 and high 20, double the CPUReady
            // levels.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUSystemTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUSystemTime;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.CPUSystemTime;
            stressDescriptor.MidValue.Threshold = 10;
            stressDescriptor.HighValue.Threshold = 20;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU swap wait is shown in percent with the narrowest gap between levels in this
            // method: mid 3, high 5.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUSwapWait);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUSwapWait;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.CPUSwapWait;
            stressDescriptor.MidValue.Threshold = 3;
            stressDescriptor.HighValue.Threshold = 5;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // The swap-in rate is shown as a vertical bar in KB/s, starting from the
            // KBPerSecondsMinimal scale.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.SwapInRateMem);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.SwapInRateMem;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.KBPerSecondsMinimal;
            // In a .NET custom numeric pattern, the text after #0 is copied as-is. So 1536.6
            // formats as "1537 KB/s".
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.SwapInRateMem;
            // Mid and high are written directly as 1 and 5. The swap-out block below reaches the
            // same numbers through ApplyThreshold.
            stressDescriptor.MidValue.Threshold = 1;
            stressDescriptor.HighValue.Threshold = 5;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // The swap-out rate uses the same paint settings as the swap-in rate.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.SwapOutRateMem);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.SwapOutRateMem;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.KBPerSecondsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.SwapOutRateMem;
            // Same KB/s levels as the swap-in rate, 5 and 1. Here they are set through
            // ApplyThreshold with true for both levels.
            ApplyThreshold(stressDescriptor.HighValue, true, 5, 2);
            // The final argument of 1 on the mid level and 2 on the high level matches the
            // DynamicMemoryAvgPressure block.
            ApplyThreshold(stressDescriptor.MidValue, true, 1, 1);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // The four virtual-disk throughput counters that follow all append a tag to the
            // displayed value. Each passes true for its high level and false for its mid level in
            // ApplyThreshold.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskReadOpsPerSec);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskReadOpsPerSec;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.CounterOperationsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            // AppendTagToDisplay together with TagDisplayFormat adds a bracketed tag after the
            // number. With a tag of "disk0", the composite format " ({0})" yields " (disk0)",
            // which is appended to a value such as "250".
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskReadOpsPerSec;
            // Read operations per second use high 300 and mid 150, so the mid level is half the
            // high one.
            ApplyThreshold(stressDescriptor.HighValue, true, 300, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 150, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Write operations per second share the read layout, with lower levels of 150 (high)
            // and 100 (mid).
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskWriteOpsPerSec);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskWriteOpsPerSec;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.CounterOperationsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskWriteOpsPerSec;
            ApplyThreshold(stressDescriptor.HighValue, true, 150, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 100, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Disk read throughput in KB/s takes its minimum from VMotionKBPerSecondsMinimal, not
            // from the KBPerSecondsMinimal used by the swap and total-rate counters.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskReadPerSec);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskReadPerSec;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.VMotionKBPerSecondsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskReadPerSec;
            // Read and write throughput use identical levels: 5000 (high) and 3000 (mid).
            ApplyThreshold(stressDescriptor.HighValue, true, 5000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 3000, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Disk write throughput copies the vDiskReadPerSec block, apart from the counter name
            // and the DisplayBy and SeverityBy links.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskWritePerSec);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskWritePerSec;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.VMotionKBPerSecondsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskWritePerSec;
            ApplyThreshold(stressDescriptor.HighValue, true, 5000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 3000, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Read latency is shown in milliseconds with the tag appended. For example, 15.4
            // formats as "15 ms".
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskReadLatency);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskReadLatency;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.IntervalInMsLatencyMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskReadLatency;
            stressDescriptor.MidValue.Threshold = 15;
            // The two latency counters are the only descriptors in this method that set
            // DurationInSeconds. Both levels get 30, alongside thresholds of 15 (mid) and 22
            // (high).
            stressDescriptor.MidValue.DurationInSeconds = 30;
            stressDescriptor.HighValue.Threshold = 22;
            stressDescriptor.HighValue.DurationInSeconds = 30;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Write latency repeats the read-latency block, including the 30-second duration on
            // both levels.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vDiskWriteLatency);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vDiskWriteLatency;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.IntervalInMsLatencyMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vDiskWriteLatency;
            stressDescriptor.MidValue.Threshold = 15;
            stressDescriptor.MidValue.DurationInSeconds = 30;
            stressDescriptor.HighValue.Threshold = 22;
            stressDescriptor.HighValue.DurationInSeconds = 30;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Average virtual-disk latency shares the millisecond layout of the two latency
            // counters. Its thresholds go through ApplyThreshold instead, with no duration set.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.VirtualDiskAverageLatency);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.VirtualDiskAverageLatency;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.IntervalInMsLatencyMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.VirtualDiskAverageLatency;
            // The levels here are ten times apart: 100 (high) and 10 (mid). This is the widest
            // ratio among the descriptors that use both levels.
            ApplyThreshold(stressDescriptor.HighValue, true, 100, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 10, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Memory ballooning is a byte gauge that also sets EditTresholdFactor to MEGA, like
            // MemUsage.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.VirtualMachineMemoryBallooning);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.VirtualMachineMemoryBallooning;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            // This is one of only two descriptors whose MaxScale is not an unlimited or binary
            // constant. The value is the VmMemoryMaximumMb constant multiplied by 8.
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.VmMemoryMaximumMb * 8;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // High 2 and mid 1 are applied first. The DisableThresholds call that follows runs on
            // the same stress entry after these calls.
            ApplyThreshold(stressDescriptor.HighValue, true, 2, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 1, 0);
            // Called last in the block, so it acts on the entry after both ApplyThreshold calls
            // have run.
            stressDescriptor.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Snapshot existence is drawn on a two-point scale built from the Lin0 and Lin1 binary
            // constants, the same pair used by VMDaysSuspended.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.VirtualMachineSnapshotExists);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.VirtualMachineSnapshotExists;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.Lin1_MaxScaleBinary;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.Lin0_MinScaleBinary;
            // Instead of a NumberFormat, this descriptor names a formatter,
            // CleanLabeledCounterFormatter, which VMDaysSuspended also uses.
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.VirtualMachineSnapshotExists;
            // This is the only block that sets Enabled and LoadValue directly. Mid is switched on
            // with threshold 1 and load value 1, while high is switched off, so this counter uses
            // a single level.
            stressDescriptor.MidValue.Enabled = true;
            stressDescriptor.MidValue.Threshold = 1;
            stressDescriptor.MidValue.LoadValue = 1;
            stressDescriptor.HighValue.Enabled = false;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Snapshot size is a plain byte gauge with both thresholds disabled directly on the
            // Default entry.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.VirtualMachineSnapshotSize);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.VirtualMachineSnapshotSize;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // The three network counters are vertical bars in megabits per second, each with
            // thresholds disabled.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.NetSentData);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.NetSentData;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            // The pattern #0.## shows up to two decimals and drops trailing zeros. So 3 formats as
            // "3 Mbps", 12.5 as "12.5 Mbps" and 12.456 as "12.46 Mbps".
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Received data matches the NetSentData block, apart from the counter name and
            // DisplayBy link.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.NetReceivedData);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.NetReceivedData;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Total network data also names LabeledCounterFormatter, alongside the same Mbps
            // NumberFormat as the other two.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.NetTotalData);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.NetTotalData;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.LabeledCounterFormatter;
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Days suspended reuses the binary Lin0/Lin1 scale and the clean labeled formatter of
            // the snapshot-exists counter, but sets no SeverityBy.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.VMDaysSuspended);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.VMDaysSuspended;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.Lin1_MaxScaleBinary;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.Lin0_MinScaleBinary;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // Both levels pass true as the second argument, with high at 30 and mid at 7.
            ApplyThreshold(stressDescriptor.HighValue, true, 30, 0);
            ApplyThreshold(stressDescriptor.MidValue, true, 7, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);
            
           
            // Total write rate is a KB/s bar with the tag appended. This block sets no
            // TagDisplayFormat, so it keeps whatever value the new descriptor starts with.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.TotalWriteRate);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.TotalWriteRate;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.KBPerSecondsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.TotalWriteRate;
            // SeverityBy is set just before this call, while the thresholds themselves are
            // switched off.
            stressDescriptor.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Total read rate mirrors TotalWriteRate, including the appended tag with no
            // TagDisplayFormat set and the disabled thresholds.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.TotalReadRate);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.TotalReadRate;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.KBPerSecondsMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.TotalReadRate;
            stressDescriptor.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU speed is a MHz gauge with thresholds disabled directly on the Default entry.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUSpeed);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUSpeed;
            // This is the only MaxScale given as a numeric literal rather than a named constant.
            counterDescriptor.PaintStyle.MaxScale = 3500;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.MhzMinimal;
            // The pattern "##,#" inserts the culture's group separator, so 2400 formats as "2,400
            // MHz" under an invariant culture. Because the pattern has no 0 placeholder, a value
            // of 0 produces no digits, leaving only " MHz".
            counterDescriptor.PaintStyle.NumberFormat = "##,# MHz";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Uptime is a gauge whose text comes from DaysCounterFormatter, with both scale limits
            // taken from UptimeInDays constants.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.UptimeInDays);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.UptimeInDays;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.UptimeInDays_Label_MaxScaleBinary;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.UptimeInDays_Label_MinimalDays;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.DaysCounterFormatter;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // Both levels receive false and zeros. The two shares counters below repeat this exact
            // call pair.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // CPU shares is the first of two GaugeLabel descriptors. These set no scale limits or
            // NumberFormat, only the TagOnlyFormat formatter.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.CPUShares);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeLabel;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.CPUShares;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Memory shares copies the CPUShares block, including the false/zero threshold calls.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.MemoryShares);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.GaugeLabel;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.MemoryShares;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            _CounterDescriptorCollection.Add(counterDescriptor);
            
            // These last two descriptors repeat the CPUUsage paint and threshold settings: literal
            // percent, mid 80 and high 90, and no upper bound.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vCPUsRunnableAny);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vCPUsRunnableAny;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vCPUsRunnableAny;
            stressDescriptor.MidValue.Threshold = 80;
            stressDescriptor.HighValue.Threshold = 90;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // This block is identical to vCPUsRunnableAny apart from the counter name and the
            // DisplayBy and SeverityBy links.
            counterDescriptor = new CounterDescriptor(SchemaCounter.CounterNames.vCPUsRunnableSum);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.VerticalBar;
            counterDescriptor.PaintStyle.DisplayBy = SchemaConstantsForUI.CounterPaintStyleLInkedWith.vCPUsRunnableSum;
            counterDescriptor.PaintStyle.MaxScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInPercentUnlimited;
            counterDescriptor.PaintStyle.MinScale = SchemaConstantsForUI.CounterPaintStyleDefaultValues.ScaleInMinimal;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = SchemaConstantsForUI.CounterStressLInkedWith.vCPUsRunnableSum;
            stressDescriptor.MidValue.Threshold = 80;
            stressDescriptor.HighValue.Threshold = 90;
            _CounterDescriptorCollection.Add(counterDescriptor);

            // Returns the collection built in this call. Its order is the order of the Add calls
            // above, starting with ActiveMemory and ending with vCPUsRunnableSum.
            return _CounterDescriptorCollection;
        }
    }
}
