/*
 * Builds two fixed catalogs of performance counters for a console schema. Each is a
 * CounterDescriptorCollection of named CounterDescriptor objects: a short basic set of seven and
 * an extended set of twenty-four. Every counter follows the same steps. It creates the descriptor
 * by name, fills its PaintStyle (display type, colouring flags, scale bounds, number format), sets
 * the mid and high levels on the default stress descriptor, and then adds it to the collection.
 * Both methods are private, build new collections on every call, and read no instance state other
 * than the inherited helpers and constants they reference.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;
using System;
using CalnoRix.ZalriVio.Store.Interfaces.Client;
using CalnoRix.Common.Abstract;
using CalnoRix.Common.Exceptions;
using CalnoRix.Common.Helpers;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Common;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Counters definitions

        /// <summary>
        /// Returns a new collection holding CPU, PageFaultPerSec, PrivateBytes, Processes,
        /// Machines, Sessions and AppLoadTime, in that order, since Add is called once per block.
        /// Nothing is cached, so each call yields independent descriptor objects that callers may
        /// change without affecting later calls.
        /// </summary>
        private CounterDescriptorCollection CreateBasicCounterSet()
        {
            CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
            // One variable is reused for every counter. Each block begins by assigning a new
            // CounterDescriptor, so no paint or threshold setting carries over from the counter
            // added before it.
            CounterDescriptor counterDescriptor = null;

            // In the .NET custom format "#0\%" the escaped percent sign is printed literally and
            // the value is not multiplied by 100, so a reading of 42 shows as "42%".
            counterDescriptor = new CounterDescriptor("CPU");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            // The stress descriptor's SeverityBy is given the same flag combination as the paint
            // style's DisplayBy. The two should be kept in step when either is changed.
            CounterStressDescriptor descriptor1 = counterDescriptor.StressDescriptorEx.Default;
            descriptor1.SeverityBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            // Throughout this method the high level is applied before the mid level, and the last
            // argument is 2 for HighValue and 1 for MidValue. CPU passes 50 for high and 25 for
            // mid.
            ApplyThreshold(descriptor1.HighValue, true, 50, 2);
            ApplyThreshold(descriptor1.MidValue, true, 25, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            // Unlike its neighbours, PageFaultPerSec combines ColorBySeverity with FontColor
            // rather than BarFill, and it leaves NumberFormat empty.
            counterDescriptor = new CounterDescriptor("PageFaultPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.FontColor;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 2000;
            counterDescriptor.PaintStyle.NumberFormat = "";
            // Both levels receive false and a value of 0. The same false, 0 pattern recurs for
            // PrivateBytes, Processes, Machines and Sessions, which differ only in the last
            // argument.
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.HighValue, false, 0, 2);
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.MidValue, false, 0, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            // MinScale is the unsigned product 500u * ByteUnitScale. EditTresholdFactor is set to
            // MemorySize.MEGA, and only the counters formatted as "Bytes" set it to that constant.
            counterDescriptor = new CounterDescriptor("PrivateBytes");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 500u * ByteUnitScale;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;
            CounterStressDescriptor descriptor2 = counterDescriptor.StressDescriptorEx.Default;
            descriptor2.SeverityBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            ApplyThreshold(descriptor2.HighValue, false, 0, 2);
            ApplyThreshold(descriptor2.MidValue, false, 0, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            // Processes, Machines and Sessions are configured identically apart from their names.
            // A change meant for one of them usually has to be repeated in the other two.
            counterDescriptor = new CounterDescriptor("Processes");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.HighValue, false, 0, 2);
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.MidValue, false, 0, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("Machines");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.HighValue, false, 0, 2);
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.MidValue, false, 0, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("Sessions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.HighValue, false, 0, 2);
            ApplyThreshold(counterDescriptor.StressDescriptorEx.Default.MidValue, false, 0, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            // "#0.0 sec" rounds to one decimal and appends the literal text, so 3.46 shows as "3.5
            // sec". Here both ApplyThreshold calls pass true and end with 0, with 20 for high and
            // 10 for mid.
            counterDescriptor = new CounterDescriptor("AppLoadTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            CounterStressDescriptor stressAppLoadingTime = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressAppLoadingTime.HighValue, true, 20, 0);
            ApplyThreshold(stressAppLoadingTime.MidValue, true, 10, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // The collection keeps the insertion order of the Add calls above.
            return counterDescriptorCollection;
        }

        /// <summary>
        /// Returns a new collection of twenty-four counters covering CPU, page faults, memory, IO
        /// operations, GPU utilisation, disk and network traffic, thread count and input delay.
        /// Some counters set levels by writing Threshold directly, some call ApplyThreshold, and
        /// some do both. Every descriptor is created fresh on each call.
        /// </summary>
        private CounterDescriptorCollection CreateExtendedCounterSet()
        {
            CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
            CounterDescriptor counterDescriptor = null;

            // CPU_Usage and PageFaultPerSec set only the Threshold of each level by direct
            // assignment and make no ApplyThreshold call. The mid value is 10 and the high value
            // is 20.
            counterDescriptor = new CounterDescriptor("CPU_Usage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor descriptor1 = counterDescriptor.StressDescriptorEx.Default;
            descriptor1.MidValue.Threshold = 10;
            descriptor1.HighValue.Threshold = 20;
            counterDescriptorCollection.Add(counterDescriptor);

            // "#0" rounds to a whole number, so 1234.6 shows as "1235". Mid is 1000 and high is
            // 4000, which keeps the high level above the mid level.
            counterDescriptor = new CounterDescriptor("PageFaultPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.FontColor;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor2 = counterDescriptor.StressDescriptorEx.Default;
            descriptor2.MidValue.Threshold = 1000;
            descriptor2.HighValue.Threshold = 4000;
            counterDescriptorCollection.Add(counterDescriptor);

            // PrivateUsage writes Threshold directly and then calls ApplyThreshold on the same
            // levels. Because the calls come second, any field that both steps write ends up with
            // the value from the call.
            counterDescriptor = new CounterDescriptor("PrivateUsage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 500u * ByteUnitScale;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;
            CounterStressDescriptor descriptor3 = counterDescriptor.StressDescriptorEx.Default;
            descriptor3.MidValue.Threshold = 350u * ByteUnitScale;
            descriptor3.HighValue.Threshold = 500u * ByteUnitScale;
            // 500 * 1024 * 1024 is an int constant expression evaluating to 524,288,000, and the
            // mid call's 350 * 1024 * 1024 gives 367,001,600. Raising a factor so that the product
            // passes int.MaxValue (2,147,483,647) would make the constant overflow, which C#
            // rejects at compile time.
            ApplyThreshold(descriptor3.HighValue, true, 500 * 1024 * 1024, 2);
            ApplyThreshold(descriptor3.MidValue, false, 350 * 1024 * 1024, 1);
            counterDescriptorCollection.Add(counterDescriptor);

            // WorkingSetSize repeats PrivateUsage exactly, including the direct assignments
            // followed by ApplyThreshold. The two blocks should change together.
            counterDescriptor = new CounterDescriptor("WorkingSetSize");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 500u * ByteUnitScale;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;

            CounterStressDescriptor stressDescriptor4 = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor4.MidValue.Threshold = 350u * ByteUnitScale;
            stressDescriptor4.HighValue.Threshold = 500u * ByteUnitScale;
            ApplyThreshold(stressDescriptor4.HighValue, true, 500 * 1024 * 1024, 2);
            ApplyThreshold(stressDescriptor4.MidValue, false, 350 * 1024 * 1024, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            // The four IO operation counters pass true for high and false for mid, each ending
            // with 0. The totals use 1,000,000 and 100,000, and the per-second counters use 1000
            // and 100.
            counterDescriptor = new CounterDescriptor("IOReadOperations");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressIOReadOperations = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressIOReadOperations.HighValue, true, 1000000, 0);
            ApplyThreshold(stressIOReadOperations.MidValue, false, 100000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("IOReadOperationsPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            // "#0.#" shows at most one optional decimal, so 12.34 shows as "12.3" and 12 shows as
            // "12".
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CounterStressDescriptor stressIOReadOperationsPerSec = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressIOReadOperationsPerSec.HighValue, true, 1000, 0);
            ApplyThreshold(stressIOReadOperationsPerSec.MidValue, false, 100, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("IOWriteOperations");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "";
            CounterStressDescriptor stressIOWriteOperations = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressIOWriteOperations.HighValue, true, 1000000, 0);
            ApplyThreshold(stressIOWriteOperations.MidValue, false, 100000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("IOWriteOperationsPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";
            CounterStressDescriptor stressIOWriteOperationsPerSec = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressIOWriteOperationsPerSec.HighValue, true, 1000, 0);
            ApplyThreshold(stressIOWriteOperationsPerSec.MidValue, false, 100, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // AppLoadTime has the same paint style and the same 10 and 20 levels as in the basic
            // set. Here they are written directly as Threshold with LoadValue 0, not through
            // ApplyThreshold.
            counterDescriptor = new CounterDescriptor("AppLoadTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            CounterStressDescriptor stressAppLoadingTime = counterDescriptor.StressDescriptorEx.Default;
            stressAppLoadingTime.MidValue.Threshold = 10;
            stressAppLoadingTime.MidValue.LoadValue = 0;
            stressAppLoadingTime.HighValue.Threshold = 20;
            stressAppLoadingTime.HighValue.LoadValue = 0;
            counterDescriptorCollection.Add(counterDescriptor);

            // The four GPU counters share one configuration: Bar display, MaxScale 10, MinScale 0,
            // and percent format with high 90 and mid 70. A reading of 85 shows as "85%".
            counterDescriptor = new CounterDescriptor("GPUCPUUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor stressGpuCpu = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressGpuCpu.HighValue, true, 90, 0);
            ApplyThreshold(stressGpuCpu.MidValue, false, 70, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GPUFrameBufferMemoryUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressGpuFrame = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressGpuFrame.HighValue, true, 90, 0);
            ApplyThreshold(stressGpuFrame.MidValue, false, 70, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GPUencoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressGpuEncoder = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressGpuEncoder.HighValue, true, 90, 0);
            ApplyThreshold(stressGpuEncoder.MidValue, false, 70, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("GPUdecoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressGpuDecoder = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressGpuDecoder.HighValue, true, 90, 0);
            ApplyThreshold(stressGpuDecoder.MidValue, false, 70, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // From here through NetworkReceiveKBs, and for ThreadCount and UserInputDelay,
            // MaxScale and MinScale are never assigned, so these counters keep whatever scale
            // bounds CounterDescriptor starts with. DevideFactor and EditTresholdFactor are both
            // MemorySize.KILO.
            counterDescriptor = new CounterDescriptor("DiskReadTotal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressDiskReadTotal = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDiskReadTotal.HighValue, true, 100000000, 0);
            ApplyThreshold(stressDiskReadTotal.MidValue, false, 10000000, 0);

            counterDescriptorCollection.Add(counterDescriptor);

            // The disk and network counters come in pairs. Each "Total" counter uses Bar display
            // with levels a hundred or more times higher than its "KBs" partner, which uses Graph
            // display.
            counterDescriptor = new CounterDescriptor("DiskReadKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressDiskReadKBs = counterDescriptor.StressDescriptorEx.Default;
            // Only DiskReadKBs and ThreadCount call DisableThresholds, and in both cases the call
            // comes before the ApplyThreshold calls on the same stress descriptor.
            stressDiskReadKBs.DisableThresholds();
            ApplyThreshold(stressDiskReadKBs.HighValue, true, 100000, 0);
            ApplyThreshold(stressDiskReadKBs.MidValue, false, 10000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DiskWriteTotal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressDiskWriteTotal = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDiskWriteTotal.HighValue, true, 100000000, 0);
            ApplyThreshold(stressDiskWriteTotal.MidValue, false, 10000000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("DiskWriteKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressDiskWriteKBs = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDiskWriteKBs.HighValue, true, 100000, 0);
            ApplyThreshold(stressDiskWriteKBs.MidValue, false, 10000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // ProcessIOKBs has no Total partner and uses the same 100,000 and 10,000 levels as the
            // disk and network KBs counters.
            counterDescriptor = new CounterDescriptor("ProcessIOKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressProcessIOKBs = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressProcessIOKBs.HighValue, true, 100000, 0);
            ApplyThreshold(stressProcessIOKBs.MidValue, false, 10000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // Network totals use the largest levels in the file. The high value of 1,000,000,000
            // is still below int.MaxValue.
            counterDescriptor = new CounterDescriptor("NetworkSendTotal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressNetworkSendTotal = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressNetworkSendTotal.HighValue, true, 1000000000, 0);
            ApplyThreshold(stressNetworkSendTotal.MidValue, false, 100000000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("NetworkSendKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressNetworkSendKBs = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressNetworkSendKBs.HighValue, true, 100000, 0);
            ApplyThreshold(stressNetworkSendKBs.MidValue, false, 10000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("NetworkReceiveTotal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressNetworkReceiveTotal = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressNetworkReceiveTotal.HighValue, true, 1000000000, 0);
            ApplyThreshold(stressNetworkReceiveTotal.MidValue, false, 100000000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor("NetworkReceiveKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;
            CounterStressDescriptor stressNetworkReceiveKBs = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressNetworkReceiveKBs.HighValue, true, 100000, 0);
            ApplyThreshold(stressNetworkReceiveKBs.MidValue, false, 10000, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // ThreadCount disables thresholds and then applies false with 0 to both levels,
            // matching the zero pattern used for the basic set's count counters.
            counterDescriptor = new CounterDescriptor("ThreadCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stressThreadCount = counterDescriptor.StressDescriptorEx.Default;
            stressThreadCount.DisableThresholds();
            ApplyThreshold(stressThreadCount.HighValue, false, 0, 0);
            ApplyThreshold(stressThreadCount.MidValue, false, 0, 0);
            counterDescriptorCollection.Add(counterDescriptor);

            // UserInputDelay sets every level field directly: mid is 400 with LoadValue 1 and high
            // is 2000 with LoadValue 2. Both levels take their TimeUnits from the aliased Client
            // enum as Ticks.
            counterDescriptor = new CounterDescriptor("UserInputDelay");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stressUserInputDelay = counterDescriptor.StressDescriptorEx.Default;
            stressUserInputDelay.MidValue.Threshold = 400;
            stressUserInputDelay.MidValue.LoadValue = 1;
            stressUserInputDelay.MidValue.TimeUnits = TimeUnits.Ticks;

            stressUserInputDelay.HighValue.Threshold = 2000;
            stressUserInputDelay.HighValue.LoadValue = 2;
            stressUserInputDelay.HighValue.TimeUnits = TimeUnits.Ticks;

            // SeverityBy is set only after both levels are filled, and it uses the same flag
            // combination as the paint style's DisplayBy.
            stressUserInputDelay.SeverityBy = CounterProperties.ColorBySeverity | CounterProperties.BarFill;
            counterDescriptorCollection.Add(counterDescriptor);

            // The returned collection lists counters in the order they were added, ending with
            // UserInputDelay.
            return counterDescriptorCollection;
        }


        #endregion;
    }
}
