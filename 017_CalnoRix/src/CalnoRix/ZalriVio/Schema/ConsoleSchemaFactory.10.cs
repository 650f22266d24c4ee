/*
 * Builds the console schema's default counter descriptors. BuildDefaultCounters creates one
 * CounterDescriptor per counter name and sets its paint style: the display type, what it is
 * displayed by, the scale bounds, and either a number format or a named formatter. It then sets
 * the default stress thresholds and appends the descriptor to a new collection, which it returns.
 * Thresholds are set either by writing MidValue and HighValue fields directly or through the
 * inherited ApplyThreshold helper; every ApplyThreshold pair handles HighValue before MidValue.
 * Nothing is cached, so each call builds and returns a new collection.
 */
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using log4net;
using Polly;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.ConfigurationModels.Models;
using CalnoRix.ZalriVio.EventBus;
using CalnoRix.ZalriVio.Exceptions;
using CalnoRix.ZalriVio.Incidents.Models;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Models.Api;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Telegrams;
using System;
using System.Security;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Console VD specific schema
    /// </summary>
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Counters Descriptors
        private CounterDescriptorCollection BuildDefaultCounters()
        {
            // The collection is created fresh here and is the method's only result; descriptors
            // appear in it in the order the blocks below add them.
            CounterDescriptorCollection retVal = new CounterDescriptorCollection();
            // One variable is reused for every block. Each block starts with its own new
            // CounterDescriptor, so the settings that follow apply to that block's descriptor
            // only.
            CounterDescriptor desc = null;

            // The first threshold-bearing memory counter. It sets SeverityBy to Object_Name and
            // configures both levels through ApplyThreshold rather than by writing Threshold
            // directly.
            desc = new CounterDescriptor("ActiveMemory");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            // 4000000000 is above int.MaxValue (2147483647) but within uint, so C# types this
            // literal as uint. The mid value 1000000000 fits in int.
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 4000000000, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 1000000000, 0);
            retVal.Add(desc);


            // CPU percentage counters such as this one set SeverityBy to Tag, while most other
            // counters in this method use Object_Name.
            desc = new CounterDescriptor("CPUUsage");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            // The verbatim-escaped backslash gives the .NET custom format "#0\%". The escaped
            // percent sign prints a literal "%" instead of scaling by 100, so 85 shows as "85%"
            // rather than "8500%".
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            // Here both levels are written as plain Threshold values, mid 80 and high 90, instead
            // of going through ApplyThreshold. The two calls never meet for this counter.
            desc.StressDescriptorEx.Default.MidValue.Threshold = 80;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 90;
            retVal.Add(desc);

            desc = new CounterDescriptor("MemUsage");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            // The minimum scale is a multiple of the inherited ByteUnitScale. The same 8 *
            // ByteUnitScale expression recurs on the other byte-formatted memory counters below.
            desc.PaintStyle.MinScale = 8 * ByteUnitScale;
            desc.PaintStyle.NumberFormat = "Bytes";
            // Only this descriptor and VirtualMachineMemoryBallooning set EditTresholdFactor, both
            // to MemorySize.MEGA; every other descriptor keeps its default.
            desc.EditTresholdFactor = MemorySize.MEGA;
            // 8000000000 exceeds uint.MaxValue (4294967295), so this literal is typed as long,
            // while 4000000000 on the next line is typed as uint.
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 8000000000, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 4000000000, 0);
            retVal.Add(desc);

            // This counter and SwapOutRateMem are the only ones that pass nonzero last arguments
            // to ApplyThreshold: 2 for HighValue and 1 for MidValue. They also pass true for both
            // levels.
            desc = new CounterDescriptor("DynamicMemoryAvgPressure");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 150, 2);
            // The bool argument is true for both levels here. ActiveMemory and MemUsage pass true
            // only for HighValue and false for MidValue.
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, true, 100, 1);
            retVal.Add(desc);


            // MemoryMaximum, MemoryMinimum, MemoryDemand and StartupMemory share identical paint
            // settings. They set no SeverityBy and call DisableThresholds instead of giving any
            // threshold values.
            desc = new CounterDescriptor("MemoryMaximum");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 8 * ByteUnitScale;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("MemoryMinimum");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 8 * ByteUnitScale;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("MemoryDemand");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 8 * ByteUnitScale;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("StartupMemory");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 8 * ByteUnitScale;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);


            // The dropped-packet counters use bar display with a minimum scale of 10. Their
            // severity is driven by plain thresholds: mid at 1, high at 10.
            desc = new CounterDescriptor("DroppedRx");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            // "#0" rounds to a whole number, so a value of 3.6 displays as "4".
            desc.PaintStyle.NumberFormat = "#0";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 1;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 10;
            retVal.Add(desc);

            desc = new CounterDescriptor("DroppedTx");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 1;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 10;
            retVal.Add(desc);

            // CPUReady, CPUExSMPUse and CPUSystemTime follow the CPUUsage pattern: a 0–100 scale,
            // percent format and SeverityBy Tag. Only their threshold pairs differ (5/10, 3/10,
            // 10/20).
            desc = new CounterDescriptor("CPUReady");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 5;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 10;
            retVal.Add(desc);

            desc = new CounterDescriptor("CPUExSMPUse");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 3;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 10;
            retVal.Add(desc);

            desc = new CounterDescriptor("CPUSystemTime");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 10;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 20;
            retVal.Add(desc);

            // Unlike the other CPU percentage counters, CPUSwapWait sets SeverityBy to
            // Object_Name.
            desc = new CounterDescriptor("CPUSwapWait");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 3;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 5;
            retVal.Add(desc);

            // The swap-in and swap-out rate counters share their paint style. SwapInRateMem writes
            // its thresholds (1 and 5) directly, while SwapOutRateMem passes the same numbers
            // through ApplyThreshold.
            desc = new CounterDescriptor("SwapInRateMem");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            // "#0 KB/s" rounds to an integer and appends the literal unit text, so 12.4 displays
            // as "12 KB/s".
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 1;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 5;
            retVal.Add(desc);

            desc = new CounterDescriptor("SwapOutRateMem");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 5, 2);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, true, 1, 1);
            retVal.Add(desc);


            // The per-virtual-disk counters append the tag to the displayed name. Their thresholds
            // go through ApplyThreshold with true for HighValue and false for MidValue, and 0 as
            // the last argument.
            desc = new CounterDescriptor("vDiskReadOpsPerSec");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0";
            desc.PaintStyle.AppendTagToDisplay = true;
            // The tag is substituted at {0} in this composite format string, so a tag value of
            // "disk0" would be shown as " (disk0)" after the object name.
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 300, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 150, 0);
            retVal.Add(desc);

            desc = new CounterDescriptor("vDiskWriteOpsPerSec");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 150, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 100, 0);
            retVal.Add(desc);

            // Throughput counters use the "KB/s" format, and both read and write share the same
            // 5000/3000 pair.
            desc = new CounterDescriptor("vDiskReadPerSec");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 5000, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 3000, 0);
            retVal.Add(desc);

            desc = new CounterDescriptor("vDiskWritePerSec");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 5000, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 3000, 0);

            retVal.Add(desc);

            // The read and write latency descriptors are the only ones here that set
            // DurationInSeconds. Both levels use 30 seconds alongside thresholds of 15 ms (mid)
            // and 22 ms (high).
            desc = new CounterDescriptor("vDiskReadLatency");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 ms";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 15;
            desc.StressDescriptorEx.Default.MidValue.DurationInSeconds = 30;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 22;
            desc.StressDescriptorEx.Default.HighValue.DurationInSeconds = 30;
            retVal.Add(desc);

            desc = new CounterDescriptor("vDiskWriteLatency");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 ms";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 15;
            desc.StressDescriptorEx.Default.MidValue.DurationInSeconds = 30;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 22;
            desc.StressDescriptorEx.Default.HighValue.DurationInSeconds = 30;
            retVal.Add(desc);

            // The averaged latency counter uses ApplyThreshold rather than durations. Its high
            // value of 100 is ten times its mid value of 10.
            desc = new CounterDescriptor("VirtualDiskAverageLatency");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 ms";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.PaintStyle.TagDisplayFormat = " ({0})";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 100, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 10, 0);
            retVal.Add(desc);

            // The ballooning descriptor sets NumberFormat before the scale bounds. Order does not
            // matter between these independent property writes.
            desc = new CounterDescriptor("VirtualMachineMemoryBallooning");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.EditTresholdFactor = MemorySize.MEGA;
            // The L suffix makes 20480L a long, so the product with ByteUnitScale is not computed
            // in 32-bit int arithmetic. The 8 * ByteUnitScale expressions above carry no such
            // suffix.
            desc.PaintStyle.MaxScale = 20480L * ByteUnitScale;
            desc.PaintStyle.MinScale = ByteUnitScale;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 2, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 1, 0);
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            // The snapshot flag counter is drawn on a 0–1 scale with a named formatter instead of
            // a NumberFormat. Only its mid level is enabled, with Threshold and LoadValue both 1;
            // the high level is switched off.
            desc = new CounterDescriptor("VirtualMachineSnapshotExists");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 1;
            desc.PaintStyle.MinScale = 0;
            desc.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            // Enabled, Threshold and LoadValue are assigned one by one here rather than through
            // ApplyThreshold, and HighValue.Enabled is set to false explicitly.
            desc.StressDescriptorEx.Default.MidValue.Enabled = true;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 1;
            desc.StressDescriptorEx.Default.MidValue.LoadValue = 1;
            desc.StressDescriptorEx.Default.HighValue.Enabled = false;
            retVal.Add(desc);

            // Snapshot size shares the byte format used by the memory counters but starts its
            // scale at 0, and its thresholds are disabled.
            desc = new CounterDescriptor("VirtualMachineSnapshotSize");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.NumberFormat = "Bytes";
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 0;
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);


            // The network counters are displayed by Tag instead of Object_Name, and none of them
            // carries thresholds.
            desc = new CounterDescriptor("NetSentData");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Tag;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 0;
            // "#0.##" keeps up to two decimals and drops trailing zeros, so 12.345 shows as "12.35
            // Mbps" and 5 shows as "5 Mbps".
            desc.PaintStyle.NumberFormat = "#0.## Mbps";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("NetReceivedData");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Tag;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 0;
            desc.PaintStyle.NumberFormat = "#0.## Mbps";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("NetTotalData");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Tag;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 0;
            desc.PaintStyle.NumberFormat = "#0.## Mbps";
            // Of the three network counters, only the total sets a FormatterName,
            // LabeledCounterFormatter, in addition to its number format.
            desc.PaintStyle.FormatterName = CounterFormmaterName.LabeledCounterFormatter;
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);


            // Days suspended is the third counter that passes true for both levels, with high at
            // 30 and mid at 7. It sets no SeverityBy, so that property keeps the descriptor's
            // default.
            desc = new CounterDescriptor("VMDaysSuspended");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 1;
            desc.PaintStyle.MinScale = 0;
            desc.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, true, 30, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, true, 7, 0);
            retVal.Add(desc);

            // The total read and write rate counters turn on AppendTagToDisplay but set no
            // TagDisplayFormat, so the tag layout stays at the descriptor's default. Their
            // thresholds are disabled.
            desc = new CounterDescriptor("TotalWriteRate");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            desc = new CounterDescriptor("TotalReadRate");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = -17;
            desc.PaintStyle.MinScale = 10;
            desc.PaintStyle.NumberFormat = "#0 KB/s";
            desc.PaintStyle.AppendTagToDisplay = true;
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Object_Name;
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);


            // "##,#" inserts group separators, so 2400 displays as "2,400 MHz" under a culture
            // whose group separator is a comma.
            desc = new CounterDescriptor("CPUSpeed");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 3500;
            desc.PaintStyle.MinScale = 500;
            desc.PaintStyle.NumberFormat = "##,# MHz";
            desc.StressDescriptorEx.Default.DisableThresholds();
            retVal.Add(desc);

            // Uptime uses the days formatter with a 6–50 scale. Both levels get
            // ApplyThreshold(false, 0, 0) rather than a DisableThresholds call.
            desc = new CounterDescriptor("UptimeInDays");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Simple;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 50;
            desc.PaintStyle.MinScale = 6;
            desc.PaintStyle.FormatterName = CounterFormmaterName.DaysCounterFormatter;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, false, 0, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 0, 0);
            retVal.Add(desc);

            // The two shares counters use tag-only display and formatting and set no scale bounds.
            // Like UptimeInDays, they receive ApplyThreshold(false, 0, 0) for both levels.
            desc = new CounterDescriptor("CPUShares");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Tag;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, false, 0, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 0, 0);

            retVal.Add(desc);

            desc = new CounterDescriptor("MemoryShares");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Tag;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            ApplyThreshold(desc.StressDescriptorEx.Default.HighValue, false, 0, 0);
            ApplyThreshold(desc.StressDescriptorEx.Default.MidValue, false, 0, 0);
            retVal.Add(desc);

            // The two runnable-vCPU counters copy the CPUUsage settings exactly: a 0–100 percent
            // bar, SeverityBy Tag, and direct thresholds of 80 (mid) and 90 (high).
            desc = new CounterDescriptor("vCPUsRunnableAny");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 80;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 90;
            retVal.Add(desc);


            desc = new CounterDescriptor("vCPUsRunnableSum");
            desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            desc.PaintStyle.DisplayBy = CounterProperties.Object_Name;
            desc.PaintStyle.MaxScale = 100;
            desc.PaintStyle.MinScale = 100;
            desc.PaintStyle.NumberFormat = "#0\\%";
            desc.StressDescriptorEx.Default.SeverityBy = CounterProperties.Tag;
            desc.StressDescriptorEx.Default.MidValue.Threshold = 80;
            desc.StressDescriptorEx.Default.HighValue.Threshold = 90;
            retVal.Add(desc);

            // The caller receives the filled collection. Adding, removing or reordering a block
            // above changes only the contents and order of this return value.
            return retVal;
        }
        #endregion
    }
}
