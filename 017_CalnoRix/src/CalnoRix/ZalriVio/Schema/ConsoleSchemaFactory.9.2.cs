/*
 * Builds two lists of counter descriptors, one for GPU counters and one for vGPU counters, each
 * holding a display style and default stress thresholds for every counter. Each method makes a new
 * collection, then repeats one fixed block per counter: construct by name, set PaintStyle, take
 * the descriptor's default stress entry, apply a High and a Mid threshold through ApplyThreshold,
 * and add the result. Nothing is shared between calls or between the two methods. Each call
 * returns a fresh collection, so callers can change what they get without touching another call's
 * result.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using ZalriVio;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns eight GPU counter descriptors, added in the order the blocks appear below. Each
        /// descriptor is fully configured before Add is called, so the collection never holds a
        /// half-built entry.
        /// </summary>
        CounterDescriptorCollection LoadGpuCounters()
        {
            // Created empty on every call and filled only by the Add calls below; it is returned
            // as is, with no caching.
            CounterDescriptorCollection gpuCounterDescriptors = new CounterDescriptorCollection();
            // Reused for every counter. Each block assigns a new CounterDescriptor to it before
            // setting anything, so one counter's settings never carry over into the next.
            CounterDescriptor counterDescriptor = null;

            // A counter is identified by the name passed to its constructor. Names are unique
            // within this method, but GpuUtilization also appears in LoadVgpuCounters as a
            // separate object in a separate collection.
            counterDescriptor = new CounterDescriptor("GpuCurrentTemperatureC");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            // Every counter in this file whose MaxScale is neither 100 nor 2 uses MaxScale -17
            // with MinScale 0. Keep a new open-ended counter consistent with them.
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // In .NET the custom format "#0" rounds to a whole number and always shows at least
            // one digit. For example, 41.6 prints as "42" and 0.3 prints as "0".
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            // This reads the Default entry of the descriptor that was just constructed. The
            // SeverityBy setting and both threshold calls below work on that entry. Each block
            // declares its own numbered local, because C# forbids redeclaring a name in one scope.
            // Reusing an earlier local without reassigning it would configure the previous
            // counter.
            CounterStressDescriptor stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.NonSelectable;
            // The High call always comes before the Mid call. For this counter both pass false and
            // 0 and differ only in the last argument, 2 for High and 1 for Mid. That is the same 2
            // and 1 split used by every counter here whose thresholds are active.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
            gpuCounterDescriptors.Add(counterDescriptor);

            // This counter and GpuMemoryUtilization below are configured identically: a 100 scale,
            // the percent format, and thresholds at 85 and 70.
            counterDescriptor = new CounterDescriptor("GpuUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            // The doubled backslash in the C# literal yields the format #0\%. In .NET's custom
            // numeric format the backslash makes the percent sign literal, so the value is not
            // multiplied by 100. For example, 73.6 prints as "74%", not "7360%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor2 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor2.SeverityBy = CounterProperties.NonSelectable;
            // This passes true with 85 for High and 70 for Mid, with last arguments 2 and 1. The
            // High value is the larger one, as in every utilization counter in this file.
            ApplyThreshold(stressDescriptor2.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor2.MidValue, true, 70, 1);
            gpuCounterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GpuMemoryUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor3 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor3.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor3.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor3.MidValue, true, 70, 1);
            gpuCounterDescriptors.Add(counterDescriptor);

            // Total, free and used memory share one setup: a dtSpace display, the "#0" format, an
            // open-ended scale, and both thresholds passed false, 0, 0.
            counterDescriptor = new CounterDescriptor("GpuMemoryTotal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor4 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor4.SeverityBy = CounterProperties.NonSelectable;
            // Passing false, 0, 0 on both calls still sets the High and Mid entries explicitly.
            // This repeats across every counter here that has no active thresholds.
            ApplyThreshold(stressDescriptor4.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor4.MidValue, false, 0, 0);
            gpuCounterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GpuMemoryFree");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor5 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor5.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor5.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor5.MidValue, false, 0, 0);
            gpuCounterDescriptors.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GpuMemoryUsed");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor6 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor6.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor6.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor6.MidValue, false, 0, 0);
            gpuCounterDescriptors.Add(counterDescriptor);

            // This is the only GPU counter with a two-decimal format and a StressUnitLabel.
            // "#0.##" drops trailing zeros, so 7 prints as "7" and 12.3 prints as "12.3".
            counterDescriptor = new CounterDescriptor("GpuPowerDraw");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            // StressUnitLabel is set on this descriptor alone in the file; no other counter
            // assigns it.
            counterDescriptor.StressUnitLabel = "%";
            CounterStressDescriptor stressDescriptor7 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor7.SeverityBy = CounterProperties.NonSelectable;
            // The High and Mid values are 95 and 80, higher than the 85 and 70 used by the
            // utilization counters, with the same last arguments 2 and 1.
            ApplyThreshold(stressDescriptor7.HighValue, true, 95, 2);
            ApplyThreshold(stressDescriptor7.MidValue, true, 80, 1);
            gpuCounterDescriptors.Add(counterDescriptor);

            // Both scheduler-policy counters in this file share this exact block: a dtSpace
            // display, scale 0 to 2, an empty NumberFormat, and the TagOnlyFormat formatter.
            counterDescriptor = new CounterDescriptor("GpuSchedulerPolicy");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.MinScale = 0;
            // The number format is left empty here, and the formatter is chosen by name on the
            // next line instead.
            counterDescriptor.PaintStyle.NumberFormat = "";
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            CounterStressDescriptor stressDescriptor8 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor8.SeverityBy = CounterProperties.NonSelectable;
            // The threshold values 2 and 1 match the last arguments and sit at the top of the 0 to
            // 2 scale set above.
            ApplyThreshold(stressDescriptor8.HighValue, true, 2, 2);
            ApplyThreshold(stressDescriptor8.MidValue, true, 1, 1);
            gpuCounterDescriptors.Add(counterDescriptor);

            // Returns the collection holding all eight descriptors in insertion order. No counter
            // is added conditionally, so the count is fixed.
            return gpuCounterDescriptors;
        }

        /// <summary>
        /// Returns seventeen vGPU counter descriptors, built in the same way as LoadGpuCounters but
        /// into its own collection. The list covers the scheduler policy, encoder and FBC sessions
        /// with their rates and latencies, frame-buffer sizes, and engine utilization.
        /// </summary>
        CounterDescriptorCollection LoadVgpuCounters()
        {
            // This is a fresh collection per call and is not shared with the one built by
            // LoadGpuCounters.
            CounterDescriptorCollection vgpuCounterDescriptors = new CounterDescriptorCollection();
            CounterDescriptor counterDescriptor = null;

            // This block is identical to the GpuSchedulerPolicy block apart from the counter name.
            counterDescriptor = new CounterDescriptor("VgpuSchedulerPolicy");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            CounterStressDescriptor stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor.HighValue, true, 2, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 1, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // The session counts for the encoder and for FBC below use dtSpace with an empty
            // number format and no FormatterName. Each passes false, 0, 0 to both threshold calls.
            counterDescriptor = new CounterDescriptor("EncoderActiveSessions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptor2 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor2.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor2.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor2.MidValue, false, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // The FPS counters use "#0.##" and inactive thresholds. 29.97 prints as "29.97" and 30
            // prints as "30".
            counterDescriptor = new CounterDescriptor("EncoderAverageFPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            CounterStressDescriptor stressDescriptor3 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor3.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor3.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor3.MidValue, false, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // The two latency counters, this one and FbcAverageLatencyMs, are the only vGPU
            // counters that pass 100 for High and 50 for Mid.
            counterDescriptor = new CounterDescriptor("EncoderAverageLatencyMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            CounterStressDescriptor stressDescriptor4 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor4.SeverityBy = CounterProperties.NonSelectable;
            // For High and Mid the third argument is 100 and 50, and the last argument is 2 and 1.
            ApplyThreshold(stressDescriptor4.HighValue, true, 100, 2);
            ApplyThreshold(stressDescriptor4.MidValue, true, 50, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This mirrors EncoderActiveSessions under the FBC name, with the same style and
            // thresholds.
            counterDescriptor = new CounterDescriptor("FbcActiveSessions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressDescriptor5 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor5.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor5.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor5.MidValue, false, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This mirrors EncoderAverageFPS, with the same two-decimal format and inactive
            // thresholds.
            counterDescriptor = new CounterDescriptor("FbcAverageFPS");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            CounterStressDescriptor stressDescriptor6 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor6.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor6.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor6.MidValue, false, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This mirrors EncoderAverageLatencyMs, with thresholds 100 and 50.
            counterDescriptor = new CounterDescriptor("FbcAverageLatencyMs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            CounterStressDescriptor stressDescriptor7 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor7.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor7.HighValue, true, 100, 2);
            ApplyThreshold(stressDescriptor7.MidValue, true, 50, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // The frame-buffer size counters, FBTotalMiB, FBUsedMiB and FBFreeMiB, share a dtSpace
            // display with the "#0" format and an open-ended scale. They differ only in their
            // threshold arguments.
            counterDescriptor = new CounterDescriptor("FBTotalMiB");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor8 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor8.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor8.HighValue, false, 0, 0);
            ApplyThreshold(stressDescriptor8.MidValue, false, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // Unlike FBTotalMiB, this counter passes true with 0 and 0 to both threshold calls
            // rather than false.
            counterDescriptor = new CounterDescriptor("FBUsedMiB");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor9 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor9.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor9.HighValue, true, 0, 0);
            ApplyThreshold(stressDescriptor9.MidValue, true, 0, 0);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This is the one counter whose threshold order is inverted.
            counterDescriptor = new CounterDescriptor("FBFreeMiB");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtSpace;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressDescriptor10 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor10.SeverityBy = CounterProperties.NonSelectable;
            // Here the High call passes 128 and the Mid call passes 256, so High carries the
            // smaller number. That is the reverse of every other active counter in this file,
            // where High is larger. Any logic that reads these thresholds should be checked
            // against both orders.
            ApplyThreshold(stressDescriptor10.HighValue, true, 128, 2);
            ApplyThreshold(stressDescriptor10.MidValue, true, 256, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This is the percentage form of frame-buffer use, with a 0 to 100 scale and the usual
            // 85 and 70 thresholds.
            counterDescriptor = new CounterDescriptor("FBUsagePercent");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            // As in the GPU list, the escaped percent sign prints literally. A value of 85 shows
            // as "85%" and is not scaled.
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor11 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor11.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor11.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor11.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // The vGPU copy of GpuUtilization. It is a distinct object with MinScale 0, so
            // changing one does not change the other.
            counterDescriptor = new CounterDescriptor("GpuUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor12 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor12.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor12.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor12.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // Memory, encoder, decoder, JPEG and OFA utilization below all repeat the utilization
            // block: a 0 to 100 scale, the percent format, and thresholds 85 and 70.
            counterDescriptor = new CounterDescriptor("MemoryUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor13 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor13.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor13.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor13.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This has the same settings as MemoryUtilization above, under the encoder name.
            counterDescriptor = new CounterDescriptor("EncoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor14 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor14.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor14.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor14.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This has the same settings again, under the decoder name.
            counterDescriptor = new CounterDescriptor("DecoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor15 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor15.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor15.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor15.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // This has the same settings again, under the JPEG name.
            counterDescriptor = new CounterDescriptor("JpegUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor16 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor16.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor16.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor16.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // OFA utilization is the last of the seventeen vGPU counters and ends the list.
            counterDescriptor = new CounterDescriptor("OfaUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.dtNumeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.NonSelectable;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressDescriptor17 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor17.SeverityBy = CounterProperties.NonSelectable;
            ApplyThreshold(stressDescriptor17.HighValue, true, 85, 2);
            ApplyThreshold(stressDescriptor17.MidValue, true, 70, 1);
            vgpuCounterDescriptors.Add(counterDescriptor);

            // Returns the collection of seventeen descriptors. It holds its own GpuUtilization
            // entry, distinct from the one in the GPU list.
            return vgpuCounterDescriptors;
        }
    }
}
