/*
 * Builds the console's set of counter display and stress settings, with one CounterDescriptor for
 * each of thirty-seven counters. The counters cover CPU, memory, VM counts, datastore space,
 * network traffic and errors, disk and datastore latency, host state flags and GPU use.
 * CreateCounterDescriptors creates each descriptor and sets its PaintStyle: bar or label,
 * displayed property, scale bounds, and a number format or a named formatter. It then sets the
 * severity property and the mid and high levels of the descriptor's Default stress descriptor,
 * mostly through ApplyThreshold, and adds the descriptor to the collection. Every call constructs
 * a new collection and new descriptors, so no state is shared between calls.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Configuration.DataModels;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A factory class to create zalrivio console schema objects
    /// </summary>
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {        
        #region Private methods

        /// <summary>
        /// Returns a new collection whose order follows the order of the blocks below. Every block
        /// follows the same steps: construct the descriptor, set its paint style, take its
        /// StressDescriptorEx.Default as factors, usually set SeverityBy, configure HighValue and
        /// MidValue, then Add. In most ApplyThreshold calls HighValue receives 2 as the last
        /// argument and MidValue receives 1.
        /// </summary>
        private CounterDescriptorCollection CreateCounterDescriptors()
        {
            CounterDescriptorCollection collection = new CounterDescriptorCollection();
            // A single variable is reused by every block. Each block must start by assigning a new
            // CounterDescriptor to it; a block that skipped that step would change and add the
            // previous counter's object a second time.
            CounterDescriptor descriptor = null;         
            
            // CPU usage is drawn as a bar and read from the counter's Value property.
            descriptor = new CounterDescriptor(Counter.CPUUsage);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 100;
            // As a .NET custom numeric format, the backslash makes the percent sign a literal
            // rather than a scale-by-100 specifier. So 87.4 prints as "87%" and not "8740%".
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            // factors is pointed at this descriptor's own Default stress descriptor before any
            // severity setting is written. Without this step, the writes below would land on the
            // previous counter's stress descriptor.
            CounterStressDescriptor factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // Both calls pass true, with 90 for the high level and 80 for the mid level, so the
            // mid number sits below the high one.
            ApplyThreshold(factors.HighValue, true, 90, 2);
            ApplyThreshold(factors.MidValue, true, 80, 1);
            collection.Add(descriptor);

            // Memory usage repeats the CPU block value for value, including the 90 and 80
            // thresholds. A change made to one block is not carried over to the other.
            descriptor = new CounterDescriptor(Counter.MemUsage);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 100; ;
            descriptor.PaintStyle.MinScale = 100;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 90, 2);
            ApplyThreshold(factors.MidValue, true, 80, 1);
            collection.Add(descriptor);

            // The VM count is shown as a plain label. Its threshold calls pass false and 0 for
            // both levels, a pattern that many of the descriptors below repeat.
            descriptor = new CounterDescriptor(Counter.VMCount);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // Free datastore space is displayed through the named drive-space formatter instead of
            // relying on NumberFormat alone. EditTresholdFactor is set to MemorySize.MEGA for this
            // counter and for the other byte-valued counters.
            descriptor = new CounterDescriptor(Counter.MinFreeSpaceDS);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 100;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // The byte counts work out to 524,288,000 = 500 × 1,048,576 and 1,048,576,000 = 1000 ×
            // 1,048,576. The high level gets the smaller number, the reverse of the percentage
            // counters above.
            ApplyThreshold(factors.HighValue, true, 524288000, 2);
            ApplyThreshold(factors.MidValue, true, 1048576000, 1);
            collection.Add(descriptor);

            // Maximum free space uses the same formatter and edit factor as the minimum, but its
            // threshold calls pass false and 0. Its MinScale is given in MEGA units.
            descriptor = new CounterDescriptor(Counter.MaxFreeSpaceDS);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10 * MemorySize.MEGA;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // NIC usage is the only descriptor here that sets ValueForThresholdCalculationFactor.
            // It also sets EditTresholdFactor without naming a formatter.
            descriptor = new CounterDescriptor(Counter.nicUsage);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "Net KB/s";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            descriptor.ValueForThresholdCalculationFactor = 8192;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // Dropped receive and transmit packets share one configuration: bar display, "#0"
            // format, and thresholds of 5 for high and 1 for mid.
            descriptor = new CounterDescriptor(Counter.DroppedRx);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 5, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DroppedTx);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 5, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            // Receive and transmit errors match the dropped-packet blocks except for the high
            // threshold, which is 50 instead of 5. The mid threshold stays at 1.
            descriptor = new CounterDescriptor(Counter.ErrorRx);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 50, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.ErrorTx);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 50, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            // Active memory is configured like maximum free space, with a byte format, a MEGA edit
            // factor and a MinScale of 10 × MEGA. Unlike that block, it names no FormatterName.
            descriptor = new CounterDescriptor(Counter.ActiveMemory);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10 * MemorySize.MEGA;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // The latency and datastore-rate blocks set AppendTagToDisplay together with
            // TagDisplayFormat " ({0})". Read as a composite format string, a tag of disk1 becomes
            // " (disk1)".
            descriptor = new CounterDescriptor(Counter.DiskDeviceLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            // The two literals are constants, so the compiler joins them into "#0 ms", the same
            // string written out whole in the kernel-latency block. With that format, 12.6 prints
            // as "13 ms".
            descriptor.PaintStyle.NumberFormat = "#0" + " ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 20, 2);
            ApplyThreshold(factors.MidValue, true, 15, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DiskKernelLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // Kernel latency uses much smaller thresholds than device latency: 2 and 1 instead of
            // 20 and 15.
            ApplyThreshold(factors.HighValue, true, 2, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DiskQueueLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            // Queue latency keeps the tag display but formats with plain "#0", so no unit follows
            // the number.
            descriptor.PaintStyle.NumberFormat = "#0";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 2, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DiskTotalLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0" + " ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // Unlike the blocks around it, total disk latency writes the two Threshold values
            // directly: 17 for mid and 22 for high. No other property of either level is set here,
            // so every other field keeps the value the Default stress descriptor already held.
            factors.MidValue.Threshold = 17;
            factors.HighValue.Threshold = 22;
            collection.Add(descriptor);

            // Datastore read and write rates are bars with a "#0 KB/s" format, so 1536.4 prints as
            // "1536 KB/s". Their threshold calls pass false and 0 for both levels.
            descriptor = new CounterDescriptor(Counter.DataStoreReadRate);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 KB/s";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DataStoreWriteRate);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 KB/s";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DataStoreReadLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0" + " ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // Read and write latency on datastores both use 15 for high and 10 for mid. These are
            // the same numbers as the datastore total latency block further down.
            ApplyThreshold(factors.HighValue, true, 15, 2);
            ApplyThreshold(factors.MidValue, true, 10, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DataStoreWriteLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 15, 2);
            ApplyThreshold(factors.MidValue, true, 10, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.DataStoreRWIOps);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // DisableThresholds runs before ApplyThreshold. Anything the two calls below write to
            // HighValue and MidValue therefore lands on top of whatever DisableThresholds left.
            factors.DisableThresholds();
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // The running and unmanaged VM count blocks are identical: label display, "#0" format,
            // MaxScale 0 and MinScale 5, and thresholds of false and 0 for both levels.
            descriptor = new CounterDescriptor(Counter.RunningVMCount);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 5;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.UnmanagedVMCount);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 5;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.vCPURatio);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 5;
            // "#0.##" shows up to two decimals and drops trailing zeros. For example, 4 prints as
            // "4", 2.5 as "2.5" and 3.456 as "3.46".
            descriptor.PaintStyle.NumberFormat = "#0.##";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 10, 2);
            ApplyThreshold(factors.MidValue, true, 5, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.CPUSpeed);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            // CPU speed is the only label here with scale bounds of 3500 and 500.
            descriptor.PaintStyle.MaxScale = 3500;
            descriptor.PaintStyle.MinScale = 500;
            // The comma between digit placeholders turns on group separators. Under a culture that
            // groups with commas, 2400 prints as "2,400 MHz".
            descriptor.PaintStyle.NumberFormat = "##,# MHz";
            factors = descriptor.StressDescriptorEx.Default;
            // SeverityBy is not assigned in this block, so it keeps the Default value. The same is
            // true for the hyperthreading, NIC count and memory ballooning, shared, compressed and
            // swapping blocks.
            factors.DisableThresholds();
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.Hyperthreading);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.MinScale = 0;
            // Hyperthreading is an on/off value on a 0 to 1 scale. It is rendered by the clean
            // labeled formatter instead of a NumberFormat string.
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.NumberOfNICs);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 8;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0";
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.NTPStatus);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.MinScale = 0;
            // NTP status uses the reversed variant of the clean labeled formatter, unlike the
            // hyperthreading and connection blocks.
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // Only the high level receives true here, with a threshold of 1. The mid level
            // receives false and 0.
            ApplyThreshold(factors.HighValue, true, 1, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // Connection state is the one flag-style counter with a 0 to 2 scale. Its thresholds
            // of 2 for high and 1 for mid match the top two values of that scale.
            descriptor = new CounterDescriptor(Counter.ConnectionState);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 2;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 2, 2);
            ApplyThreshold(factors.MidValue, true, 1, 1);
            collection.Add(descriptor);

            // Maintenance mode is a 0 to 1 label drawn through the clean labeled formatter.
            descriptor = new CounterDescriptor(Counter.MaintenanceMode);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // In this call the high level gets 1 both as its threshold and as its last argument.
            ApplyThreshold(factors.HighValue, false, 1, 1);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // SSH enabled is configured in two ways. First the level properties are assigned
            // directly: high is turned off, and mid gets a threshold of 1 and a load value of 1.
            // Then ApplyThreshold is called for both levels. Because those calls run last,
            // whatever they write replaces the direct assignments, so both steps must be kept
            // consistent.
            descriptor = new CounterDescriptor(Counter.SSHenabled);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            // These direct writes only decide the final state if ApplyThreshold leaves the same
            // properties untouched. Any change to one step should be checked against the other.
            factors.HighValue.Enabled = false;
            factors.MidValue.Threshold = 1;
            factors.MidValue.LoadValue = 1;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 1, 1);
            collection.Add(descriptor);

            // Memory ballooning, shared and compressed share one configuration: a label with a
            // byte format and a MEGA edit factor. In these blocks NumberFormat and
            // EditTresholdFactor are set before the scale bounds.
            descriptor = new CounterDescriptor(Counter.MemoryBallooning);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            // The upper bound is 20480 MEGA units and the lower bound is one MEGA unit. The same
            // bounds appear in all four memory blocks in this group.
            descriptor.PaintStyle.MaxScale = 20480 * MemorySize.MEGA;
            descriptor.PaintStyle.MinScale = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.MemoryShared);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            descriptor.PaintStyle.MaxScale = 20480 * MemorySize.MEGA;
            descriptor.PaintStyle.MinScale = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(Counter.MemoryCompressed);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            descriptor.PaintStyle.MaxScale = 20480 * MemorySize.MEGA;
            descriptor.PaintStyle.MinScale = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // Memory swapping matches the three blocks above except that it is drawn as a bar
            // instead of a label.
            descriptor = new CounterDescriptor(Counter.MemorySwapping);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            descriptor.PaintStyle.MaxScale = 20480 * MemorySize.MEGA;
            descriptor.PaintStyle.MinScale = MemorySize.MEGA;
            factors = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(factors.HighValue, false, 0, 2);
            ApplyThreshold(factors.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // The Counter member is spelled DatastoreTotalLatency and is a separate member from
            // DiskTotalLatency. It shares the 15 and 10 thresholds of the datastore read and write
            // latency blocks.
            descriptor = new CounterDescriptor(Counter.DatastoreTotalLatency);
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0" + " ms";
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 15, 2);
            ApplyThreshold(factors.MidValue, true, 10, 1);
            collection.Add(descriptor);

            // GPU utilization is a 0 to 100 label with thresholds of 90 for high and 70 for mid,
            // lower at mid than the 80 used for CPU and memory.
            descriptor = new CounterDescriptor(Counter.AvgGpuUtilization);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 0;
            // One optional decimal is kept and the percent sign is escaped as a literal. So 72.46
            // prints as "72.5%" and 70 prints as "70%".
            descriptor.PaintStyle.NumberFormat = "#0.#\\%";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 90, 2);
            ApplyThreshold(factors.MidValue, true, 70, 1);
            collection.Add(descriptor);

            // GPU memory utilization repeats the GPU utilization block exactly, thresholds
            // included.
            descriptor = new CounterDescriptor(Counter.AvgGpuMemUtilization);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Label;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0.#\\%";
            factors = descriptor.StressDescriptorEx.Default;
            factors.SeverityBy = CounterProperties.Value;
            ApplyThreshold(factors.HighValue, true, 90, 2);
            ApplyThreshold(factors.MidValue, true, 70, 1);
            collection.Add(descriptor);

            // The caller receives every descriptor added above, in source order. Nothing filters
            // or deduplicates the Counter values before the collection is returned.
            return collection;
        }

        #endregion //Private methods
    }
}
