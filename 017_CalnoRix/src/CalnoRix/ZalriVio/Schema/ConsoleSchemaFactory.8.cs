/*
 * Builds the console schema's table of counter descriptors and returns it as one collection. For
 * each counter name, one block creates a descriptor, sets its paint style (bar or graph, scale
 * bounds, number format, and optionally a named formatter or tag suffix), then configures the
 * descriptor's Default stress settings: the property severity is judged by and a High (Critical)
 * and Mid (Warning) threshold. Each finished descriptor is added to the collection in block order.
 * Every block reuses the same two locals, so each block must reassign both before configuring
 * anything.
 */
namespace CalnoRix.ZalriVio.Schema
{
    using System;
    using CalnoRix.Configuration;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.Instructions;
    using ZalriVio.Common.Enums;
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {   
        /// <summary>
        /// Takes no arguments and reads no instance state except ByteUnitScale, so each call builds
        /// a new collection of new descriptors. A caller that edits the returned descriptors does
        /// not change what the next call builds. This method does no duplicate-name check of its
        /// own, so giving two blocks the same name string leaves the outcome to the collection's
        /// Add.
        /// </summary>
        CounterDescriptorCollection BuildCounterDescriptors ()
        {
            // Created empty and grown by exactly one Add at the end of each block; it is the
            // method's only result.
            CounterDescriptorCollection orglist = new CounterDescriptorCollection();

            // Reassigned by new at the top of every block. The previous descriptor is already
            // inside orglist, so configuring this variable without first reassigning it would
            // quietly change that earlier entry instead of creating a new one.
            CounterDescriptor tempDescriptor = null;

            // Never reassigned, so every call that passes ascending passes true. Blocks that want
            // the other direction pass the literal false instead, nearly always with a 0
            // threshold; MaintenanceMode and SSHenabled are the cases that pair false with 1.
            bool ascending = true;

            #region Counter Type CPUUsage

            // Percentage bar for the Load property. The High/Mid pair puts Critical at 90 above
            // Warning at 80, and MemUsage uses the same pair.
            tempDescriptor = new CounterDescriptor("CPUUsage");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale= 100;
            tempDescriptor.PaintStyle.MinScale = 100;
            // In a .NET custom numeric format a backslash makes the next character literal, so \%
            // prints a percent sign instead of multiplying by 100. For example, a load of 87.4
            // formats as "87%" rather than "8740%", and "#0" rounds to whole numbers.
            tempDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // Default is read from the descriptor just created, so the assignments below change
            // this descriptor's own stress settings. Every later block reassigns tempEx the same
            // way before using it.
            CounterStressDescriptor tempEx = tempDescriptor.StressDescriptorEx.Default;

            // Severity is judged from the Load property, the same property the bar is drawn by
            // through DisplayBy above.
            tempEx.SeverityBy = CounterProperties.Load;

            // The severity enum is cast to int for ApplyThreshold's severity argument. Throughout
            // the method, HighValue is paired with Critical and MidValue with Warning, and in the
            // ascending blocks HighValue gets the larger number.
            ApplyThreshold(tempEx.HighValue, ascending, 90, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 80, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion

            #region Counter  Type MemUsage


            // Same paint style and 90/80 thresholds as CPUUsage; only the name string differs, so
            // a change meant for both percentage bars has to be made in both blocks.
            tempDescriptor = new CounterDescriptor("MemUsage");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 100;
            tempDescriptor.PaintStyle.MinScale = 100;
            tempDescriptor.PaintStyle.NumberFormat = "#0\\%";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 90, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 80, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type VMCount


            // Count shown as a graph. Both stress levels get false with a 0 threshold, the same
            // pair used by every block that sets no numeric limit of its own here.
            tempDescriptor = new CounterDescriptor("VMCount");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = -17;
            tempDescriptor.PaintStyle.MinScale = 10;
            // "#0" prints at least one digit and no decimals: 0 prints "0" and 12.6 prints "13".
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion

            #region Counter  Type MinFreeSpaceDS


            // Free-space thresholds in bytes. 524288000 is 500 × 1048576 and 1048576000 is 1000 ×
            // 1048576, so the Critical value is exactly half the Warning value.
            tempDescriptor = new CounterDescriptor("MinFreeSpaceDS");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 100;
            tempDescriptor.PaintStyle.MinScale = 100;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            // Names a formatter in addition to the "Bytes" format string. MaxFreeSpaceDS sets the
            // same pair, while ActiveMemory and the memory blocks further down set "Bytes" with no
            // formatter name.
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            // Every block that uses the "Bytes" format also sets this factor to MemorySize.MEGA,
            // and nicUsage sets it too.
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // The UL suffix types both limits as ulong, unlike the int literals passed everywhere
            // else, so this call compiles only if ApplyThreshold accepts a ulong threshold.
            ApplyThreshold(tempEx.HighValue, ascending, 524288000UL, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1048576000UL, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion

            #region Counter  Type MaxFreeSpaceDS


            // Byte-valued graph that sets no numeric limits (false with 0 on both levels),
            // although it keeps the drive-space formatter and MEGA edit factor of MinFreeSpaceDS.
            tempDescriptor = new CounterDescriptor("MaxFreeSpaceDS");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = -17;
            // The u suffix makes the literal uint, so the product's type comes from C# promotion
            // of uint with ByteUnitScale's type. The memory blocks below use an L suffix instead,
            // which keeps their product out of 32-bit arithmetic.
            tempDescriptor.PaintStyle.MinScale = 10u * ByteUnitScale;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion      

            #region Counter  Type  nicUsage

            // Bar with no fixed limits on either level; it is the only block that is not
            // byte-valued yet still sets the MEGA edit factor.
            tempDescriptor = new CounterDescriptor("nicUsage");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "Net KB/s";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;
            // 8 * 1024 is the compile-time constant 8192. No other block sets
            // ValueForThresholdCalculationFactor.
            tempDescriptor.ValueForThresholdCalculationFactor = 8 * 1024;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type  DroppedRx

            // Small ascending limits: Warning at 1 and Critical at 5. DroppedTx repeats them, and
            // ErrorRx and ErrorTx keep Warning at 1 but raise Critical to 50.
            tempDescriptor = new CounterDescriptor("DroppedRx");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // With Mid at 1 and High at 5, the Critical number stays above the Warning number, the
            // same ordering as the percentage counters.
            ApplyThreshold(tempEx.HighValue, ascending, 5, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type  DroppedTx

            tempDescriptor = new CounterDescriptor("DroppedTx");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 5, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type ErrorRx

            tempDescriptor = new CounterDescriptor("ErrorRx");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Critical is 50 here against 5 in the Dropped blocks; Warning stays at 1 in all four.
            ApplyThreshold(tempEx.HighValue, ascending, 50, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type  ErrorTx

            tempDescriptor = new CounterDescriptor("ErrorTx");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 50, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type ActiveMemory


            // Byte-valued graph with no numeric limits; unlike the two free-space blocks it names
            // no formatter.
            tempDescriptor = new CounterDescriptor("ActiveMemory");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = -17;
            tempDescriptor.PaintStyle.MinScale = 10u * ByteUnitScale;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DiskDeviceLatency

            // AppendTagToDisplay with TagDisplayFormat " ({0})" is the tag setup shared by every
            // disk and datastore latency, rate and IOps block. Under composite formatting a tag x
            // renders as " (x)", leading space included.
            tempDescriptor = new CounterDescriptor("DiskDeviceLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            // The " ms" text is copied literally after the rounded value, so 12.6 prints as "13
            // ms".
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Device latency: Warning at 15 and Critical at 20, both ascending.
            ApplyThreshold(tempEx.HighValue, ascending, 20, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 15, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DiskKernelLatency

            tempDescriptor = new CounterDescriptor("DiskKernelLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Kernel latency uses much tighter limits than device latency: Warning at 1 and
            // Critical at 2.
            ApplyThreshold(tempEx.HighValue, ascending, 2, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DiskQueueLatency

            tempDescriptor = new CounterDescriptor("DiskQueueLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            // Formatted as a plain "#0" without the " ms" suffix used by the other three disk
            // latency blocks; its limits are the same 1/2 as DiskKernelLatency.
            tempDescriptor.PaintStyle.NumberFormat = "#0";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 2, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DiskTotalLatency

            tempDescriptor = new CounterDescriptor("DiskTotalLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;
            // Of all the blocks, only this one sets thresholds without any ApplyThreshold call: it
            // writes Threshold directly, Mid 17 and High 22, and passes no severity or direction
            // for either level.
            tempEx.MidValue.Threshold = 17;
            tempEx.HighValue.Threshold = 22;
            
            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DataStoreReadRate

            tempDescriptor = new CounterDescriptor("DataStoreReadRate");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Read and write rates are shown in KB/s with tags but get no numeric limits (false
            // with 0 on both levels).
            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DataStoreWriteRate

            tempDescriptor = new CounterDescriptor("DataStoreWriteRate");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 KB/s";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DataStoreReadLatency

            tempDescriptor = new CounterDescriptor("DataStoreReadLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Read and write latency both use Warning at 10 and Critical at 15, the same pair
            // DatastoreTotalLatency uses further down.
            ApplyThreshold(tempEx.HighValue, ascending, 15, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 10, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DataStoreWriteLatency

            tempDescriptor = new CounterDescriptor("DataStoreWriteLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 15, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 10, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type DataStoreRWIOps

            tempDescriptor = new CounterDescriptor("DataStoreRWIOps");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.NumberFormat = "#0";
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // DisableThresholds runs before the two ApplyThreshold calls, the same order CPUSpeed
            // uses, so any setting both touch ends with the value ApplyThreshold writes.
            tempEx.DisableThresholds();

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type RunningVMCount

            tempDescriptor = new CounterDescriptor("RunningVMCount");

            // RunningVMCount and UnmanagedVMCount share this graph style: whole numbers, MinScale
            // 5 and no numeric limits.
            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 5;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type UnmanagedVMCount

            tempDescriptor = new CounterDescriptor("UnmanagedVMCount");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 5;
            tempDescriptor.PaintStyle.NumberFormat = "#0";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type vCPURatio

            tempDescriptor = new CounterDescriptor("vCPURatio");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 5;
            // "#0.##" keeps up to two optional decimals: 3.456 prints "3.46" and 4 prints "4".
            // Warning is at 5 and Critical at 10.
            tempDescriptor.PaintStyle.NumberFormat = "#0.##";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 10, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 5, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type CPUSpeed

            tempDescriptor = new CounterDescriptor("CPUSpeed");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 3500;
            // C# has no octal literals, so 0500 is the decimal value 500.
            tempDescriptor.PaintStyle.MinScale = 0500;
            // The comma requests group separators from the current culture, so 2400 prints "2,400
            // MHz" where the group separator is a comma.
            tempDescriptor.PaintStyle.NumberFormat = "##,# MHz";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            // CPUSpeed is one of the blocks that never assigns SeverityBy; it keeps whatever value
            // the Default stress descriptor starts with, and its thresholds are disabled before
            // ApplyThreshold runs.
            tempEx.DisableThresholds();

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion         

            #region Counter  Type Hyperthreading

            // A 0 to 1 graph rendered through a named formatter with no NumberFormat set. Like
            // NumberOfNICs and the memory blocks, it leaves SeverityBy untouched.
            tempDescriptor = new CounterDescriptor("Hyperthreading");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 1;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            

            tempEx = tempDescriptor.StressDescriptorEx.Default;
            
            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion       

            #region Counter  Type NumberOfNICs

            tempDescriptor = new CounterDescriptor("NumberOfNICs");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            // Graph scaled from 1 to 8 with whole-number format; SeverityBy is not assigned and
            // neither level gets a numeric limit.
            tempDescriptor.PaintStyle.MaxScale = 8;
            tempDescriptor.PaintStyle.MinScale = 1;
            tempDescriptor.PaintStyle.NumberFormat = "#0";


            tempEx = tempDescriptor.StressDescriptorEx.Default;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type NTPStatus

            tempDescriptor = new CounterDescriptor("NTPStatus");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 1;
            tempDescriptor.PaintStyle.MinScale = 0;
            // Uses the ReveresedCleanLabeledCounterFormatter, which no other block uses. It is
            // also the only block whose two levels take different directions: High passes
            // ascending with 1 as Critical, while Mid passes false with 0.
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 1, (int)AlertSeverity.Critical);
            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type ConnectionState

            tempDescriptor = new CounterDescriptor("ConnectionState");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            // Three-valued state on a 0 to 2 graph. With Mid at 1 and High at 2, a value of 1
            // equals the Warning threshold and 2 equals the Critical one.
            tempDescriptor.PaintStyle.MaxScale = 2;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 2, (int)AlertSeverity.Critical);
            ApplyThreshold(tempEx.MidValue, ascending, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type MaintenanceMode

            tempDescriptor = new CounterDescriptor("MaintenanceMode");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 1;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Both levels pass Warning as their severity, so neither call here assigns Critical;
            // High uses false with a threshold of 1.
            ApplyThreshold(tempEx.HighValue, false, 1, (int)AlertSeverity.Warning);
            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type SSHenabled

            tempDescriptor = new CounterDescriptor("SSHenabled");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 1;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // HighValue is disabled directly, and MidValue gets Threshold and LoadValue of 1
            // before the ApplyThreshold calls. Those calls run afterwards, so anything they also
            // write replaces these direct assignments; Mid is passed 1 again, which keeps the two
            // consistent.
            tempEx.HighValue.Enabled = false;

            tempEx.MidValue.Threshold = 1;
            tempEx.MidValue.LoadValue  = 1;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);
            ApplyThreshold(tempEx.MidValue, false, 1, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            

            #region Counter  Type MemoryBallooning


            // The four memory blocks share a byte scale from ByteUnitScale up to 20480 times it,
            // with the L suffix keeping that product out of 32-bit arithmetic. None of them sets
            // SeverityBy or a numeric limit.
            tempDescriptor = new CounterDescriptor("MemoryBallooning");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;
            tempDescriptor.PaintStyle.MaxScale = 20480L * ByteUnitScale;
            tempDescriptor.PaintStyle.MinScale = ByteUnitScale;

            tempEx = tempDescriptor.StressDescriptorEx.Default;
            
            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            
           
            #region Counter  Type MemoryShared


            tempDescriptor = new CounterDescriptor("MemoryShared");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;
            tempDescriptor.PaintStyle.MaxScale = 20480L * ByteUnitScale;
            tempDescriptor.PaintStyle.MinScale = ByteUnitScale;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            
            
            #region Counter  Type MemoryCompressed


            tempDescriptor = new CounterDescriptor("MemoryCompressed");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;
            tempDescriptor.PaintStyle.MaxScale = 20480L * ByteUnitScale;
            tempDescriptor.PaintStyle.MinScale = ByteUnitScale;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion            
            #region Counter  Type MemorySwapping


            tempDescriptor = new CounterDescriptor("MemorySwapping");

            // Same byte scale and MEGA edit factor as the three memory graphs above, but drawn as
            // a bar.
            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.NumberFormat = "Bytes";
            tempDescriptor.EditTresholdFactor = MemorySize.MEGA;
            tempDescriptor.PaintStyle.MaxScale = 20480L * ByteUnitScale;
            tempDescriptor.PaintStyle.MinScale = ByteUnitScale;

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            ApplyThreshold(tempEx.HighValue, false, 0, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, false, 0, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion      
                        #region Counter  Type DatastoreTotalLatency

            // The name is spelled "Datastore" with a lowercase s, while the earlier blocks use
            // "DataStore", so the two spellings are different strings to any comparison that is
            // case-sensitive.
            tempDescriptor = new CounterDescriptor("DatastoreTotalLatency");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.NumberFormat = "#0 ms";
            tempDescriptor.PaintStyle.MaxScale = 0;
            tempDescriptor.PaintStyle.MinScale = 10;
            tempDescriptor.PaintStyle.AppendTagToDisplay = true;
            tempDescriptor.PaintStyle.TagDisplayFormat = " ({0})";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            // Same 10/15 ascending pair as the DataStore read and write latency blocks.
            ApplyThreshold(tempEx.HighValue, ascending, 15, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 10, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion
            #region Counter  Type AvgGpuUtilization

            // Percentage graph from 0 to 100 with Warning at 70 and Critical at 90. "#0.#\%" keeps
            // one optional decimal and a literal percent sign, so 87.46 prints "87.5%" and 90
            // prints "90%".
            tempDescriptor = new CounterDescriptor("AvgGpuUtilization");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 100;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.NumberFormat = "#0.#\\%";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 90, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 70, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion      

            #region Counter  Type AvgGpuMemUtilization

            // Same scale, format and 70/90 limits as AvgGpuUtilization; only the name string
            // differs.
            tempDescriptor = new CounterDescriptor("AvgGpuMemUtilization");

            tempDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            tempDescriptor.PaintStyle.DisplayBy = CounterProperties.Load;
            tempDescriptor.PaintStyle.MaxScale = 100;
            tempDescriptor.PaintStyle.MinScale = 0;
            tempDescriptor.PaintStyle.NumberFormat = "#0.#\\%";

            tempEx = tempDescriptor.StressDescriptorEx.Default;

            tempEx.SeverityBy = CounterProperties.Load;

            ApplyThreshold(tempEx.HighValue, ascending, 90, (int)AlertSeverity.Critical);

            ApplyThreshold(tempEx.MidValue, ascending, 70, (int)AlertSeverity.Warning);

            orglist.Add(tempDescriptor);

            #endregion

            // The collection holds one descriptor per block, added in block order, with every
            // scale and threshold exactly as assigned above.
            return orglist;
        }
    }
}
