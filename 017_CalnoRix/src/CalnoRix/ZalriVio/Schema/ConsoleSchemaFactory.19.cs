/*
 * Builds a fixed list of 24 counter descriptors, keyed by name, and returns them as one new
 * collection. Each descriptor sets how its counter is drawn and how its severity levels are
 * configured. For each counter the method creates a descriptor and fills its PaintStyle: display
 * type, the property shown, scale bounds, and a number format or formatter name. It then takes the
 * descriptor's default stress descriptor, sets SeverityBy to _Value, and configures HighValue and
 * MidValue through DisableThresholds, direct property assignments or the ApplyThreshold helper,
 * mixing these for some counters. Only locals are shared between the steps, and each descriptor is
 * fully configured before it is added.
 */
namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region ConsoleTypes
        /// <summary>
        /// Each call creates the collection and every descriptor anew, so a caller can change what
        /// it receives without affecting later calls; Add is called once per counter, in the order
        /// written below.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection CreateAwsCounterDescriptors()
        {
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection col = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();

            // cdesc is reused for every counter, and each block assigns a new descriptor before
            // touching it, so no settings carry from one counter to the next through this
            // variable.
            CalnoRix.ZalriVio.Client.CounterDescriptor cdesc = null;
            // Set AwsAvgCpuUtilzation
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsAvgCpuUtilzation");
            // Linear display of _Value with MaxScale -17, the same MaxScale given to the four disk
            // and network counters and to AwsInstancesFailedStatus.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Linear;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = -17;
            // Under .NET custom numeric formatting the backslash escapes the percent sign, so a
            // literal % is appended and the value is not multiplied by 100; "#0" rounds to a whole
            // number, e.g. 42.7 shows as "43%" and 0.4 as "0%".
            cdesc.PaintStyle.NumberFormat = @"#0\%";
            // The stress settings are edited through this local, which is reassigned from
            // StressDescriptorEx.Default in every later block so that each block works on its own
            // counter's Default and not the previous one's.
            CalnoRix.ZalriVio.Client.CounterStressDescriptor stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Both levels receive true here, with 90 for HighValue and 80 for MidValue; the only
            // other counter passing true for both is AwsFolderDaysToNextRi, where HighValue gets
            // the smaller number instead.
            ApplyThreshold(stressDescriptor.HighValue, true, 90, 0);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDiskReadOperations
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDiskReadOperations");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Linear;
            // DisplayBy is _Average while SeverityBy below stays _Value, so the two settings name
            // different properties for this counter and the three after it.
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Average;
            cdesc.PaintStyle.MaxScale = -17;
            // MinScale 4 with the shared MaxScale -17; the write counter below repeats these
            // values exactly.
            cdesc.PaintStyle.MinScale = 4;
            // "#0.#" keeps at most one decimal and drops the point when that digit is zero, then
            // adds the literal " IOPS": 12.34 shows as "12.3 IOPS" and 7 as "7 IOPS".
            cdesc.PaintStyle.NumberFormat = @"#0.# IOPS";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDiskWriteOperations
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDiskWriteOperations");
            // Identical in every setting to AwsFolderDiskReadOperations; only the counter name
            // differs.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Linear;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Average;
            cdesc.PaintStyle.MaxScale = -17;
            cdesc.PaintStyle.MinScale = 4;
            cdesc.PaintStyle.NumberFormat = @"#0.# IOPS";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderNetworkIn
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderNetworkIn");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Linear;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Average;
            cdesc.PaintStyle.MaxScale = -17;
            // Same pattern as the disk counters, but with MinScale 0 instead of 4.
            cdesc.PaintStyle.MinScale = 0;
            // "#0.##" allows up to two decimals: 3.456 shows as "3.46 Mbps", 2.5 as "2.5 Mbps" and
            // 0 as "0 Mbps".
            cdesc.PaintStyle.NumberFormat = @"#0.## Mbps";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderNetworkOut
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderNetworkOut");
            // AwsFolderNetworkOut matches AwsFolderNetworkIn in every setting.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Linear;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Average;
            cdesc.PaintStyle.MaxScale = -17;
            cdesc.PaintStyle.MinScale = 0;
            cdesc.PaintStyle.NumberFormat = @"#0.## Mbps";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsInstancesFailedStatus
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsInstancesFailedStatus");
            // First Labeled counter; it keeps MaxScale -17, sets MinScale 1 and names
            // RatioCounterFormatter through FormatterName instead of giving a NumberFormat.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = -17;
            cdesc.PaintStyle.MinScale = 1;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.RatioCounterFormatter;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.MidValue.Enabled = false;
            stressDescriptor.HighValue.Threshold = 1;
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAlarmsOk
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAlarmsOk");
            // No scale, format or formatter is set, so this PaintStyle keeps whatever MaxScale,
            // MinScale and NumberFormat a new descriptor starts with.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAlarmsInsuffiecientData
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAlarmsInsuffiecientData");
            // Starts like AwsInstancesFailedStatus on its levels (MidValue off, HighValue
            // Threshold 1, zero LoadValues), without its scale or formatter, and then also calls
            // ApplyThreshold.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.MidValue.Enabled = false;
            stressDescriptor.HighValue.Threshold = 1;
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // These calls run after the direct assignments above, so any field both touch ends
            // with the value ApplyThreshold gives it; moving them above those assignments would
            // change which value wins.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAlarmInAlarm
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAlarmInAlarm");
            // Uses the same level setup as AwsInstancesFailedStatus, with no ApplyThreshold call
            // and no scale or formatter.
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.MidValue.Enabled = false;
            stressDescriptor.HighValue.Threshold = 1;
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            // Add to collection
            col.Add(cdesc);
            // Set AwsRunningInstances
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsRunningInstances");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            // No DisableThresholds and no Enabled change here; the LoadValues are zeroed and then
            // both levels go through ApplyThreshold with false, 0, 0.
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Set this counter disabled values
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.MidValue.LoadValue = 0;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsStoppedInstances
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsStoppedInstances");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Same ApplyThreshold calls as AwsRunningInstances, but the LoadValues are not
            // assigned and keep what Default holds.
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderEc2Cost
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderEc2Cost");
            // Opens a group of eleven counters, through AwsFolderUnUtilizedCost, that share this
            // PaintStyle exactly: Labeled by _Value, MaxScale 5000, CleanLabeledCounterFormatter
            // and NumberFormat "Cents".
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            // Only this counter and AwsFolderAttachedStorage in the group zero the LoadValues; the
            // other nine leave them as Default provides, and here the zeroing comes before
            // SeverityBy rather than after.
            stressDescriptor.MidValue.LoadValue = 0;
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Every counter in the group passes false, 0, 0 to ApplyThreshold for both levels.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAttachedStorage
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAttachedStorage");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            // Same LoadValue zeroing as AwsFolderEc2Cost; the detached counter below skips it.
            stressDescriptor.MidValue.LoadValue = 0;
            stressDescriptor.HighValue.LoadValue = 0;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDetachedStorage
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDetachedStorage");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Matches AwsFolderAttachedStorage except that the LoadValues are not assigned.
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAttachedSnapshots
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAttachedSnapshots");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // The snapshot pair repeats the group's PaintStyle and ApplyThreshold calls with no
            // LoadValue writes.
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDetachedSnapshots
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDetachedSnapshots");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderAttachedIps
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderAttachedIps");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // The IP pair follows the same settings as the snapshot pair.
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDetachedIps
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDetachedIps");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderTotalCost
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderTotalCost");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // The remaining cost counters up to AwsFolderUnUtilizedCost differ from the snapshot
            // and IP counters only in name.
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderMontlyCost
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderMontlyCost");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderUpfrontCost
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderUpfrontCost");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderUnUtilizedCost
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderUnUtilizedCost");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // Last counter of the MaxScale 5000 group; the two counters after it set no formatter
            // or NumberFormat.
            cdesc.PaintStyle.MaxScale = 5000;
            cdesc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            cdesc.PaintStyle.NumberFormat = "Cents";
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderNumOfUnUtilized
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderNumOfUnUtilized");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // MaxScale 10, with no formatter or NumberFormat, so values are shown with whatever
            // defaults the PaintStyle starts with.
            cdesc.PaintStyle.MaxScale = 10;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // HighValue gets true with 1 while MidValue gets false with 0, so only HighValue
            // receives a true flag and a nonzero number.
            ApplyThreshold(stressDescriptor.HighValue, true, 1, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            // Add to collection
            col.Add(cdesc);
            // Set AwsFolderDaysToNextRi
            cdesc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AwsFolderDaysToNextRi");
            cdesc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Labeled;
            cdesc.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // MaxScale 30 is the same number passed to ApplyThreshold for HighValue below.
            cdesc.PaintStyle.MaxScale = 30;
            stressDescriptor = cdesc.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties._Value;
            // HighValue receives 30 and MidValue 60, both with true; the order runs opposite to
            // AwsAvgCpuUtilzation, where HighValue received the larger number (90 against 80).
            ApplyThreshold(stressDescriptor.HighValue, true, 30, 0);
            ApplyThreshold(stressDescriptor.MidValue, true, 60, 0);
            // Add to collection
            col.Add(cdesc); 

            // The collection holds the 24 descriptors added above, in the order of the Add calls;
            // each name appears once, and nothing here checks for duplicates.
            return col;
        }
        #endregion
    }
}
