/*
 * Builds the fixed list of disk and storage counter descriptors for this schema factory, each
 * pairing a display style with two severity levels. One private method constructs every descriptor
 * by name and fills its PaintStyle: display type, the property it is displayed by, scale bounds,
 * and a number format or named formatter. It then takes the descriptor's default stress entry,
 * sets what severity is judged by, and configures its HighValue and MidValue levels through
 * ApplyThreshold or setSimpleThreshold, both members of the partial class. Each descriptor is
 * added only after all its settings are made, and every call returns a newly built collection.
 */
using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class  ConsoleSchemaFactory  : ZalriVioSchemaFactory
    {
        #region CounterDescriptors
        /// <summary>
        /// Returns 28 descriptors, added in the order they appear below. Each block follows the
        /// same sequence: construct, style, configure the Default stress entry, then Add. A block
        /// that skips the final Add leaves a configured descriptor that never reaches the result.
        /// </summary>
        private CounterDescriptorCollection loadCounterDescriptors()
        {
            CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();

            // Reused for every block. Each new assignment replaces the reference only after the
            // previous descriptor has been added, so the earlier object stays in the collection.
            CounterDescriptor counterDescriptor = null;

            counterDescriptor = new CounterDescriptor("FreeSpacePercentage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            // MaxScale and MinScale are both 100 here and in the other two percentage-style
            // descriptors built from this pattern. The empty-blocks descriptor uses 100 and 0
            // instead.
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            // The backslash escapes the percent sign in .NET custom numeric formats, so the value
            // is printed with a literal % rather than multiplied by 100. For example, 42.6 formats
            // as "43%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";

            // The High and Mid levels configured next are reached through this Default entry of
            // the descriptor's StressDescriptorEx.
            var s = counterDescriptor.StressDescriptorEx.Default;

            s.SeverityBy = CounterProperties.FreeSpace;
            // The High call gets 5 and the Mid call gets 10 as the third argument, so High sits
            // below Mid. The queue-length and rate descriptors further down order them the other
            // way, such as 2 over 1 or 5000 over 2500. The last argument is 2 for High and 1 for
            // Mid, the pairing most ApplyThreshold calls in this method use.
            ApplyThreshold(s.HighValue, true, 5 , 2);
            ApplyThreshold(s.MidValue, true, 10 , 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("FreeSpace");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            // The same MaxScale of -17 recurs on most non-percentage descriptors; only the three
            // average-bytes descriptors use -15.
            counterDescriptor.PaintStyle.MaxScale = -17;
            // ByteUnitScale times ten is the MinScale shared by every descriptor that uses the
            // "Bytes" format.
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            // Set to MemorySize.MEGA on exactly the six descriptors whose NumberFormat is "Bytes",
            // and on no others.
            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s1 = counterDescriptor.StressDescriptorEx.Default;

            s1.SeverityBy = CounterProperties.FreeSpace;
            // Byte-sized descriptors set both levels through setSimpleThreshold, which receives
            // only the level object and no per-level numbers, unlike ApplyThreshold below.
            this.setSimpleThreshold(s1.HighValue);
            this.setSimpleThreshold(s1.MidValue);
            counterDescriptors.Add(counterDescriptor);

            // Repeats the FreeSpace block line for line; only the name differs.
            counterDescriptor = new CounterDescriptor("Capacity");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s2 = counterDescriptor.StressDescriptorEx.Default;

            s2.SeverityBy = CounterProperties.FreeSpace;
            this.setSimpleThreshold(s2.HighValue);
            this.setSimpleThreshold(s2.MidValue);
            counterDescriptors.Add(counterDescriptor);

            // CurrentSize, CurrentSizeOs and the compacted-size descriptor that follow are also
            // copies of the FreeSpace block apart from their names.
            counterDescriptor = new CounterDescriptor("CurrentSize");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s3 = counterDescriptor.StressDescriptorEx.Default;

            s3.SeverityBy = CounterProperties.FreeSpace;
            this.setSimpleThreshold(s3.HighValue);
            this.setSimpleThreshold(s3.MidValue);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("CurrentSizeOs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s4 = counterDescriptor.StressDescriptorEx.Default;

            s4.SeverityBy = CounterProperties.FreeSpace;
            this.setSimpleThreshold(s4.HighValue);
            this.setSimpleThreshold(s4.MidValue);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("FsLogixDiskCompactedSize");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s5 = counterDescriptor.StressDescriptorEx.Default;

            s5.SeverityBy = CounterProperties.FreeSpace;
            this.setSimpleThreshold(s5.HighValue);
            this.setSimpleThreshold(s5.MidValue);
            counterDescriptors.Add(counterDescriptor);

            // The four queue-length descriptors share a MinScale of 4, a "#0.#" format and
            // High/Mid values of 2 and 1.
            counterDescriptor = new CounterDescriptor("CurrentDiskQueueLength");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            // Shows at most one decimal digit and drops the decimal point when none remain. For
            // example, 1.24 shows as "1.2" and 3 shows as "3".
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s6 = counterDescriptor.StressDescriptorEx.Default;

            s6.SeverityBy = CounterProperties.FreeSpace;
            // Threshold is assigned 1 for Mid and 2 for High directly, matching the third
            // arguments of the ApplyThreshold calls that follow, so both steps carry the same
            // numbers.
            s6.MidValue.Threshold = 1;
            s6.HighValue.Threshold = 2;
            ApplyThreshold(s6.HighValue,true,2,2);
            ApplyThreshold(s6.MidValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskQueueLength");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s7 = counterDescriptor.StressDescriptorEx.Default;

            s7.SeverityBy = CounterProperties.FreeSpace;
            s7.MidValue.Threshold = 1;
            s7.HighValue.Threshold = 2;
            ApplyThreshold(s7.HighValue,true,2,2);
            ApplyThreshold(s7.MidValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskReadQueueLength");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s8 = counterDescriptor.StressDescriptorEx.Default;

            s8.SeverityBy = CounterProperties.FreeSpace;
            s8.MidValue.Threshold = 1;
            s8.HighValue.Threshold = 2;
            ApplyThreshold(s8.HighValue,true,2,2);
            ApplyThreshold(s8.MidValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskWriteQueueLength");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s9 = counterDescriptor.StressDescriptorEx.Default;

            s9.SeverityBy = CounterProperties.FreeSpace;
            // Unlike the three queue-length descriptors before it, this one assigns no Threshold
            // directly and sets its levels only through the ApplyThreshold calls.
            ApplyThreshold(s9.HighValue,true,2,2);
            ApplyThreshold(s9.MidValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);
            
            // The per-second rate descriptors switch to a Normal display type and display by
            // Trend, while SeverityBy is still FreeSpace.
            counterDescriptor = new CounterDescriptor("DiskTransferssec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Trend;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s10 = counterDescriptor.StressDescriptorEx.Default;

            s10.SeverityBy = CounterProperties.FreeSpace;
            // High is 5000 and Mid is 2500 for each of the three per-second rate descriptors.
            ApplyThreshold(s10.HighValue,true,5000,2);
            ApplyThreshold(s10.MidValue, true, 2500, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DiskReadssec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Trend;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s11 = counterDescriptor.StressDescriptorEx.Default;

            s11.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s11.HighValue,true,5000,2);
            ApplyThreshold(s11.MidValue, true, 2500, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DiskWritessec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Trend;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s12 = counterDescriptor.StressDescriptorEx.Default;

            s12.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s12.HighValue,true,5000,2);
            ApplyThreshold(s12.MidValue, true, 2500, 1);
            counterDescriptors.Add(counterDescriptor);

            // The three KB/s descriptors use Normal display by FreeSpace, a MinScale of 10, and
            // append a tag to the shown value.
            counterDescriptor = new CounterDescriptor("DiskKBps");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            // Apart from the leading digits, the characters are literal text, so 850 formats as
            // "850 KB/s".
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            // A composite format string: a tag value X is inserted in place of {0}, giving " (X)"
            // after the number.
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            var s13 = counterDescriptor.StressDescriptorEx.Default;

            s13.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s13.HighValue,true,5000,2);
            // Mid uses 3000 for the KB/s descriptors, compared with 2500 for the per-second rate
            // descriptors.
            ApplyThreshold(s13.MidValue, true, 3000, 1);
            counterDescriptors.Add(counterDescriptor);
            
            counterDescriptor = new CounterDescriptor("DiskReadKBps");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            var s14 = counterDescriptor.StressDescriptorEx.Default;

            s14.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s14.HighValue,true,5000,2);
            ApplyThreshold(s14.MidValue, true, 3000, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DiskWriteKBps");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            counterDescriptor.PaintStyle.AppendTagToDisplay = true;
            counterDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            var s15 = counterDescriptor.StressDescriptorEx.Default;

            s15.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s15.HighValue,true,5000,2);
            ApplyThreshold(s15.MidValue, true, 3000, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskBytesTransfer");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            // The three average-bytes descriptors are the only ones with a MaxScale of -15.
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s16 = counterDescriptor.StressDescriptorEx.Default;

            s16.SeverityBy = CounterProperties.FreeSpace;
            // Both levels receive false with a third argument of 0 for the average-bytes and split
            // I/O descriptors. The last argument still distinguishes High (2) from Mid (1).
            ApplyThreshold(s16.HighValue,false,0,2);
            ApplyThreshold(s16.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskBytesRead");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s17 = counterDescriptor.StressDescriptorEx.Default;

            s17.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s17.HighValue,false,0,2);
            ApplyThreshold(s17.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("AvgDiskBytesWrite");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -15;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s18 = counterDescriptor.StressDescriptorEx.Default;

            s18.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s18.HighValue,false,0,2);
            ApplyThreshold(s18.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            // Split I/O displays by Trend like the per-second rate descriptors but uses the false,
            // 0 level settings of the average-bytes group.
            counterDescriptor = new CounterDescriptor("SplitIOSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Normal;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Trend;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 4;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            var s19 = counterDescriptor.StressDescriptorEx.Default;

            s19.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s19.HighValue,false,0,2);
            ApplyThreshold(s19.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("FsLogixDiskMountTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // Three fixed decimals followed by a literal " sec", so 2.5 formats as "2.500 sec".
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";

            // SeverityBy is not assigned for this descriptor, so it keeps whatever value the
            // Default entry already carries.
            var s20 = counterDescriptor.StressDescriptorEx.Default;
            // High is 120 and Mid is 30, with the usual 2 and 1 as last arguments.
            ApplyThreshold(s20.HighValue,true,120,2);
            ApplyThreshold(s20.MidValue, true, 30, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("Health");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            // A 0 to 1 scale is shared with the thin-provisioning and dirty-bit descriptors, which
            // also use a named formatter.
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            // A named formatter is set here in place of a NumberFormat; the same pattern appears
            // on all three 0 to 1 descriptors.
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            var s21 = counterDescriptor.StressDescriptorEx.Default;

            s21.SeverityBy = CounterProperties.FreeSpace;
            // High is 3 and Mid is 2 on the 0 to 1 display scale.
            ApplyThreshold(s21.HighValue,true,3,2);
            ApplyThreshold(s21.MidValue, true, 2, 1);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("FsLogixDiskPerecentageEmptyBlocks");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            // Unlike the free-space percentage descriptors, MinScale is 0 here, not 100.
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";

            var s22 = counterDescriptor.StressDescriptorEx.Default;

            s22.SeverityBy = CounterProperties.FreeSpace;
            // High is 90 and Mid is 80. The last argument is 0 for both, as on the variance
            // descriptor.
            ApplyThreshold(s22.HighValue, true, 90, 0);
           ApplyThreshold(s22.MidValue, true, 80, 0);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("ThinProvisioned");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            var s23 = counterDescriptor.StressDescriptorEx.Default;

            s23.SeverityBy = CounterProperties.FreeSpace;
            // The only descriptor whose two ApplyThreshold calls pass false, 0 and 0 for both High
            // and Mid.
            ApplyThreshold(s23.HighValue,false,0,0);
            ApplyThreshold(s23.MidValue, false, 0, 0);
            counterDescriptors.Add(counterDescriptor);

            // Repeats the FreeSpacePercentage block unchanged except for its name, including the 5
            // and 10 values.
            counterDescriptor = new CounterDescriptor("FreeSpacePercentageOs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";

            var s24 = counterDescriptor.StressDescriptorEx.Default;

            s24.SeverityBy = CounterProperties.FreeSpace;
            ApplyThreshold(s24.HighValue,true,5,2);
            ApplyThreshold(s24.MidValue, true, 10, 1);
            counterDescriptors.Add(counterDescriptor);

            // Repeats the FreeSpace block unchanged except for its name, including
            // setSimpleThreshold for both levels.
            counterDescriptor = new CounterDescriptor("FreeSpaceOs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = ByteUnitScale * 10;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";

            counterDescriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA ;
            
            var s25 = counterDescriptor.StressDescriptorEx.Default;

            s25.SeverityBy = CounterProperties.FreeSpace;
            this.setSimpleThreshold(s25.HighValue);
            this.setSimpleThreshold(s25.MidValue);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("CurrentSizeVariancePercentage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            // The escaped percent format prints values above 100 unchanged, so 150 shows as
            // "150%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";

            var s26 = counterDescriptor.StressDescriptorEx.Default;

            s26.SeverityBy = CounterProperties.FreeSpace;
            // High is 200 and Mid is 100, both above the display MaxScale of 100, with 0 as the
            // last argument.
            ApplyThreshold(s26.HighValue, true,200, 0);
            ApplyThreshold(s26.MidValue, true, 100, 0);
            counterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("NTFSDirtyBitState");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.FreeSpace;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            var s27 = counterDescriptor.StressDescriptorEx.Default;

            s27.SeverityBy = CounterProperties.FreeSpace;
            // The only descriptor where High passes true but Mid passes false, 0 and 0. It is also
            // the only call with 10 as its last argument.
            ApplyThreshold(s27.HighValue, true, 2, 10);
            ApplyThreshold(s27.MidValue, false, 0, 0);
            counterDescriptors.Add(counterDescriptor);

            // The collection holds every descriptor added above, with the same objects whose
            // Default stress entries were configured in each block.
            return counterDescriptors;
        }
        #endregion CounterDescriptors
    }
}
