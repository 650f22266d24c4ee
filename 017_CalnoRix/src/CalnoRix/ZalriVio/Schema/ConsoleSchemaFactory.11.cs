/*
 * Builds a new CounterDescriptorCollection, fills it with one named CounterDescriptor per counter
 * and returns it. Each entry follows the same steps: construct the descriptor by name, set its
 * PaintStyle display fields, fetch its Default stress descriptor through StressDescriptorEx, set
 * severity and thresholds on that, then add the descriptor to the collection. The two locals cd
 * and csd are reused for every counter. After each new cd, csd must be fetched again, or later
 * edits would change the previous counter's stress settings. Descriptors are added in source
 * order, and the collection is created inside the method, so each call returns a separate
 * collection.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Common.Collections;
using CalnoRix.Common.Schema;
using CalnoRix.Common.Statistics;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Common;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;


namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Takes no input and has no branches, so the result depends only on the literals below, on
        /// ByteUnitScale and on whatever ApplyThreshold writes. Adding a counter means copying a
        /// whole block and keeping its steps in the same order, ending with coll.Add.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection CreateCounterDescriptors2()
        {
            // Starts empty; coll.Add is the only call that fills it, once per block, so the
            // collection's order is the order of the blocks in this method.
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection coll = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();
            // Starts as null and is reassigned at the top of every block; between a constructor
            // call and the matching coll.Add it holds only the counter being configured.
            CalnoRix.ZalriVio.Client.CounterDescriptor cd = null;

            // The string passed to the constructor is the counter's name; each later block repeats
            // this layout with different values.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgHostCPU");
            // Needle and Digital are the only two display types used in this method; each block
            // picks one of them.
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            // Every descriptor in this method displays by CounterProperties.Last; only the
            // severity source (SeverityBy) varies between blocks.
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            // The backslash escapes the percent sign, so .NET prints a literal % instead of
            // multiplying by 100: a value of 87 shows as "87%", where "#0%" would show "8700%".
            // The #0 keeps at least one digit, so zero shows as "0%".
            cd.PaintStyle.NumberFormat = @"#0\%";

            #region Stress


            // The only declaration of csd; every later block assigns it again from the new cd
            // before touching any threshold.
            CalnoRix.ZalriVio.Client.CounterStressDescriptor csd = cd.StressDescriptorEx.Default;
            // With SeverityBy set to Last, stress is judged from the same property the display
            // uses.
            csd.SeverityBy = CounterProperties.Last;
            // Each ApplyThreshold call passes a threshold slot (HighValue or MidValue), a flag, a
            // value and a StressLevel cast to int; here the High slot gets 90 and the Mid slot
            // gets 80, so High sits above Mid.
            ApplyThreshold(csd.HighValue, true, 90, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 80, (int)StressLevel.Medium);
            #endregion

            // Added only after both the paint style and the stress descriptor are set; the same
            // object stays referenced by the collection after cd moves on.
            coll.Add(cd);



            // Same paint settings as AvgHostCPU except MinScale, which is 10 instead of 100.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgHostMem");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0\%";


            #region Stress


            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // Passing false with a value of 0 for both slots is the pattern used for most counters
            // that carry no stress rule in this method; the load level is still supplied for each
            // slot.
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            #endregion

            coll.Add(cd);

            // HostCount, GPUs and vGPUs are built with identical settings and differ only in name,
            // so a change to one of them usually needs repeating in the other two.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HostCount");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            // A MaxScale of -17 also appears on GPUs, vGPUs, VMCount, DatastoreFreeSpace, the two
            // VM memory counters and the six VM virtual disk counters.
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 5u;
            // NumberFormat is set to string.Empty here. Blocks such as VMHostCount and
            // DatastoreCount never assign NumberFormat, so they keep whatever the descriptor
            // starts with.
            cd.PaintStyle.NumberFormat = string.Empty;

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // ErrStressLevel is set to CounterErrorStressLevel.OK; the same assignment appears on
            // GPUs, vGPUs, VMHostCount and the vSAN and cache counters further down.
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);

            // Copy of the HostCount block under another name.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("GPUs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 5u;
            cd.PaintStyle.NumberFormat = string.Empty;

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);

            // Copy of the HostCount block under another name.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vGPUs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 5u;
            cd.PaintStyle.NumberFormat = string.Empty;

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);

            // Differs from the three counters above: MinScale is 0, SeverityBy and ErrStressLevel
            // are left as they start, and DisableThresholds is called.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMCount");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 0u;
            cd.PaintStyle.NumberFormat = string.Empty;

            csd = cd.StressDescriptorEx.Default;

            // DisableThresholds runs before the two ApplyThreshold calls, so any field those calls
            // write keeps the ApplyThreshold value rather than the one DisableThresholds left.
            csd.DisableThresholds();
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);


            coll.Add(cd);

            // First of four VM counters (Critical, High, Mid, Low) that share the 100/100 scale
            // and the percent format. None of the four gets a threshold enabled through
            // ApplyThreshold.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedVMs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            // No SeverityBy assignment here, unlike the host and GPU Critical counters, so this
            // descriptor keeps its starting severity source.
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedVMs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            // DisableThresholds is called for the High and Low VM counters but not for Critical
            // and Mid; the ApplyThreshold calls afterwards are the same for all four.
            csd.DisableThresholds();

            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedVMs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedVMs");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.DisableThresholds();
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            // First of four host counters; only Critical and High receive enabled thresholds, with
            // Critical at 20 and 10 and High at 50 and 25, each with SeverityBy Last.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedHosts");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // High slot gets 20 and Mid slot gets 10 at the High and Medium levels.
            ApplyThreshold(csd.HighValue, true, 20, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 10, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedHosts");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // Both values are higher than the Critical counter's 20 and 10; each pair keeps High
            // above Mid.
            ApplyThreshold(csd.HighValue, true, 50, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 25, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedHosts");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;

            // Mid and Low host counters set no SeverityBy and pass false for both slots, the same
            // as the VM Mid and Low counters.
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedHosts");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;

            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);


            // The GPU group repeats the host group exactly: Critical 20/10, High 50/25, Mid and
            // Low without thresholds. Changing one group's values does not change the other.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedGpus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 20, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 10, (int)StressLevel.Medium);
            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedGpus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 50, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 25, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedGpus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;

            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedGpus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;

            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);



            // Scale runs from 0 to 1, and FormatterName is set instead of NumberFormat, so this
            // counter is rendered by a named formatter rather than a format pattern.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HAStatus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 1L;
            cd.PaintStyle.MinScale = 0u;
            // HAStatus uses ReveresedCleanLabeledCounterFormatter while DRSStatus below uses
            // CleanLabeledCounterFormatter; the names are used as they stand in
            // CounterFormmaterName.
            cd.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;


            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            // Only the Mid slot receives true, with value 1 and StressLevel.High as its load
            // level; the High slot gets false.
            ApplyThreshold(csd.MidValue, true, 1, (int)StressLevel.High);
            coll.Add(cd);


            // Same scale as HAStatus, but no SeverityBy assignment and a different formatter.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DRSStatus");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 1L;
            cd.PaintStyle.MinScale = 0u;
            cd.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;


            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            // The Mid slot gets value 1 and StressLevel.High, as in HAStatus, but with the flag
            // false.
            ApplyThreshold(csd.MidValue, false, 1, (int)StressLevel.High);
            coll.Add(cd);


            // Every load level passed for this counter and for RunningVMCount is StressLevel.OK,
            // so neither slot is tied to a raised level.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMHostCount");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 30L;
            cd.PaintStyle.MinScale = 1u;


            csd = cd.StressDescriptorEx.Default;
            // RunningVMCount below skips this ErrStressLevel assignment and otherwise matches
            // apart from MaxScale 20 instead of 30.
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.OK);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.OK);
            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("RunningVMCount");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 20L;
            cd.PaintStyle.MinScale = 1u;


            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.OK);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.OK);
            coll.Add(cd);

            // Both slots are passed true with values 1500 and 750, but both load levels are
            // StressLevel.OK. High is twice Mid (1500 = 2 × 750).
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HostAverageDiskIOPS");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 20L;
            cd.PaintStyle.MinScale = 1u;

            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 1500, (int)StressLevel.OK);
            ApplyThreshold(csd.MidValue, true, 750, (int)StressLevel.OK);
            coll.Add(cd);


            // MaxScale 0 with MinScale 10 also appears on the NIC counters and on all six
            // datastore rate, IOPS and latency counters.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("ReadWriteAverageDiskLatency");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            // A value of 17.6 formats as "18 ms": #0 rounds to a whole number and the text " ms"
            // is copied literally.
            cd.PaintStyle.NumberFormat = @"#0 ms";
            cd.PaintStyle.AppendTagToDisplay = true;
            // A composite format with one placeholder; with AppendTagToDisplay true, a tag of
            // "disk0" renders as " (disk0)", and it follows the value when the two are shown
            // together.
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 22, (int)StressLevel.High);
            // 22 and 17 match DatastoreReadLatency further down; DatastoreWriteLatency uses 20 and
            // 15 instead.
            ApplyThreshold(csd.MidValue, true, 17, (int)StressLevel.Medium);

            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HostNICaverageusage");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            // The same field holds patterns like "#0" elsewhere; here it holds the text "Net
            // KB/s", and later counters hold "Bytes".
            cd.PaintStyle.NumberFormat = "Net KB/s";
            // EditTresholdFactor is set only on this counter, DatastoreFreeSpace and
            // VMPhysicalMemoryUsed, each time to MemorySize.MEGA.
            cd.EditTresholdFactor = MemorySize.MEGA;

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);


            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("HostNICdroppedpackets");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // Values 10 and 1 keep High above Mid; with #0 formatting, counts show as whole
            // numbers.
            ApplyThreshold(csd.HighValue, true, 10, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 1, (int)StressLevel.Medium);

            coll.Add(cd);



            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreCount");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            // The literal 50 has no L suffix here, unlike the TotalDatastoresCapacity block; the
            // int literal is widened implicitly in the assignment.
            cd.PaintStyle.MaxScale = 50;
            cd.PaintStyle.MinScale = 0u;
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);

            // Capacity and count counters carry no thresholds; only the free space counter in this
            // datastore group does.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("TotalDatastoresCapacity");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 50L;
            cd.PaintStyle.MinScale = 0u;
            cd.PaintStyle.NumberFormat = "Bytes";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);

            // The only block that writes Threshold values directly and then calls ApplyThreshold
            // with its own byte values; the direct writes use ByteUnitScale as a multiplier.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreFreeSpace");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            // Mid is set to 1000 units and High to 500 units, a 2 to 1 ratio. The ApplyThreshold
            // values keep that ratio, since 1048576000 / 2 = 524288000.
            csd.MidValue.Threshold = 1000u * ByteUnitScale;
            csd.HighValue.Threshold = 500u * ByteUnitScale;
            // High is given the smaller value, the reverse of the latency and CPU counters, where
            // High exceeds Mid. Because ApplyThreshold runs after the direct writes, any field it
            // sets ends up with its value.
            ApplyThreshold(csd.HighValue, true, 524288000, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 1048576000, (int)StressLevel.Medium);
            coll.Add(cd);

            // The read and write IOPS counters differ only in name.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreReadIOPS");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreWriteIOPS");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            // Read latency uses 22 and 17 while write latency uses 20 and 15; neither appends a
            // tag, unlike ReadWriteAverageDiskLatency.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreReadLatency");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 ms";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 22, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 17, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreWriteLatency");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 ms";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 20, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 15, (int)StressLevel.Medium);

            coll.Add(cd);
            // The read and write rate counters carry no thresholds and display whole numbers
            // followed by the literal text " KB/s".
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreReadRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 KB/s";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("DatastoreWriteRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 0L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 KB/s";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);




            coll.Add(cd);


            // This counter and VMCPUReady are the only ones here whose SeverityBy is
            // CounterProperties.Maximum; their display still uses Last, so the shown value and the
            // severity source can differ.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMHostCPUUsage");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Maximum;
            ApplyThreshold(csd.HighValue, true, 90, (int)StressLevel.High);
            // 90 and 80 repeat the AvgHostCPU thresholds, but severity here comes from Maximum
            // rather than Last.
            ApplyThreshold(csd.MidValue, true, 80, (int)StressLevel.Medium);
            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMCPUReady");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = 100L;
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = @"#0\%";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Maximum;
            // 10 and 5, with High double Mid.
            ApplyThreshold(csd.HighValue, true, 10, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 5, (int)StressLevel.Medium);

            coll.Add(cd);

            // No SeverityBy here, unlike VMActiveMemory; both memory counters use the "Bytes"
            // format and pass false for both slots.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMPhysicalMemoryUsed");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 0u;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMActiveMemory");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            // MinScale 100 here against 0 for VMPhysicalMemoryUsed, with the same MaxScale of -17.
            cd.PaintStyle.MinScale = 100u;
            cd.PaintStyle.NumberFormat = "Bytes";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            // First of six VM virtual disk counters that share MaxScale -17, MinScale 10 and the "
            // ({0})" tag; only the two latency counters enable thresholds.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskReadIOPS");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskWriteIOPS");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskReadsKBps");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 KB/s";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskWritesKBps");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 KB/s";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, false, 0, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskReadLatency");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 ms";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 22, (int)StressLevel.High);
            // Both virtual disk latency counters use 22 and 15, unlike the datastore latency
            // pairs.
            ApplyThreshold(csd.MidValue, true, 15, (int)StressLevel.Medium);

            coll.Add(cd);
            // The name string is used exactly as written; altering its spelling yields a
            // descriptor with a different name.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("VMVirtualDiskWritLatency");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.MaxScale = -17L;
            cd.PaintStyle.MinScale = 10u;
            cd.PaintStyle.NumberFormat = @"#0 ms";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            ApplyThreshold(csd.HighValue, true, 22, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 15, (int)StressLevel.Medium);

            coll.Add(cd);
            // MinScale is never assigned here or in the other vSAN and cache counters, so it keeps
            // its starting value; MaxScale is 1.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANFreeCapacity");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 209715200, (int)StressLevel.High);
            // High gets the smaller byte value: 524288000 / 209715200 = 2.5, so the Mid value is
            // two and a half times the High value.
            ApplyThreshold(csd.MidValue, true, 524288000, (int)StressLevel.Medium);

            coll.Add(cd);
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANHealth");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";

            // The Enabled, Threshold and LoadValue values written directly to both slots match the
            // arguments of the ApplyThreshold calls that follow, so both paths set the same
            // values.
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.Enabled = true;
            // Mid is 95 and High is 90, so High is the lower value, the same direction as the free
            // space and write buffer counters.
            csd.MidValue.Threshold = 95;
            // 5 * 60 = 300 seconds, which matches TimeUnits.Minutes as 5 minutes; both slots use
            // the same duration.
            csd.MidValue.DurationInSeconds = 5 * 60;
            csd.MidValue.LoadValue = (int)StressLevel.Medium;
            csd.MidValue.TimeUnits = TimeUnits.Minutes;
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 90;
            csd.HighValue.DurationInSeconds = 5 * 60;
            csd.HighValue.LoadValue = (int)StressLevel.High;
            csd.HighValue.TimeUnits = TimeUnits.Minutes;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 90, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 95, (int)StressLevel.Medium);
            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANCongestions");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            cd.PaintStyle.MaxScale = 1;

            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.Enabled = true;
            // Mid at 10 and High at 30 with zero durations measured in TimeUnits.Ticks, matching
            // the ApplyThreshold arguments below.
            csd.MidValue.Threshold = 10;
            csd.MidValue.DurationInSeconds = 0;
            csd.MidValue.LoadValue = (int)StressLevel.Medium;
            csd.MidValue.TimeUnits = TimeUnits.Ticks;
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 30;
            csd.HighValue.DurationInSeconds = 0;
            // The High slot's LoadValue is written as the literal 3, while the Mid slot uses a
            // StressLevel cast; ApplyThreshold then receives (int)StressLevel.High for this slot.
            csd.HighValue.LoadValue = 3;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            // Both NAStressLevel and ErrStressLevel are set to CounterErrorStressLevel.OK. The
            // loss rate, cache and write buffer counters below do the same.
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 30, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 10, (int)StressLevel.Medium);
            coll.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANInboundPacketLossRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            // csd is fetched here before MaxScale is assigned, unlike most blocks, but the next
            // lines only touch PaintStyle and csd, each through its own property.
            csd = cd.StressDescriptorEx.Default;
            cd.PaintStyle.MaxScale = 1;
            csd.SeverityBy = CounterProperties.Last;
            // Mid is switched off directly, and only High is configured. The direct write sets
            // Threshold to 0, but ApplyThreshold is later passed 1 for the same slot.
            csd.MidValue.Enabled = false;
            csd.MidValue.LoadValue = (int)StressLevel.OK;
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0;
            csd.HighValue.DurationInSeconds = 0;
            csd.HighValue.LoadValue = 3;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 1, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);

            // Built line for line like the inbound counter; the two should be changed together to
            // stay alike.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANOutboundPacketLossRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            csd = cd.StressDescriptorEx.Default;
            cd.PaintStyle.MaxScale = 1;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.Enabled = false;
            csd.MidValue.LoadValue = (int)StressLevel.OK;
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0;
            csd.HighValue.DurationInSeconds = 0;
            csd.HighValue.LoadValue = 3;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 1, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, false, 0, (int)StressLevel.Medium);
            coll.Add(cd);

            // Both slots are passed false with values 25 and 35 and load level OK; only durations,
            // time units and the NA and Err levels are set directly.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("vSANCacheHitRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Digital;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.Enabled = false;
            csd.MidValue.DurationInSeconds = 0;
            csd.MidValue.TimeUnits = TimeUnits.Ticks;
            csd.HighValue.DurationInSeconds = 0;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 25, (int)StressLevel.OK);
            ApplyThreshold(csd.MidValue, false, 35, (int)StressLevel.OK);
            coll.Add(cd);

            // Unlike vSANCacheHitRate, MidValue.Enabled is not written here; the values 75 and 95
            // are again passed with false and OK.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("ReadCacheHitRate");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.DurationInSeconds = 0;
            csd.MidValue.TimeUnits = TimeUnits.Ticks;
            csd.HighValue.DurationInSeconds = 0;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, false, 75, (int)StressLevel.OK);
            ApplyThreshold(csd.MidValue, false, 95, (int)StressLevel.OK);
            coll.Add(cd);
            // High is 10 and Mid is 30, so the High value is lower, as in the other free space
            // counters; the zero durations in Ticks match the two cache counters above.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor("WriteBufferMinFreePercentage");
            cd.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Needle;
            cd.PaintStyle.DisplayBy = CounterProperties.Last;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.AppendTagToDisplay = true;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.TagDisplayFormat = @" ({0})";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Last;
            csd.MidValue.DurationInSeconds = 0;
            csd.MidValue.TimeUnits = TimeUnits.Ticks;
            csd.HighValue.DurationInSeconds = 0;
            csd.HighValue.TimeUnits = TimeUnits.Ticks;
            csd.NAStressLevel = CounterErrorStressLevel.OK;
            csd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(csd.HighValue, true, 10, (int)StressLevel.High);
            ApplyThreshold(csd.MidValue, true, 30, (int)StressLevel.Medium);
            coll.Add(cd);

            // The collection is returned with every descriptor added above; nothing in this method
            // reads it back or changes it after this point.
            return coll;
        }
    }
}
