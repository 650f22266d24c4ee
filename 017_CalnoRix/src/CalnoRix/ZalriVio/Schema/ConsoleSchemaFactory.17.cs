/*
 * Builds the lists of counter descriptors, one list for the XD counters and one for the usage
 * counters. Each counter is created by name and given a paint style: display type, scale bounds
 * and sometimes a number format or formatter. Most counters also get severity thresholds on their
 * default stress descriptor through ApplyThreshold. Both methods build a new collection on every
 * call and keep no shared state, so they can be called in any order.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns 19 descriptors, added in a fixed order. Every one is shown and rated by
        /// CounterProperties.Name. The blocks differ only in display type, scale bounds, number
        /// format and the arguments given to ApplyThreshold for the high and mid levels.
        /// </summary>
        private CounterDescriptorCollection CreateXdCounterDescriptors()
        {
            CounterDescriptorCollection result = new CounterDescriptorCollection();
            // The single local is reused. Each block assigns a fresh CounterDescriptor to it
            // before touching PaintStyle, so the null start value is never dereferenced.
            CounterDescriptor descriptor = null;

            // Progress-bar count with a scale of 1 to 20. Its threshold pair (false, 0, 2) for
            // high and (false, 0, 1) for mid is the pattern shared by most count and plain-value
            // counters below.
            descriptor = new CounterDescriptor("XDPublishedApplicationPublishedOnCount");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 20;
            descriptor.PaintStyle.MinScale = 1;
            {
                // Each threshold setup sits in its own brace block so that every counter can
                // declare a local named stressDescriptor. Two such declarations in the same method
                // scope would not compile.
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // The high level is set before the mid level here and in every other
                // ApplyThreshold pair in this file. The last argument is 2 for high and 1 for mid.
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDRunningPublishedRatio");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            // In a .NET custom numeric format, the backslash makes the percent sign a literal
            // character, so the value is not multiplied by 100. For example, 42 prints as "42%"
            // rather than "4200%". The ratio, CPU and memory counters below all reuse this format.
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // Unlike the other counters, both levels here pass 0 as the last argument, with
                // false and 0 before it.
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDRunningOnManagedComputersRatio");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // Passes true for both levels, with 51 for high and 100 for mid and 0 as the last
                // argument. The high number is lower than the mid number here.
                ApplyThreshold(stressDescriptor.HighValue, true, 51, 0);
                ApplyThreshold(stressDescriptor.MidValue, true, 100, 0);
            }
            result.Add(descriptor);


            descriptor = new CounterDescriptor("XDRunningAvailableRatio");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // Passes false for both levels, with 41 for high and 76 for mid. The counter that
                // follows uses the same two pairs.
                ApplyThreshold(stressDescriptor.HighValue, false, 41, 0);
                ApplyThreshold(stressDescriptor.MidValue, false, 76, 0);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDAvailablePublishedRatio");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 99;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 41, 0);
                ApplyThreshold(stressDescriptor.MidValue, false, 76, 0);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDAvailableOnCount");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 20;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // The two levels pass different flags: true, 1, 0 for high and false, 0, 1 for
                // mid. This is the only counter in this method whose high and mid flags differ.
                ApplyThreshold(stressDescriptor.HighValue, true, 1, 0);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDTotalSession");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 40;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDActiveSessions");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 50;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDDisconnectSessions");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 20;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("hzApplicationAvailability");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            // This is the only descriptor in the file that sets a FormatterName. Its thresholds
            // pass true with 50 for high and 99 for mid, so the high number again sits below the
            // mid number.
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, true, 50, 2);
                ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
            }
            result.Add(descriptor);


            descriptor = new CounterDescriptor("XDTotalUsers");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 40;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationsLogonDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 40;
            descriptor.PaintStyle.MinScale = 10;
            // One decimal place with a literal " sec" suffix. For example, 12.34 prints as "12.3
            // sec". The scale starts at 10 rather than 1.
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";
 
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // This is the only counter that sets DurationInSeconds, which is 3 for both
                // levels. It is assigned on the stress levels before ApplyThreshold runs, so any
                // change to that order should be checked against what ApplyThreshold writes.
                stressDescriptor.MidValue.DurationInSeconds = 3;
                stressDescriptor.HighValue.DurationInSeconds = 3;
                ApplyThreshold(stressDescriptor.HighValue, true, 60, 2);
                ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationAvgCpu");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // Passes true with 90 for high and 80 for mid. Here the high number sits above the
                // mid number, the reverse of the ordering on the availability counter.
                ApplyThreshold(stressDescriptor.HighValue, true, 90, 2);
                ApplyThreshold(stressDescriptor.MidValue, true, 80, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationAvgMemory");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                // Same shape as the CPU counter, with 80 for high and 70 for mid. This counter is
                // drawn as a progress bar, while CPU is drawn as text.
                ApplyThreshold(stressDescriptor.HighValue, true, 80, 2);
                ApplyThreshold(stressDescriptor.MidValue, true, 70, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationAvgDiskOperations");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            // The four counters from here to the latency counter use a MaxScale of -17, as do the
            // Machines and Sessions counters in the usage list. That value is kept exactly as
            // written.
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationAvgNetwork");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 1;
            // Shows up to two decimals with a literal " Mbps" suffix. For example, 1.5 prints as
            // "1.5 Mbps" and 2 prints as "2 Mbps". The bandwidth counter below repeats this
            // format.
            descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDPubAppsAvgBandwidth");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = -17;
            // The scale starts at 10 here and on the latency counter, matching the logon-duration
            // counter.
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDPubAppsAvgLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10;
            // Shows a whole number with a literal " ms" suffix. For example, 12.6 rounds to "13
            // ms".
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("XDApplicationInstancesCount");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 20;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            // Returns a new collection built on each call. Changes a caller makes to it do not
            // affect later calls.
            return result;
        }
        /// <summary>
        /// Returns three descriptors. The first carries thresholds; the other two are shown as
        /// progress bars with their thresholds turned off through DisableThresholds instead of
        /// ApplyThreshold.
        /// </summary>
        private CounterDescriptorCollection CreateUsageCounterDescriptors()
        {
            CounterDescriptorCollection result = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            // At 5, this has the smallest MaxScale in the file. Its thresholds follow the common
            // (false, 0, 2) and (false, 0, 1) pair.
            descriptor = new CounterDescriptor("xdApplicationsInUseCount");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = 5;
            descriptor.PaintStyle.MinScale = 1;
            {
                var stressDescriptor = descriptor.StressDescriptorEx.Default;
                stressDescriptor.SeverityBy = CounterProperties.Name;
                ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
                ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            }
            result.Add(descriptor);

            descriptor = new CounterDescriptor("Machines");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = -17;
            // Machines and Sessions are the only descriptors with a MinScale of 0; every other
            // descriptor uses 1 or 10.
            descriptor.PaintStyle.MinScale = 0;
            // The format is set explicitly to an empty string, not left at whatever default
            // PaintStyle holds.
            descriptor.PaintStyle.NumberFormat = string.Empty;
            // The default stress descriptor is used here without ApplyThreshold, so this counter
            // gets no high or mid threshold values from this method.
            descriptor.StressDescriptorEx.Default.DisableThresholds();
            result.Add(descriptor);

            descriptor = new CounterDescriptor("Sessions");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.ProgressBar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Name;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = string.Empty;
            // Configured the same way as Machines: same scale bounds, empty format and disabled
            // thresholds.
            descriptor.StressDescriptorEx.Default.DisableThresholds();
            result.Add(descriptor);


            // Order matches the insertion order: the in-use count first, then Machines, then
            // Sessions.
            return result;
        }
    }
}
