/*
 * Builds the descriptor set for 28 disk and storage counters, each keyed by a counter name string.
 * For each counter it sets paint options (display type, colour mapping, scale bounds, and a number
 * format or formatter name). It then takes the counter's default stress descriptor, sets its
 * severity colouring, and passes its HighValue and MidValue entries to ApplyThreshold with a flag
 * and two numbers. The finished descriptor goes into one collection, which is returned. Only the
 * inherited ByteUnitScale and ApplyThreshold members come from elsewhere in the class.
 */
namespace CalnoRix.ZalriVio.Schema {
    
    
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory {
        
        /// <summary>
        /// Returns a new collection on every call, so callers never share a list through this
        /// method. Nothing is read from instance state except ByteUnitScale, and nothing is cached.
        /// The trailing 5 marks this as one of a numbered series of builder methods; the name alone
        /// says nothing about which counters belong in it.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection BuildCounterDescriptors5() {
            // The collection fills in the order the counters are configured below. Reordering the
            // blocks changes the order in which Add receives them.
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection c = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();
            // One variable is reused for every counter. Each block assigns a fresh instance before
            // touching PaintStyle, and calls Add before the next reassignment. A setting added to
            // a block after the following "new" line would land on the next counter, not the one
            // intended.
            CalnoRix.ZalriVio.Client.CounterDescriptor counterDescriptor;
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FreeSpacePercentage");
            // Percentage is the display type for 18 of the 28 counters in this method, including
            // the byte-sized and queue-length ones. Value appears only on the per-second, KB/s,
            // average-bytes and split-IO counters.
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // MaxScale and MinScale are both 100 here; the same pair appears on the other
            // free-space percentage counter and on the size variance counter below.
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            // The backslash makes the percent sign a literal in .NET custom numeric formatting, so
            // the value is not multiplied by 100. Example: 7.4 renders as "7%" and 42.6 as "43%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor;
            // Fetches the counter's default stress settings, which the next lines configure
            // through this local. Each counter block declares its own numbered local for this,
            // from this one up to the _27 suffix.
            counterStresDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // The high entry gets the smaller number (5) and the mid entry the larger (10), the
            // reverse of the order used for queue lengths, transfer rates and mount time below.
            // The fourth argument is 2 for high and 1 for mid, a pattern repeated on most enabled
            // pairs.
            ApplyThreshold(counterStresDescriptor.HighValue, true, 5, 2);
            ApplyThreshold(counterStresDescriptor.MidValue, true, 10, 1);
            c.Add(counterDescriptor);
            // The first of six byte-sized counters: FreeSpace, Capacity, CurrentSize,
            // CurrentSizeOs, FsLogixDiskCompactedSize and FreeSpaceOs. All six repeat this exact
            // block apart from the name.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FreeSpace");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            // The literal 10u makes this unsigned arithmetic scaled by the inherited
            // ByteUnitScale. Every "Bytes" counter in this method uses the same lower bound.
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            // "Bytes" is not a standard .NET numeric format string. It is passed through as a name
            // for whatever formats this counter.
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // EditTresholdFactor is set only on the six counters with the "Bytes" number format.
            // No other counter here touches it.
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_1;
            counterStresDescriptor_1 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_1.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Both entries receive false with zero for the number and the fourth argument. The
            // same all-false pattern is used by every byte-sized counter and by ThinProvisioned.
            ApplyThreshold(counterStresDescriptor_1.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_1.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // Identical to the FreeSpace block above except for the counter name. A change to one
            // of the six byte-sized blocks must be repeated in the others to keep them matching.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("Capacity");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_2;
            counterStresDescriptor_2 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_2.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_2.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_2.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // Same byte-sized configuration as FreeSpace and Capacity.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CurrentSize");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_3;
            counterStresDescriptor_3 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_3.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_3.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_3.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // Same byte-sized configuration, keyed under the "Os" suffixed name.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CurrentSizeOs");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_4;
            counterStresDescriptor_4 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_4.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_4.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_4.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // Last of the first run of byte-sized counters; FreeSpaceOs further down repeats the
            // same settings.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FsLogixDiskCompactedSize");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_5;
            counterStresDescriptor_5 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_5.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_5.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_5.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // The first of four queue-length counters, which share a scale of -17 to 4 and the
            // "#0.#" format.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CurrentDiskQueueLength");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            // Shows at most one decimal place and at least one integer digit. Example: 2.46
            // renders as "2.5", 3.0 as "3", and 0.04 as "0".
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_6;
            counterStresDescriptor_6 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_6.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // The mid and high Threshold values are written directly here, and the ApplyThreshold
            // calls below then receive the same numbers (1 and 2) as their third argument. Because
            // the calls come after these assignments, anything ApplyThreshold writes to these
            // objects is what remains.
            counterStresDescriptor_6.MidValue.Threshold = 1;
            counterStresDescriptor_6.HighValue.Threshold = 2;
            // High receives 2,2 and mid receives 1,1, so both the number and the fourth argument
            // step up from mid to high.
            ApplyThreshold(counterStresDescriptor_6.HighValue, true, 2, 2);
            ApplyThreshold(counterStresDescriptor_6.MidValue, true, 1, 1);
            c.Add(counterDescriptor);
            // Same queue-length block as CurrentDiskQueueLength, including the direct Threshold
            // assignments before ApplyThreshold.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskQueueLength");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_7;
            counterStresDescriptor_7 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_7.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterStresDescriptor_7.MidValue.Threshold = 1;
            counterStresDescriptor_7.HighValue.Threshold = 2;
            ApplyThreshold(counterStresDescriptor_7.HighValue, true, 2, 2);
            ApplyThreshold(counterStresDescriptor_7.MidValue, true, 1, 1);
            c.Add(counterDescriptor);
            // Same queue-length block again, with direct Threshold assignments of 1 and 2.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskReadQueueLength");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_8;
            counterStresDescriptor_8 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_8.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterStresDescriptor_8.MidValue.Threshold = 1;
            counterStresDescriptor_8.HighValue.Threshold = 2;
            ApplyThreshold(counterStresDescriptor_8.HighValue, true, 2, 2);
            ApplyThreshold(counterStresDescriptor_8.MidValue, true, 1, 1);
            c.Add(counterDescriptor);
            // Same scale, format and ApplyThreshold arguments as the other three queue-length
            // counters.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskWriteQueueLength");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_9;
            counterStresDescriptor_9 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_9.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Unlike the three preceding queue-length blocks, this one sets no Threshold directly
            // before calling ApplyThreshold. The only values passed in come through these two
            // calls.
            ApplyThreshold(counterStresDescriptor_9.HighValue, true, 2, 2);
            ApplyThreshold(counterStresDescriptor_9.MidValue, true, 1, 1);
            c.Add(counterDescriptor);
            // Begins three per-second operation counters (transfers, reads, writes) that share one
            // configuration.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskTransferssec");
            // Value is used instead of Percentage for the per-second, KB/s, average-bytes and
            // SplitIOSec counters.
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            // Paint colouring uses MiddleBad while the stress descriptor below still uses
            // WhiteToRed. The same split appears on the other per-second counters and on
            // SplitIOSec.
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.MiddleBad;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_10;
            counterStresDescriptor_10 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_10.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // The rate pair is 5000 for high and 2500 for mid, with the usual 2 and 1 as fourth
            // arguments.
            ApplyThreshold(counterStresDescriptor_10.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_10.MidValue, true, 2500, 1);
            c.Add(counterDescriptor);
            // Same configuration as DiskTransferssec, including the 5000/2500 pair.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskReadssec");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.MiddleBad;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_11;
            counterStresDescriptor_11 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_11.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_11.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_11.MidValue, true, 2500, 1);
            c.Add(counterDescriptor);
            // Same configuration as DiskTransferssec and DiskReadssec.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskWritessec");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.MiddleBad;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_12;
            counterStresDescriptor_12 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_12.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_12.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_12.MidValue, true, 2500, 1);
            c.Add(counterDescriptor);
            // Begins three throughput counters (total, read, write) measured against a 10 upper
            // scale bound with KB/s formatting.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskKBps");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            // KB/s is literal text after the rounded integer. Example: 1234.6 renders as "1235
            // KB/s".
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            // Only the three KB/s counters enable appending the tag to the displayed value.
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            // The {0} placeholder puts the tag in parentheses after a leading space, so a tag such
            // as "Disk0" would appear as " (Disk0)" after the number.
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_13;
            counterStresDescriptor_13 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_13.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Throughput uses a 5000/3000 pair, a smaller gap between mid and high than the
            // 5000/2500 used by the operation-rate counters.
            ApplyThreshold(counterStresDescriptor_13.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_13.MidValue, true, 3000, 1);
            c.Add(counterDescriptor);
            // Same configuration as DiskKBps, including tag display.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskReadKBps");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_14;
            counterStresDescriptor_14 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_14.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_14.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_14.MidValue, true, 3000, 1);
            c.Add(counterDescriptor);
            // Same configuration as DiskKBps and DiskReadKBps.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DiskWriteKBps");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_15;
            counterStresDescriptor_15 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_15.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_15.HighValue, true, 5000, 2);
            ApplyThreshold(counterStresDescriptor_15.MidValue, true, 3000, 1);
            c.Add(counterDescriptor);
            // Begins three average-bytes-per-operation counters, the only ones in this method with
            // -15 as MaxScale.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskBytesTransfer");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_16;
            counterStresDescriptor_16 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_16.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // The flag is false with 0 as the number, yet the fourth argument still differs
            // between high (2) and mid (1). SplitIOSec uses the same pattern.
            ApplyThreshold(counterStresDescriptor_16.HighValue, false, 0, 2);
            ApplyThreshold(counterStresDescriptor_16.MidValue, false, 0, 1);
            c.Add(counterDescriptor);
            // Same configuration as AvgDiskBytesTransfer.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskBytesRead");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_17;
            counterStresDescriptor_17 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_17.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_17.HighValue, false, 0, 2);
            ApplyThreshold(counterStresDescriptor_17.MidValue, false, 0, 1);
            c.Add(counterDescriptor);
            // Same configuration as the other two average-bytes counters.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgDiskBytesWrite");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_18;
            counterStresDescriptor_18 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_18.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_18.HighValue, false, 0, 2);
            ApplyThreshold(counterStresDescriptor_18.MidValue, false, 0, 1);
            c.Add(counterDescriptor);
            // Uses the per-second layout (Value display, MiddleBad paint), but the ApplyThreshold
            // calls pass false with 0, as the average-bytes counters do.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("SplitIOSec");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Value;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.MiddleBad;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_19;
            counterStresDescriptor_19 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_19.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_19.HighValue, false, 0, 2);
            ApplyThreshold(counterStresDescriptor_19.MidValue, false, 0, 1);
            c.Add(counterDescriptor);
            // Mount time uses a 0 lower scale bound and three-decimal seconds formatting.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FsLogixDiskMountTime");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // The letters in "sec" are copied literally because none of them forms a numeric
            // specifier here. Example: 1.5 renders as "1.500 sec" and 0.0004 as "0.000 sec".
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_20;
            // This is the only block that does not assign SeverityBy. The default stress
            // descriptor keeps whatever value it already held.
            counterStresDescriptor_20 = counterDescriptor.StressDescriptorEx.Default;
            // High is passed 120 and mid 30, with 2 and 1 as fourth arguments.
            ApplyThreshold(counterStresDescriptor_20.HighValue, true, 120, 2);
            ApplyThreshold(counterStresDescriptor_20.MidValue, true, 30, 1);
            c.Add(counterDescriptor);
            // The first of three state-style counters (Health, ThinProvisioned, NTFSDirtyBitState)
            // that share a 0 to 1 scale.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("Health");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            // These state counters name a formatter instead of setting NumberFormat. Any
            // NumberFormat default left on PaintStyle is not changed here.
            counterDescriptor.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_21;
            counterStresDescriptor_21 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_21.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Health is passed 3 for high and 2 for mid, so both numbers sit above the 0 to 1
            // paint scale set just above.
            ApplyThreshold(counterStresDescriptor_21.HighValue, true, 3, 2);
            ApplyThreshold(counterStresDescriptor_21.MidValue, true, 2, 1);
            c.Add(counterDescriptor);
            // A percentage counter with a 0 to 100 scale, unlike the three other
            // percentage-formatted counters, which use 100 for both bounds.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FsLogixDiskPerecentageEmptyBlocks");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            // Same literal-percent format as FreeSpacePercentage. Example: 85.2 renders as "85%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_22;
            counterStresDescriptor_22 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_22.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Both entries pass 0 as the fourth argument, with 90 for high and 80 for mid. The
            // variance counter below uses the same 0 pattern.
            ApplyThreshold(counterStresDescriptor_22.HighValue, true, 90, 0);
            ApplyThreshold(counterStresDescriptor_22.MidValue, true, 80, 0);
            c.Add(counterDescriptor);
            // Same state-style paint settings as Health.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ThinProvisioned");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_23;
            counterStresDescriptor_23 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_23.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Both entries pass false with zeros, the same as the byte-sized counters.
            ApplyThreshold(counterStresDescriptor_23.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_23.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // Same configuration as FreeSpacePercentage, including the reversed 5/10 pair.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FreeSpacePercentageOs");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Like FreeSpacePercentage, both scale bounds are 100.
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_24;
            counterStresDescriptor_24 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_24.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // High again gets the smaller number (5) and mid the larger (10), matching the
            // non-suffixed counter.
            ApplyThreshold(counterStresDescriptor_24.HighValue, true, 5, 2);
            ApplyThreshold(counterStresDescriptor_24.MidValue, true, 10, 1);
            c.Add(counterDescriptor);
            // Same byte-sized configuration as FreeSpace.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FreeSpaceOs");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = (10u * ByteUnitScale);
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_25;
            counterStresDescriptor_25 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_25.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            ApplyThreshold(counterStresDescriptor_25.HighValue, false, 0, 0);
            ApplyThreshold(counterStresDescriptor_25.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // A percentage counter with both scale bounds at 100, the same as the free-space
            // percentage counters.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CurrentSizeVariancePercentage");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_26;
            counterStresDescriptor_26 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_26.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // High is passed 200 and mid 100, both with 0 as the fourth argument. Values above 100
            // are therefore handed to ApplyThreshold even though the paint bounds are 100.
            ApplyThreshold(counterStresDescriptor_26.HighValue, true, 200, 0);
            ApplyThreshold(counterStresDescriptor_26.MidValue, true, 100, 0);
            c.Add(counterDescriptor);
            // Same state-style paint settings as Health and ThinProvisioned.
            counterDescriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("NTFSDirtyBitState");
            counterDescriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStresDescriptor_27;
            counterStresDescriptor_27 = counterDescriptor.StressDescriptorEx.Default;
            counterStresDescriptor_27.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.WhiteToRed;
            // Only the high entry is enabled here, with 2 and a fourth argument of 10, the largest
            // fourth argument in this method. The mid entry is passed false with zeros.
            ApplyThreshold(counterStresDescriptor_27.HighValue, true, 2, 10);
            ApplyThreshold(counterStresDescriptor_27.MidValue, false, 0, 0);
            c.Add(counterDescriptor);
            // The returned collection holds all 28 descriptors in the order they were built.
            return c;
        }
    }
}
