/*
 * Builds the storage counter descriptors for the console schema as one ordered collection. Each of
 * the twenty-four entries follows the same steps. It creates a CounterDescriptor by name, then
 * sets its paint style: display type, a rule-based display source, a number format and sometimes
 * scale values. It then takes the descriptor's Default stress entry, sets that entry's severity
 * source and error levels, and passes its High and Mid values to the ApplyThreshold helper before
 * the descriptor is added. One local is rebound for each counter, so the collection's order
 * matches the order of the blocks here.
 */
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Creates a fresh collection and fresh descriptors on each call. Every descriptor gets
        /// ruleCounterEngine as both its paint DisplayBy and its stress SeverityBy. Every block
        /// passes the High value to ApplyThreshold before the Mid value.
        /// </summary>
        private CounterDescriptorCollection BuildCounterDescriptors2()
        {
            CounterDescriptorCollection retVal = new CounterDescriptorCollection();

            // Rebinding this single local never alters descriptors that are already in retVal,
            // because only the variable changes. Each block must reach its Add before the next
            // new, or its descriptor is dropped.
            CounterDescriptor counterDescriptor = null;

            // Free space in bytes, drawn as a bar. It and vSANFreeCapacity are the only byte
            // counters here that carry active thresholds.
            counterDescriptor = new CounterDescriptor("FreeSpace");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // FreeSpace is the only descriptor given a negative MaxScale. The text counters that
            // set a scale use MaxScale 0 with MinScale 10, and vSANFreeCapacity uses 1.
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // The edit threshold factor is the MemorySize.MEGA constant, and this is the only
            // descriptor in the method that sets one.
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            var fsttd = counterDescriptor.StressDescriptorEx.Default;
            fsttd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // The products are int constant expressions: 200 * 1024 * 1024 = 209,715,200 and 500 *
            // 1024 * 1024 = 524,288,000, both under int.MaxValue (2,147,483,647). A multiplier of
            // 2048 or more would overflow and fail to compile. The High number here is the smaller
            // one, the reverse of the latency counters.
            ApplyThreshold(fsttd.HighValue, true, 200 * 1024 * 1024, 2);
            ApplyThreshold(fsttd.MidValue, true, 500 * 1024 * 1024, 1);
            retVal.Add(counterDescriptor);

            // Write latency is shown as text such as "12 ms". ErrStressLevel is forced to None,
            // whereas blocks that skip that line keep whatever the Default entry already holds.
            counterDescriptor = new CounterDescriptor("WriteLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            var wltd = counterDescriptor.StressDescriptorEx.Default;
            wltd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            wltd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // High is 20 and Mid is 15, so High sits above Mid. Latency, IOPS and ActiveTime all
            // use this order.
            ApplyThreshold(wltd.HighValue, true, 20, 2);
            ApplyThreshold(wltd.MidValue, true, 15, 1);
            retVal.Add(counterDescriptor);

            // Read as a .NET custom numeric format, "#0" prints a whole number with at least one
            // digit, so 1234.6 shows as 1235 and 0 shows as 0.
            counterDescriptor = new CounterDescriptor("IOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var iplaotd = counterDescriptor.StressDescriptorEx.Default;
            iplaotd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // These direct assignments use the same numbers, 1000 and 2000, that are passed to
            // ApplyThreshold just below. Keep both places in step when changing either one.
            iplaotd.MidValue.Threshold = 1000;
            iplaotd.HighValue.Threshold = 2000;
            iplaotd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // Both calls pass 0 as the last argument, as ReadIOPS, SDRSReadLatency and
            // SDRSWriteLatency also do, whereas most pairs pass 2 for High and 1 for Mid.
            ApplyThreshold(iplaotd.HighValue, true, 2000, 0);
            ApplyThreshold(iplaotd.MidValue, true, 1000, 0);
            retVal.Add(counterDescriptor);

            // WriteIOPS uses the same 2000 and 1000 numbers as IOPS and ReadIOPS, but passes 2 for
            // High and 0 for Mid as the last arguments.
            counterDescriptor = new CounterDescriptor("WriteIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var witd = counterDescriptor.StressDescriptorEx.Default;
            witd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            witd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(witd.HighValue, true, 2000, 2);
            ApplyThreshold(witd.MidValue, true, 1000, 0);
            retVal.Add(counterDescriptor);

            // Under .NET custom formatting, " KB/s" is copied as literal text and does no unit
            // conversion. The counter's value must therefore already be in kilobytes per second.
            counterDescriptor = new CounterDescriptor("WriteRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            var wrtd = counterDescriptor.StressDescriptorEx.Default;
            wrtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // DisableThresholds runs on the Default entry first, and the two ApplyThreshold calls
            // after it pass false with a 0 number. DatastoreMaxQueueDepth repeats this order.
            wrtd.DisableThresholds();
            wrtd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(wrtd.HighValue, false, 0, 2);
            ApplyThreshold(wrtd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // SDRSWriteIOPS passes false with 0 for both thresholds without calling
            // DisableThresholds. It never sets ErrStressLevel, so that stays at the Default
            // entry's own value.
            counterDescriptor = new CounterDescriptor("SDRSWriteIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var sdrwitd = counterDescriptor.StressDescriptorEx.Default;
            sdrwitd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ApplyThreshold(sdrwitd.HighValue, false, 0, 2);
            ApplyThreshold(sdrwitd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // SDRSReadLatency uses the same 20 and 15 as WriteLatency, but passes 0 as the last
            // argument for both. It also leaves ErrStressLevel unchanged.
            counterDescriptor = new CounterDescriptor("SDRSReadLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            var sdrrltd = counterDescriptor.StressDescriptorEx.Default;
            sdrrltd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ApplyThreshold(sdrrltd.HighValue, true, 20, 0);
            ApplyThreshold(sdrrltd.MidValue, true, 15, 0);
            retVal.Add(counterDescriptor);

            // I/OLatency uses 22 and 17, the same numbers as ReadLatency further down. The slash
            // is simply part of the name string.
            counterDescriptor = new CounterDescriptor("I/OLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            var ioltd = counterDescriptor.StressDescriptorEx.Default;
            ioltd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ApplyThreshold(ioltd.HighValue, true, 22, 2);
            ApplyThreshold(ioltd.MidValue, true, 17, 1);
            retVal.Add(counterDescriptor);

            // Its "#0" format gives SDRSReadRate no unit suffix, unlike ReadRate and WriteRate,
            // which both append " KB/s".
            counterDescriptor = new CounterDescriptor("SDRSReadRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var sdrrrtdf = counterDescriptor.StressDescriptorEx.Default;
            sdrrrtdf.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ApplyThreshold(sdrrrtdf.HighValue, false, 0, 2);
            ApplyThreshold(sdrrrtdf.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // ActiveTime is the only percentage bar in this method that sets MaxScale and
            // MinScale.
            counterDescriptor = new CounterDescriptor("ActiveTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            // The C# literal "#0\\%" is the string #0\%. In .NET custom numeric formatting the
            // backslash makes % a literal sign, so a value of 7 prints as 7% rather than being
            // multiplied by 100 to 700%.
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            var atd = counterDescriptor.StressDescriptorEx.Default;
            atd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // High 10 sits above Mid 5, so ActiveTime follows the latency order, not the inverted
            // order of the free-space counters.
            ApplyThreshold(atd.HighValue, true, 10, 2);
            ApplyThreshold(atd.MidValue, true, 5, 1);
            retVal.Add(counterDescriptor);

            // DatastoreMaxQueueDepth calls DisableThresholds like WriteRate does. It never sets
            // ErrStressLevel, so it keeps the Default entry's value.
            counterDescriptor = new CounterDescriptor("DatastoreMaxQueueDepth");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var dmqdtd = counterDescriptor.StressDescriptorEx.Default;
            dmqdtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            dmqdtd.DisableThresholds();
            ApplyThreshold(dmqdtd.HighValue, false, 0, 2);
            ApplyThreshold(dmqdtd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // ReadRate matches WriteRate in format and ErrStressLevel. It passes false to
            // ApplyThreshold without calling DisableThresholds first.
            counterDescriptor = new CounterDescriptor("ReadRate");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            var rttd = counterDescriptor.StressDescriptorEx.Default;
            rttd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            rttd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(rttd.HighValue, false, 0, 2);
            ApplyThreshold(rttd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // SDRSWriteLatency mirrors SDRSReadLatency: 20 and 15, trailing 0s, and ErrStressLevel
            // left untouched.
            counterDescriptor = new CounterDescriptor("SDRSWriteLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            var sdrwltd = counterDescriptor.StressDescriptorEx.Default;
            sdrwltd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ApplyThreshold(sdrwltd.HighValue, true, 20, 0);
            ApplyThreshold(sdrwltd.MidValue, true, 15, 0);
            retVal.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("ReadLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            var rltddd = counterDescriptor.StressDescriptorEx.Default;
            rltddd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // As with IOPS, the numbers 17 and 22 are assigned directly and then passed again to
            // ApplyThreshold below, so an edit to one needs the same edit to the other.
            rltddd.MidValue.Threshold = 17;
            rltddd.HighValue.Threshold = 22;
            rltddd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(rltddd.HighValue, true, 22, 2);
            ApplyThreshold(rltddd.MidValue, true, 17, 1);
            retVal.Add(counterDescriptor);

            // ReadIOPS repeats IOPS's 2000 and 1000 with trailing 0s, but only through
            // ApplyThreshold, with no direct Threshold assignments.
            counterDescriptor = new CounterDescriptor("ReadIOPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var ritd = counterDescriptor.StressDescriptorEx.Default;
            ritd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            ritd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(ritd.HighValue, true, 2000, 0);
            ApplyThreshold(ritd.MidValue, true, 1000, 0);
            retVal.Add(counterDescriptor);

            // From this block on, MinScale is never set and MaxScale is set only on
            // vSANFreeCapacity. These descriptors keep whatever scale values a new
            // CounterDescriptor's paint style starts with.
            counterDescriptor = new CounterDescriptor("FreeSpacePercentage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            var fsptd = counterDescriptor.StressDescriptorEx.Default;
            fsptd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // High 5 lies below Mid 10, the same inverted order as the free-space byte thresholds.
            ApplyThreshold(fsptd.HighValue, true, 5, 2);
            ApplyThreshold(fsptd.MidValue, true, 10, 1);
            retVal.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANCongestions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var vSANCongestionstd = counterDescriptor.StressDescriptorEx.Default;
            vSANCongestionstd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // Only this counter sets MidValue.Enabled directly. Both durations are zeroed with
            // TimeUnits.N_A, in contrast to vSANHealth, which uses 300 seconds.
            vSANCongestionstd.MidValue.Enabled = true;
            vSANCongestionstd.MidValue.DurationInSeconds = 0;
            vSANCongestionstd.MidValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.N_A;
            vSANCongestionstd.HighValue.DurationInSeconds = 0;
            vSANCongestionstd.HighValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.N_A;
            // NAStressLevel is set only here and on vSANHealth, and both of these also set
            // ErrStressLevel to None.
            vSANCongestionstd.NAStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            vSANCongestionstd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // High 30 above Mid 10, passed with the usual 2 and 1 as last arguments.
            ApplyThreshold(vSANCongestionstd.HighValue, true, 30, 2);
            ApplyThreshold(vSANCongestionstd.MidValue, true, 10, 1);
            retVal.Add(counterDescriptor);

            // vSANOutstandingIO and the four capacity counters after it all pass false with 0 for
            // both thresholds and set ErrStressLevel to None. They differ only in name and number
            // format.
            counterDescriptor = new CounterDescriptor("vSANOutstandingIO");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            var vSANOutstandingIOtd = counterDescriptor.StressDescriptorEx.Default;
            vSANOutstandingIOtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANOutstandingIOtd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(vSANOutstandingIOtd.HighValue, false, 0, 2);
            ApplyThreshold(vSANOutstandingIOtd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("vSANTotalUsedCapacity");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // Unlike the "#0" patterns, "Bytes" holds no digit placeholder. FreeSpace,
            // vSANFreeCapacity and the other vSAN capacity counters use the same string.
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            var vSANTotalUsedCapacitytd = counterDescriptor.StressDescriptorEx.Default;
            vSANTotalUsedCapacitytd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANTotalUsedCapacitytd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(vSANTotalUsedCapacitytd.HighValue, false, 0, 2);
            ApplyThreshold(vSANTotalUsedCapacitytd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // Same configuration as vSANTotalUsedCapacity, apart from the name.
            counterDescriptor = new CounterDescriptor("vSANTotalUsedPhysicallyWritten");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            var vSANTotalUsedPhysicallyWrittentd = counterDescriptor.StressDescriptorEx.Default;
            vSANTotalUsedPhysicallyWrittentd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANTotalUsedPhysicallyWrittentd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(vSANTotalUsedPhysicallyWrittentd.HighValue, false, 0, 2);
            ApplyThreshold(vSANTotalUsedPhysicallyWrittentd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // Same configuration as vSANTotalUsedCapacity, apart from the name.
            counterDescriptor = new CounterDescriptor("vSANTotalUsedVMOverreserved");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            var vSANTotalUsedVMOverreservedtd = counterDescriptor.StressDescriptorEx.Default;
            vSANTotalUsedVMOverreservedtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANTotalUsedVMOverreservedtd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(vSANTotalUsedVMOverreservedtd.HighValue, false, 0, 2);
            ApplyThreshold(vSANTotalUsedVMOverreservedtd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // Same configuration as vSANTotalUsedCapacity, apart from the name.
            counterDescriptor = new CounterDescriptor("vSANTotalSystemOverhead");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            var vSANTotalSystemOverheadtd = counterDescriptor.StressDescriptorEx.Default;
            vSANTotalSystemOverheadtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANTotalSystemOverheadtd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            ApplyThreshold(vSANTotalSystemOverheadtd.HighValue, false, 0, 2);
            ApplyThreshold(vSANTotalSystemOverheadtd.MidValue, false, 0, 1);
            retVal.Add(counterDescriptor);

            // vSANFreeCapacity is the only descriptor here that appends a tag to its displayed
            // value.
            counterDescriptor = new CounterDescriptor("vSANFreeCapacity");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // MaxScale 1 differs from FreeSpace's -17 and from the 0 used by the text counters.
            // MinScale is left unset here.
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            // If this string goes through .NET composite formatting, {0} takes the tag, so a tag T
            // appears as " (T)" after the value, with a leading space separating it.
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            var vSANFreeCapacitytd = counterDescriptor.StressDescriptorEx.Default;
            vSANFreeCapacitytd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            vSANFreeCapacitytd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // These are the same byte thresholds as FreeSpace: High at 209,715,200 and Mid at
            // 524,288,000, with the High number again the smaller one.
            ApplyThreshold(vSANFreeCapacitytd.HighValue, true, 200 * 1024 * 1024, 2);
            ApplyThreshold(vSANFreeCapacitytd.MidValue, true, 500 * 1024 * 1024, 1);
            retVal.Add(counterDescriptor);

            // vSANHealth is a percentage bar and the only counter here that gives its thresholds a
            // nonzero duration.
            counterDescriptor = new CounterDescriptor("vSANHealth");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            var vSANHealthtd = counterDescriptor.StressDescriptorEx.Default;
            vSANHealthtd.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.ruleCounterEngine;
            // Both thresholds carry 300 in DurationInSeconds with TimeUnits.Seconds, which is five
            // minutes. The duration number and the unit are set as a pair, just as vSANCongestions
            // pairs 0 with N_A.
            vSANHealthtd.MidValue.DurationInSeconds = 300;
            vSANHealthtd.MidValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.Seconds;
            vSANHealthtd.HighValue.DurationInSeconds = 300;
            vSANHealthtd.HighValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.Seconds;
            vSANHealthtd.NAStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            vSANHealthtd.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // High 90 sits below Mid 95, the inverted order shared with FreeSpacePercentage.
            ApplyThreshold(vSANHealthtd.HighValue, true, 90, 2);
            ApplyThreshold(vSANHealthtd.MidValue, true, 95, 1);
            retVal.Add(counterDescriptor);

            // The parentheses only group the expression. The collection is returned holding all
            // twenty-four descriptors, in the order they were added.
            return (retVal);
        }
    }
}
