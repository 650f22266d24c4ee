using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Fields and Properties...

        /// <summary>
        /// One mebibyte, 1024 * 1024 = 1048576 bytes. Byte thresholds below are written as a
        /// multiple of it, so 500ul * mega is 524288000.
        /// </summary>
        private ulong mega = 1024ul * 1024ul;

        #endregion

        #region Fill Data...

        /// <summary>
        /// Builds one CounterDescriptor per named counter and adds it to a new collection, one
        /// after another. Each block sets the paint style first, then the Default stress
        /// descriptor. For most blocks, ApplyThreshold is given the critical level with load 2 and
        /// the warning level with load 1. A new collection is returned on every call.
        /// </summary>
        private CounterDescriptorCollection GetSimpleSchemaDescriptors()
        {
            CounterDescriptorCollection collection = new CounterDescriptorCollection();

            CounterDescriptor counterDescriptor;
            // The counter name passed to the constructor is the only thing that tells these
            // entries apart. Duplicate names are not checked here.
            counterDescriptor = new CounterDescriptor("AvgHostCPU");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            // MinScale is 100 here but 10 for AvgHostMem. Both share MaxScale 100 and the percent
            // format.
            counterDescriptor.PaintStyle.MinScale = 100u;
            // The backslash makes % a literal character in the .NET custom format. Without it, the
            // value would be multiplied by 100, so 85 shows as "85%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx.SeverityBy = CounterProperties.Value;
            // This sets critical at 90 and warning at 80. The critical value must stay above the
            // warning value for this rising counter.
            ApplyThreshold(stressDescriptorEx.HighValue, true, 90ul, 2);
            ApplyThreshold(stressDescriptorEx.MidValue, true, 80ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgHostMem");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx9 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx9.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx9.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx9.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HostCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            // -17 is used as MaxScale by several count and byte charts. It is kept exactly as
            // written.
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 5u;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptorEx8 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx8.SeverityBy = CounterProperties.Value;
            // An error reading on this counter is rated OK, so a failed read raises no alarm.
            stressDescriptorEx8.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(stressDescriptorEx8.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx8.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GPUs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 5u;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptorEx7 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx7.SeverityBy = CounterProperties.Value;
            stressDescriptorEx7.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(stressDescriptorEx7.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx7.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vGPUs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 5u;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptorEx6 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx6.SeverityBy = CounterProperties.Value;
            stressDescriptorEx6.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(stressDescriptorEx6.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx6.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptorEx5 = counterDescriptor.StressDescriptorEx.Default;
            // Thresholds are disabled before the ApplyThreshold calls. Both calls still pass
            // false.
            stressDescriptorEx5.DisableThresholds();
            ApplyThreshold(stressDescriptorEx5.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx5.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("CriticalStressedVMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx4 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx4.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx4.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HighStressedVMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx3 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx3.DisableThresholds();
            ApplyThreshold(stressDescriptorEx3.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx3.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("MidStressedVMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx2 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx2.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx2.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("LowStressedVMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx1 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx1.DisableThresholds();
            ApplyThreshold(stressDescriptorEx1.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx1.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("CriticalStressedHosts");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx24 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx24.SeverityBy = CounterProperties.Value;
            // Critical is 20 and warning is 10, lower than the 50/25 used for HighStressedHosts.
            ApplyThreshold(stressDescriptorEx24.HighValue, true, 20ul, 2);
            ApplyThreshold(stressDescriptorEx24.MidValue, true, 10ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HighStressedHosts");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx23 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx23.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx23.HighValue, true, 50ul, 2);
            ApplyThreshold(stressDescriptorEx23.MidValue, true, 25ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("MidStressedHosts");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx22 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx22.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx22.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("LowStressedHosts");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx21 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx21.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx21.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("CriticalStressedGpus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx20 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx20.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx20.HighValue, true, 20ul, 2);
            ApplyThreshold(stressDescriptorEx20.MidValue, true, 10ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HighStressedGpus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx19 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx19.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx19.HighValue, true, 50ul, 2);
            ApplyThreshold(stressDescriptorEx19.MidValue, true, 25ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("MidStressedGpus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx18 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx18.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx18.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("LowStressedGpus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx17 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx17.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx17.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HAStatus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 1L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // HAStatus uses the reversed labelled formatter, while DRSStatus below uses the plain
            // one. Both are 0-to-1 charts (MaxScale 1, MinScale 0).
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            CounterStressDescriptor stressDescriptorEx16 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx16.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx16.HighValue, false, 0ul, 2);
            // Only the warning level is enabled, at 1, with a load of 2. That load is the same as
            // the critical level's load.
            ApplyThreshold(stressDescriptorEx16.MidValue, true, 1ul, 2);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DRSStatus");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 1L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            CounterStressDescriptor stressDescriptorEx15 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx15.HighValue, false, 0ul, 2);
            // Unlike HAStatus, the warning level here is passed false, and SeverityBy is not set.
            ApplyThreshold(stressDescriptorEx15.MidValue, false, 1ul, 2);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMHostCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 30L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            CounterStressDescriptor stressDescriptorEx14 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx14.ErrStressLevel = CounterErrorStressLevel.OK;
            // The load value is 0 on both levels, unlike the 2/1 pair used elsewhere.
            ApplyThreshold(stressDescriptorEx14.HighValue, false, 0ul, 0);
            ApplyThreshold(stressDescriptorEx14.MidValue, false, 0ul, 0);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("RunningVMCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 20L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            CounterStressDescriptor stressDescriptorEx13 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx13.HighValue, false, 0ul, 0);
            ApplyThreshold(stressDescriptorEx13.MidValue, false, 0ul, 0);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HostAverageDiskIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 20L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            CounterStressDescriptor stressDescriptorEx12 = counterDescriptor.StressDescriptorEx.Default;
            // The limits of 1500 and 750 are passed with a load of 0, unlike the other enabled
            // counters.
            ApplyThreshold(stressDescriptorEx12.HighValue, true, 1500ul, 0);
            ApplyThreshold(stressDescriptorEx12.MidValue, true, 750ul, 0);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("ReadWriteAverageDiskLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            // The tag is appended after the number using " ({0})". For example, 18 with tag X
            // shows as "18 ms (X)".
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx11 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx11.SeverityBy = CounterProperties.Value;
            // Critical is 22 and warning is 17. DatastoreWriteLatency uses 20/15, and the VM
            // virtual-disk latencies use 22/15.
            ApplyThreshold(stressDescriptorEx11.HighValue, true, 22ul, 2);
            ApplyThreshold(stressDescriptorEx11.MidValue, true, 17ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HostNICaverageusage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            // This string has no digit placeholder, so the .NET format prints it as is in place of
            // the number.
            counterDescriptor.PaintStyle.NumberFormat = "Net KB/s";
            // Threshold edits for this counter use MemorySize.MEGA as the factor. The same factor
            // is set on DatastoreFreeSpace and VMPhysicalMemoryUsed.
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;
            CounterStressDescriptor stressDescriptorEx10 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx10.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx10.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx10.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("HostNICdroppedpackets");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptorEx25 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx25.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx25.HighValue, true, 10ul, 2);
            ApplyThreshold(stressDescriptorEx25.MidValue, true, 1ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 50L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            CounterStressDescriptor stressDescriptorEx26 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx26.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx26.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("TotalDatastoresCapacity");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 50L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stressDescriptorEx27 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx27.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx27.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreFreeSpace");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;
            CounterStressDescriptor stressDescriptorEx28 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx28.SeverityBy = CounterProperties.Value;
            // These Threshold assignments are followed by ApplyThreshold calls on the same two
            // levels with the same byte counts: 1000 * 1048576 = 1048576000 and 500 * 1048576 =
            // 524288000. Whatever ApplyThreshold stores is what remains, so change both places
            // together.
            stressDescriptorEx28.MidValue.Threshold = 1000ul * mega;
            stressDescriptorEx28.HighValue.Threshold = 500ul * mega;
            // The critical limit, 500 MiB, is smaller than the warning limit, 1000 MiB. This order
            // is the reverse of the latency and IOPS counters, where the critical number is the
            // larger one.
            ApplyThreshold(stressDescriptorEx28.HighValue, true, 524288000ul, 2);
            ApplyThreshold(stressDescriptorEx28.MidValue, true, 1048576000ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreReadIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptorEx29 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx29.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx29.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx29.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreWriteIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptorEx30 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx30.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx30.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx30.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreReadLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stressDescriptorEx31 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx31.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx31.HighValue, true, 22ul, 2);
            ApplyThreshold(stressDescriptorEx31.MidValue, true, 17ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreWriteLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stressDescriptorEx32 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx32.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx32.HighValue, true, 20ul, 2);
            ApplyThreshold(stressDescriptorEx32.MidValue, true, 15ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreReadRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor stressDescriptorEx33 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx33.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx33.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx33.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DatastoreWriteRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 0L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor stressDescriptorEx34 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx34.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx34.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx34.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMHostCPUUsage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx35 = counterDescriptor.StressDescriptorEx.Default;
            // Severity for this counter is taken from the AvgHostCPU property, not from Value,
            // even though the bar is drawn from Value.
            stressDescriptorEx35.SeverityBy = CounterProperties.AvgHostCPU;
            ApplyThreshold(stressDescriptorEx35.HighValue, true, 90ul, 2);
            ApplyThreshold(stressDescriptorEx35.MidValue, true, 80ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMCPUReady");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = 100L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor stressDescriptorEx36 = counterDescriptor.StressDescriptorEx.Default;
            // Like VMHostCPUUsage, severity comes from AvgHostCPU while the display uses Value.
            // The 10 and 5 limits are therefore matched against that property.
            stressDescriptorEx36.SeverityBy = CounterProperties.AvgHostCPU;
            ApplyThreshold(stressDescriptorEx36.HighValue, true, 10ul, 2);
            ApplyThreshold(stressDescriptorEx36.MidValue, true, 5ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMPhysicalMemoryUsed");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;
            CounterStressDescriptor stressDescriptorEx37 = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptorEx37.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx37.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMActiveMemory");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 100u;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stressDescriptorEx38 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx38.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx38.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx38.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskReadIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx39 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx39.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx39.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx39.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskWriteIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx40 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx40.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx40.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx40.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskReadsKBps");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx41 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx41.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx41.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx41.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskWritesKBps");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx42 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx42.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx42.HighValue, false, 0ul, 2);
            ApplyThreshold(stressDescriptorEx42.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskReadLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx43 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx43.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx43.HighValue, true, 22ul, 2);
            ApplyThreshold(stressDescriptorEx43.MidValue, true, 15ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("VMVirtualDiskWritLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = -17L;
            counterDescriptor.PaintStyle.MinScale = 10u;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stressDescriptorEx44 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptorEx44.SeverityBy = CounterProperties.Value;
            ApplyThreshold(stressDescriptorEx44.HighValue, true, 22ul, 2);
            ApplyThreshold(stressDescriptorEx44.MidValue, true, 15ul, 1);
            collection.Add(counterDescriptor);
            counterDescriptor = new CounterDescriptor("vSANFreeCapacity");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // MaxScale is 1 for all the vSAN-style counters from here on. MinScale is left at its
            // default.
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            var cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;

            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            // The byte limits are 209715200 = 200 * 1048576 (200 MiB) for critical and 524288000 =
            // 500 * 1048576 (500 MiB) for warning. As with DatastoreFreeSpace, the critical number
            // is the smaller one.
            ApplyThreshold(cd.HighValue, true, 209715200ul, 2);
            ApplyThreshold(cd.MidValue, true, 524288000ul, 1);

            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANHealth");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;

            // These fields are set one by one before ApplyThreshold is called for the same level
            // with the same threshold, 95 for warning and 90 for critical. The critical threshold
            // is below the warning one here.
            cd.MidValue.Enabled = true;
            cd.MidValue.Threshold = 95ul;
            // The duration of 300 is paired with TimeUnits.Seconds. The later counters use 0 with
            // Minutes.
            cd.MidValue.DurationInSeconds = 300;
            cd.MidValue.LoadValue = 1;
            cd.MidValue.TimeUnits = TimeUnits.Seconds;

            cd.HighValue.Enabled = true;
            cd.HighValue.Threshold = 90ul;
            cd.HighValue.DurationInSeconds = 300;
            cd.HighValue.LoadValue = 2;
            cd.HighValue.TimeUnits = TimeUnits.Seconds;

            cd.ErrStressLevel = CounterErrorStressLevel.OK;

            ApplyThreshold(cd.HighValue, true, 90ul, 2);
            ApplyThreshold(cd.MidValue, true, 95ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANCongestions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            counterDescriptor.PaintStyle.MaxScale = 1;
            cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;

            cd.MidValue.Enabled = true;
            cd.MidValue.Threshold = 10ul;
            cd.MidValue.DurationInSeconds = 0;
            cd.MidValue.LoadValue = 1;
            cd.MidValue.TimeUnits = TimeUnits.Minutes;

            cd.HighValue.Enabled = true;
            cd.HighValue.Threshold = 30ul;
            cd.HighValue.DurationInSeconds = 0;
            // The LoadValue of 3 set here is followed by ApplyThreshold with 2 for the same level.
            // Keep this in mind if the order of these steps is changed.
            cd.HighValue.LoadValue = 3;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;
            // Both N/A and error readings are rated OK, so neither raises an alarm.
            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(cd.HighValue, true, 30ul, 2);
            ApplyThreshold(cd.MidValue, true, 10ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANInboundPacketLossRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            // This line ends with a doubled semicolon. The extra one is an empty statement and
            // changes nothing.
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%"; ;
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            // MaxScale is set after the stress descriptor is fetched. This is only a difference in
            // order, as the two objects are set independently.
            counterDescriptor.PaintStyle.MaxScale = 1;
            cd.SeverityBy = CounterProperties.Value;

            // The warning level is turned off here and passed false again below.
            cd.MidValue.Enabled = false;
            cd.MidValue.LoadValue = 0;

            cd.HighValue.Enabled = true;
            // The threshold of 0 written here is followed by ApplyThreshold(HighValue, true, 1ul,
            // 2). That call writes to the same level after this one.
            cd.HighValue.Threshold = 0ul;
            cd.HighValue.DurationInSeconds = 0;
            cd.HighValue.LoadValue = 3;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;
            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            // The only alarm level is critical at 1. The warning level is passed false with 0.
            ApplyThreshold(cd.HighValue, true, 1ul, 2);
            ApplyThreshold(cd.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANOutboundPacketLossRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%"; ;
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            counterDescriptor.PaintStyle.MaxScale = 1;
            cd.SeverityBy = CounterProperties.Value;

            cd.MidValue.Enabled = false;
            cd.MidValue.LoadValue = 0;

            cd.HighValue.Enabled = true;
            // Same layout as the inbound counter: a critical threshold of 0 is written directly,
            // then ApplyThreshold supplies 1. The warning level stays disabled.
            cd.HighValue.Threshold = 0ul;
            cd.HighValue.DurationInSeconds = 0;
            cd.HighValue.LoadValue = 3;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;
            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            ApplyThreshold(cd.HighValue, true, 1ul, 2);
            ApplyThreshold(cd.MidValue, false, 0ul, 1);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANCacheHitRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.eChart;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;
            // Only the warning level's Enabled flag is touched directly. The critical level's flag
            // comes only from ApplyThreshold.
            cd.MidValue.Enabled = false;
            cd.MidValue.DurationInSeconds = 0;
            cd.MidValue.TimeUnits = TimeUnits.Minutes;

            cd.HighValue.DurationInSeconds = 0;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;

            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            // Both levels are passed false with a load of 0. The 25 and 35 values are recorded,
            // but the flags match those of counters with no alarm. For this hit-rate counter,
            // critical is again below warning.
            ApplyThreshold(cd.HighValue, false, 25ul, 0);
            ApplyThreshold(cd.MidValue, false, 35ul, 0);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("ReadCacheHitRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;
            cd.MidValue.DurationInSeconds = 0;
            cd.MidValue.TimeUnits = TimeUnits.Minutes;

            cd.HighValue.DurationInSeconds = 0;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;
            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            // As with vSANCacheHitRate, both levels are passed false with a load of 0. The
            // thresholds of 75 and 95 place critical below warning.
            ApplyThreshold(cd.HighValue, false, 75ul, 0);
            ApplyThreshold(cd.MidValue, false, 95ul, 0);
            collection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("WriteBufferMinFreePercentage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.ePercentHorizontalBar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            cd = counterDescriptor.StressDescriptorEx.Default;
            cd.SeverityBy = CounterProperties.Value;
            cd.MidValue.DurationInSeconds = 0;
            cd.MidValue.TimeUnits = TimeUnits.Minutes;

            cd.HighValue.DurationInSeconds = 0;
            cd.HighValue.TimeUnits = TimeUnits.Minutes;
            cd.NAStressLevel = CounterErrorStressLevel.OK;
            cd.ErrStressLevel = CounterErrorStressLevel.OK;
            // Critical is 10 and warning is 30, so a lower free-buffer percentage is the more
            // severe one.
            ApplyThreshold(cd.HighValue, true, 10ul, 2);
            ApplyThreshold(cd.MidValue, true, 30ul, 1);
            collection.Add(counterDescriptor);

            // Every descriptor added above is returned in the order it was added.
            return collection;
        }

        #endregion
    }
}
