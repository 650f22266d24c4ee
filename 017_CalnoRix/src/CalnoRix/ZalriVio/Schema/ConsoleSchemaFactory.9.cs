/*
 * Builds two fixed catalogues of counter descriptors, one for GPU-level readings and one for vGPU
 * readings, each returned as a new CounterDescriptorCollection. Both methods repeat one pattern
 * per counter. A descriptor is created by counter name, then its PaintStyle is filled in: how the
 * value is drawn, which property of the reading is shown, the scale, and the number format. Next
 * its default StressDescriptorEx entry is set: which property drives severity, and a mid and a
 * high threshold, each with an enabled flag and a severity. The descriptor is then appended to the
 * collection. Nothing lives outside the local variables, so each call yields fresh descriptor
 * objects, and the only counter name the two collections share is GpuUtilization.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns eight descriptors: temperature, GPU and memory utilization, three memory-size
        /// readings, power draw and scheduler policy. Every one shows and judges its latest value.
        /// Only the two utilization counters, power draw and scheduler policy have thresholds
        /// enabled. Temperature and the three memory sizes leave both thresholds disabled at 0.
        /// </summary>
        private CounterDescriptorCollection BuildGpuCounters()
        {
            // A new collection is made on every call, and descriptors are appended in the order
            // written below.
            var collection = new CounterDescriptorCollection();
            // One variable is reused for every counter. Each block must finish configuring its
            // descriptor and call Add before the next new reassigns the variable, or later
            // settings would land on the following counter instead.
            CounterDescriptor counterDescriptor = null;

            // Drawn as a relative bar but with both thresholds disabled at 0. Its severities are
            // still filled in as SEVERE and WARNING, whereas the memory-size counters below use
            // NONE.
            counterDescriptor = new CounterDescriptor("GpuCurrentTemperatureC");        //Temperature of Graphics Processor in Celsius

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            // Counters whose readings are percentages use 100 here and the two scheduler-policy
            // counters use 2. Every other counter in this file uses this same -17 value.
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // The "#0" format prints a whole number with at least one digit, so 63.7 shows as "64"
            // and 0 shows as "0".
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            // Severity is read from the latest value, the same property DisplayBy shows, so the
            // number on screen and the value checked against the thresholds are the same reading.
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // First of two percentage counters in this method that share one template: a relative
            // bar with MaxScale 100, a literal percent sign, WARNING at 70 and SEVERE at 85.
            counterDescriptor = new CounterDescriptor("GpuUtilization");        //Percentage of time over the past sample period during which one or more kernels was executing on the GPU

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            // In .NET custom numeric formats a bare % multiplies the value by 100; the backslash
            // turns it into a literal sign. A reading of 42.6 therefore shows as "43%" rather than
            // "4260%".
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            // Both thresholds are enabled. A reading of 78 is above the 70 WARNING threshold but
            // below the 85 SEVERE one, while 90 is above both.
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Uses the same display and threshold values as GpuUtilization above, so retuning one
            // without the other makes the two percentages behave differently.
            counterDescriptor = new CounterDescriptor("GpuMemoryUtilization");      //Percentage of time over the past sample period during which global (device) memory was being read or written

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // First of three memory-size counters with identical settings. Each is drawn as STRING
            // text instead of a bar, formatted as a whole number, and has no stress: both
            // thresholds are disabled at 0 with severity NONE.
            counterDescriptor = new CounterDescriptor("GpuMemoryTotal");            //Total installed GPU memory                    

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            // NONE on both levels, together with the disabled flags, keeps this counter free of
            // any stress rating.
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Same settings as GpuMemoryTotal; only the counter name differs.
            counterDescriptor = new CounterDescriptor("GpuMemoryFree");             //Total free GPU memory                    

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Same settings as GpuMemoryTotal and GpuMemoryFree, completing the three memory-size
            // readings.
            counterDescriptor = new CounterDescriptor("GpuMemoryUsed");             //Total used GPU memory                    

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Drawn as a relative bar with up to two decimals. Its thresholds are higher than the
            // utilization ones, with WARNING at 80 and SEVERE at 95.
            counterDescriptor = new CounterDescriptor("GpuPowerDraw");              //Power draw of GPU in milliwatts                    

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // "#0.##" prints up to two decimals and drops trailing zeros, so 1250.5 shows as
            // "1250.5" and 1250.0 shows as "1250".
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            // This is the only descriptor in BuildGpuCounters that sets StressUnitLabel.
            counterDescriptor.StressUnitLabel = "%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            // A reading of 90 is above the 80 WARNING threshold and below the 95 SEVERE one.
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 95;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 80;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);


            // A numeric code displayed through a named formatter rather than a number format. The
            // scale runs from 0 to 2, matching the three codes in the trailing comment.
            counterDescriptor = new CounterDescriptor("GpuSchedulerPolicy");    //The current GPU scheduler policy(Default – 0, Equal Share – 1, Fixed Share – 2)

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.MinScale = 0;
            // An empty NumberFormat leaves the text to the TagOnlyFormat formatter set on the next
            // line.
            counterDescriptor.PaintStyle.NumberFormat = @"";
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            // The thresholds line up with the policy codes: 1 (Equal Share) is the WARNING
            // threshold and 2 (Fixed Share) is the SEVERE one, while 0 (Default) is below both.
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 2;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 1;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // The returned collection holds the eight descriptors in the order they were added.
            return collection;
        }
        
        /// <summary>
        /// Returns seventeen descriptors. They cover the vGPU scheduler policy, session counts,
        /// average FPS and latency for the encoder and for FBC, four frame-buffer readings, and six
        /// engine-utilization percentages. Every descriptor shows and judges its latest value. The
        /// percentage counters all use a 0 to 100 bar with WARNING at 70 and SEVERE at 85.
        /// </summary>
        private CounterDescriptorCollection BuildVgpuCounters()
        {
            // A fresh collection per call; the reused counterDescriptor variable below follows the
            // same finish-then-Add rule as in BuildGpuCounters.
            var collection = new CounterDescriptorCollection();
            CounterDescriptor counterDescriptor = null;

            // Configured exactly like GpuSchedulerPolicy in BuildGpuCounters: scale 0 to 2,
            // TagOnlyFormat, WARNING at 1 and SEVERE at 2. The two should be kept in step if the
            // policy codes change.
            counterDescriptor = new CounterDescriptor("VgpuSchedulerPolicy");       //The currently applied vGPU scheduling policy on each GPU in the system

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"";
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 2;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 1;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Session counts are shown as plain text with an empty NumberFormat and no formatter
            // name, and carry no stress because both thresholds are disabled with severity NONE.
            counterDescriptor = new CounterDescriptor("EncoderActiveSessions");       //The number of active vGPU encoder sessions on a GPU

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);



            // Drawn as a relative bar with up to two decimals, for example 29.97 or 30. It raises
            // no stress because both thresholds are disabled.
            counterDescriptor = new CounterDescriptor("EncoderAverageFPS");       //The encoder frames per second averaged over a one second window

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0.##";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // The latency thresholds are enabled, with WARNING at 50 and SEVERE at 100. A 70
            // reading is past the first and short of the second.
            counterDescriptor = new CounterDescriptor("EncoderAverageLatencyMs");       //The encoder average latency in milliseconds

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0.##";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 100;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 50;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);


            // Mirrors EncoderActiveSessions: plain text, empty format, no stress.
            counterDescriptor = new CounterDescriptor("FbcActiveSessions");       //The number of active vGPU FBC sessions on a GPU

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);



            // Mirrors EncoderAverageFPS: a two-decimal relative bar with both thresholds disabled.
            counterDescriptor = new CounterDescriptor("FbcAverageFPS");       //The frame per second rate of FBC copied data.

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0.##";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Mirrors EncoderAverageLatencyMs with the same 50 and 100 thresholds, so a 120
            // reading is above both.
            counterDescriptor = new CounterDescriptor("FbcAverageLatencyMs");       //The average latency in milliseconds of FBC copied frame.

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0.##";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 100;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 50;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Shown as whole-number text with no stress, the same settings as the GPU memory-size
            // counters in BuildGpuCounters.
            counterDescriptor = new CounterDescriptor("FBTotalMiB");            //Total frame buffer in MiB assigned to a vGPU instance.                   

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = false;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Displayed as whole-number text like FBTotalMiB.
            counterDescriptor = new CounterDescriptor("FBUsedMiB");             //Total frame buffer space in MiB used by a vGPU instance.

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.NONE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 0;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.NONE;
            collection.Add(counterDescriptor);

            // Unlike the utilization counters, the SEVERE threshold (128) is lower than the
            // WARNING one (256). A free amount of 200 lies above the first and below the second.
            counterDescriptor = new CounterDescriptor("FBFreeMiB"); //Available/Unallocated frame buffer space in MiB                 

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.STRING;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 128; 
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 256;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // A 0 to 100 percentage bar. A reading of 86 is above both the 70 WARNING and the 85
            // SEVERE thresholds.
            counterDescriptor = new CounterDescriptor("FBUsagePercent"); //allocation percentage

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Shares its name with a descriptor built in BuildGpuCounters, but this is a separate
            // object configured here. Changing one leaves the other as it was.
            counterDescriptor = new CounterDescriptor("GpuUtilization");        //Percentage of time over the past sample period during which one or more kernels was executing on the GPU

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Named MemoryUtilization here, while the GPU collection uses GpuMemoryUtilization for
            // a counter with the same trailing description. The names are matched as written, so
            // the two are distinct counters.
            counterDescriptor = new CounterDescriptor("MemoryUtilization");      //Percentage of time over the past sample period during which global (device) memory was being read or written

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // This and the three blocks after it (decoder, JPEG, OFA) repeat the percentage
            // template unchanged: bar 0 to 100, literal percent sign, WARNING at 70, SEVERE at 85.
            counterDescriptor = new CounterDescriptor("EncoderUtilization");        //Percentage of time over the past sample period during which the GPU's video encoder was being used

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Same template as EncoderUtilization; only the counter name differs.
            counterDescriptor = new CounterDescriptor("DecoderUtilization");        //Percentage of time over the past sample period during which the GPU's video decoder was being used

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // Same percentage template. A 72 reading is past the 70 WARNING threshold only.
            counterDescriptor = new CounterDescriptor("JpegUtilization");       //Percentage of time over the past sample period during which the GPU's JPEG decoder was being used.

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);

            // The last descriptor added, again with the shared percentage template.
            counterDescriptor = new CounterDescriptor("OfaUtilization");        //Percentage of time over the past sample period during which the GPU's OFA (Optical Flow Accelerator) was being used.

            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.RELATIVE_BAR;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = @"#0\%";
            counterDescriptor.StressDescriptorEx.Default.SeverityBy = CounterProperties.LATEST_VALUE;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Threshold = 85;
            counterDescriptor.StressDescriptorEx.Default.HighValue.Severity = eStressSeverity.SEVERE;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Enabled = true;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Threshold = 70;
            counterDescriptor.StressDescriptorEx.Default.MidValue.Severity = eStressSeverity.WARNING;
            collection.Add(counterDescriptor);


            // The returned collection holds all seventeen descriptors in the order they were
            // added, ending with OfaUtilization.
            return collection;
        }
    }
}
