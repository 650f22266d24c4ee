/*
 * Builds two fixed sets of counter descriptors: RP returns seven and MP returns twenty-four, each
 * in a CounterDescriptorCollection created anew on every call. Each block follows the same
 * sequence. It constructs a CounterDescriptor from a counter key and sets its PaintStyle: display
 * type, the property shown, scale bounds, number format and, for some, divide and edit factors. It
 * then takes the descriptor's default stress descriptor, sets its mid and high levels, and appends
 * the descriptor to the collection. The locals cd and sd are reused from block to block, so each
 * block reassigns both before configuring. The only class-level value read is ByteUnitScale, used
 * for the memory counters' MinScale.
 */
namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Seven descriptors. CPU and page faults are drawn as Graph and the rest as TimeGraph.
        /// Only CPU and AppLoadTime pass true flags with non-zero thresholds to SetHighMid; the
        /// other five pass false and 0 for both levels.
        /// </summary>
        private Client.CounterDescriptorCollection RP()
        {
            Client.CounterDescriptorCollection counterDescriptorCollection = new Client.CounterDescriptorCollection();
            Client.CounterDescriptor cd = null;

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.CPU);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            // In a .NET custom numeric format the backslash makes % a literal character, so the
            // value is not multiplied by 100: 42.6 is shown as 43%.
            cd.PaintStyle.NumberFormat = @"#0\%";
            // sd is this descriptor's Default stress entry; the calls made through it set the
            // stress levels for the CPU counter just built.
            Client.CounterStressDescriptor sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // Arguments come in two triples, high level first, then mid level: a flag, a threshold
            // and a load value. This is the same pairing of threshold and load that MP assigns
            // directly through HighValue and MidValue. Here high is 50 with load 2 and mid is 25
            // with load 1.
            sd.SetHighMid(true, 50, 2, true, 25, 1);
            counterDescriptorCollection.Add(cd);

            // Page faults are drawn as a Graph with both flags false and zero thresholds, yet the
            // call still carries loads 2 and 1.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.PageFaultPerSec);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 2000;
            cd.PaintStyle.NumberFormat = "";
            // sd is read again from the new descriptor so that SetHighMid targets the page fault
            // counter rather than the CPU entry fetched earlier.
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(false, 0, 2, false, 0, 1);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.PrivateBytes);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            // The lower bound is written in ByteUnitScale units, 500 of them, rather than as a raw
            // byte count.
            cd.PaintStyle.MinScale = 500 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = @"Bytes";
            // MEGA here is the same unit that MP uses to write its memory thresholds.
            cd.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            sd.SetHighMid(false, 0, 2, false, 0, 1);
            counterDescriptorCollection.Add(cd);


            // Processes, Machines and Sessions are configured identically: TimeGraph, MinScale 0,
            // and both flags false with zero thresholds. Only the counter key differs.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.Processes);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(false, 0, 2, false, 0, 1);
            counterDescriptorCollection.Add(cd);


            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.Machines);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(false, 0, 2, false, 0, 1);
            counterDescriptorCollection.Add(cd);


            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.Sessions);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(false, 0, 2, false, 0, 1);
            counterDescriptorCollection.Add(cd);

            // With "#0.0 sec", one decimal is kept and the text suffix is appended, so 12.34
            // displays as 12.3 sec.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.AppLoadTime);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.0 sec";
            sd = cd.StressDescriptorEx.Default;
            // High is 20 and mid is 10, both with load 0, unlike the loads of 2 and 1 used by the
            // other RP counters.
            sd.SetHighMid(true, 20, 0, true, 10, 0);
            counterDescriptorCollection.Add(cd);

            return counterDescriptorCollection;
        }


        /// <summary>
        /// Twenty-four descriptors in order: CPU and page faults, two memory sizes, four I/O
        /// operation counters, load time, four GPU counters, nine disk, process-I/O and network
        /// counters scaled by KILO, then thread count and input delay. Thresholds are set in three
        /// ways here: by direct assignment to MidValue and HighValue, through SetHighMid, or both.
        /// </summary>
        private Client.CounterDescriptorCollection MP()
        {
             Client.CounterDescriptorCollection counterDescriptorCollection = new Client.CounterDescriptorCollection();
            Client.CounterDescriptor cd = null;

            // This is the only descriptor in either method keyed by a literal string; every other
            // one uses a WellKnown.Counter constant.
            cd = new Client.CounterDescriptor("CPU_Usage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = @"#0\%";
            Client.CounterStressDescriptor sd = cd.StressDescriptorEx.Default;
            // Only the two thresholds are assigned; the levels' other properties keep whatever
            // values the Default entry already holds.
            sd.MidValue.Threshold = 10;
            sd.HighValue.Threshold = 20;
            counterDescriptorCollection.Add(cd);

            // Page faults here get real limits, mid 1000 and high 4000, whereas RP's page fault
            // counter passes zero thresholds with its flags off.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.PageFaultPerSec);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0";
            sd = cd.StressDescriptorEx.Default;
            sd.MidValue.Threshold = 1000;
            sd.HighValue.Threshold = 4000;
            counterDescriptorCollection.Add(cd);

            // Paint settings match RP's PrivateBytes descriptor: TimeGraph, a 500 × ByteUnitScale
            // lower bound, the "Bytes" format and a MEGA edit factor.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.PrivateUsage);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 500 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = @"Bytes";
            cd.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd = cd.StressDescriptorEx.Default;
            // Thresholds are multiples of MEGA, the same factor as EditTresholdFactor: mid is 350
            // × MEGA and high is 500 × MEGA. The SetHighMid call that follows passes these same
            // two thresholds and adds loads 2 and 1, with a true flag for high and false for mid.
            sd.MidValue.Threshold = 350 * CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd.HighValue.Threshold = 500 * CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd.SetHighMid(true, 500 * CalnoRix.ZalriVio.Common.MemorySize.MEGA, 2, false, 350 * CalnoRix.ZalriVio.Common.MemorySize.MEGA, 1);
            counterDescriptorCollection.Add(cd);

            // WorkingSetSize repeats PrivateUsage's configuration exactly, including the 350 and
            // 500 × MEGA thresholds set both directly and through SetHighMid.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.WorkingSetSize);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 500 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = @"Bytes";
            cd.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd = cd.StressDescriptorEx.Default;
            sd.MidValue.Threshold = 350 * CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd.HighValue.Threshold = 500 * CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            sd.SetHighMid(true, 500 * CalnoRix.ZalriVio.Common.MemorySize.MEGA, 2, false, 350 * CalnoRix.ZalriVio.Common.MemorySize.MEGA, 1);
            counterDescriptorCollection.Add(cd);

            // IOReadOperations and IOWriteOperations use thresholds a thousand times those of the
            // PerSec counters: 1000000 and 100000 here, against 1000 and 100. All four I/O
            // operation counters pass load 0 for both levels.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.IOReadOperations);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 1000000, 0, false, 100000, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.IOReadOperationsPerSec);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            // "#0.#" shows at most one decimal and drops a trailing zero, so 2.54 displays as 2.5
            // and 3.0 displays as 3.
            cd.PaintStyle.NumberFormat = "#0.#";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 1000, 0, false, 100, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.IOWriteOperations);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 1000000, 0, false, 100000, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.IOWriteOperationsPerSec);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0.#";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 1000, 0, false, 100, 0);
            counterDescriptorCollection.Add(cd);

            // AppLoadTime is the one counter present in both methods with the same paint settings.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.AppLoadTime);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.0 sec";
            sd = cd.StressDescriptorEx.Default;
            // These are the same limits RP gives AppLoadTime (mid 10, high 20, load 0 for each),
            // written field by field here instead of through SetHighMid.
            sd.MidValue.Threshold = 10;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.Threshold = 20;
            sd.HighValue.LoadValue = 0;
            counterDescriptorCollection.Add(cd);

            // The four GPU counters share one setup: TimeGraph, percent format, and a high
            // threshold of 90 with a true flag and a mid threshold of 70 with a false flag, both
            // with load 0.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.GPUCPUUtilization);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            // This is a regular string literal, so the escaped backslash gives the same #0\%
            // format as the verbatim @"#0\%" used for CPU.
            cd.PaintStyle.NumberFormat = "#0\\%";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 90, 0, false, 70, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.GPUFrameBufferMemoryUtilization);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 90, 0, false, 70, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.GPUencoderUtilization);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 90, 0, false, 70, 0);
            counterDescriptorCollection.Add(cd);

            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.GPUdecoderUtilization);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 90, 0, false, 70, 0);
            counterDescriptorCollection.Add(cd);




            // The nine descriptors from here through NetworkReceiveKBs set both DevideFactor and
            // EditTresholdFactor to KILO and write their thresholds as multiples of KILO. They set
            // no MaxScale or MinScale, so those keep the PaintStyle defaults.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.DiskReadTotal);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            // The disk totals use 100000 and 10000 × KILO. The KBs counters use 100 and 10 × KILO,
            // a thousandfold lower, and the network totals below go a further tenfold higher.
            sd.SetHighMid(true, 100000 * ZalriVio.Common.MemorySize.KILO, 0, false, 10000 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            // DiskReadKBs is the only KBs descriptor that calls DisableThresholds; its SetHighMid
            // call comes after it.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.DiskReadKBs);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.DisableThresholds();
            sd.SetHighMid(true, 100 * ZalriVio.Common.MemorySize.KILO, 0, false, 10 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.DiskWriteTotal);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 100000 * ZalriVio.Common.MemorySize.KILO, 0, false, 10000 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.DiskWriteKBs);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 100 * ZalriVio.Common.MemorySize.KILO, 0, false, 10 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            // ProcessIOKBs is configured the same as the disk and network KBs counters, with a
            // high of 100 × KILO and a mid of 10 × KILO.
            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.ProcessIOKBs);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 100 * ZalriVio.Common.MemorySize.KILO, 0, false, 10 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.NetworkSendTotal);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            // Network totals use 1000000 and 100000 × KILO, ten times the disk totals' thresholds.
            sd.SetHighMid(true, 1000000 * ZalriVio.Common.MemorySize.KILO, 0, false, 100000 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.NetworkSendKBs);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 100 * ZalriVio.Common.MemorySize.KILO, 0, false, 10 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.NetworkReceiveTotal);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 1000000 * ZalriVio.Common.MemorySize.KILO, 0, false, 100000 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            cd = new CalnoRix.ZalriVio.Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.NetworkReceiveKBs);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = "IOPS";
            cd.PaintStyle.DevideFactor = ZalriVio.Common.MemorySize.KILO;
            cd.EditTresholdFactor = ZalriVio.Common.MemorySize.KILO;
            sd = cd.StressDescriptorEx.Default;
            sd.SetHighMid(true, 100 * ZalriVio.Common.MemorySize.KILO, 0, false, 10 * ZalriVio.Common.MemorySize.KILO, 0);
            counterDescriptorCollection.Add(cd);

            // ThreadCount sets no scale bounds and uses a plain integer format, so 37.6 displays
            // as 38.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.ThreadCount);
            cd.PaintStyle.DisplayType = eCounterDisplayType.TimeGraph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = @"#0";
            sd = cd.StressDescriptorEx.Default;
            // Thresholds are turned off first, and the call below then passes false flags and zero
            // thresholds and loads for both levels.
            sd.DisableThresholds();
            sd.SetHighMid(false, 0, 0, false, 0, 0);
            counterDescriptorCollection.Add(cd);

            // UserInputDelay is the only descriptor that sets TimeUnits on its levels, marking its
            // thresholds of 400 and 2000 as milliseconds to match the "#0 ms" format.
            cd = new Client.CounterDescriptor(CalnoRix.ZalriVio.Config.Client.WellKnown.Counter.UserInputDelay);
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            cd.PaintStyle.NumberFormat = @"#0 ms";
            sd = cd.StressDescriptorEx.Default;
            sd.MidValue.Threshold = 400;
            // Loads of 1 for mid and 2 for high follow the same pattern as the load arguments RP
            // passes for CPU.
            sd.MidValue.LoadValue = 1;
            sd.MidValue.TimeUnits = ZalriVio.Common.Enums.TimeUnits.Milliseconds;
            sd.HighValue.Threshold = 2000;
            sd.HighValue.LoadValue = 2;
            sd.HighValue.TimeUnits = ZalriVio.Common.Enums.TimeUnits.Milliseconds;
            // SeverityBy is set to Value here and on RP's CPU and PrivateBytes descriptors; every
            // other descriptor leaves it unchanged.
            sd.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptorCollection.Add(cd);

            return counterDescriptorCollection;
        }
    }
}
