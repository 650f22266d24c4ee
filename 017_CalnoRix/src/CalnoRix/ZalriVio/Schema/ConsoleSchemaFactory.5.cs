/*
 * Builds the console's default list of performance counter descriptors in one method and returns
 * it as a CounterDescriptorCollection. Each inline counter follows the same steps: it is created
 * by name, given paint settings (display type, the property shown, scale bounds, number format),
 * and its default stress descriptor gets a high and a mid threshold through ApplyThreshold before
 * it is added. Session counters and the final FsLogix counters are built by
 * CreateStressedSessionCounter and CreateFormattedCounterSet from the same partial class. One
 * descriptor variable and one stress-descriptor variable are reused throughout, so each block must
 * read the stress descriptor from its own new descriptor before setting thresholds.
 */
namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Returns the Counters list held by a local holder, not the holder itself. Counters go in
		/// the order they are added, and each name is used once in this method. Thresholds follow
		/// one pattern: the high level gets load 2 and the mid level load 1. For example, CPU gets
		/// 90 with load 2 and 80 with load 1. Levels passed the flag false get a zero threshold.
		/// </summary>
		private CalnoRix.ZalriVio.Client.CounterDescriptorCollection CreateCounterDescriptors3() {
			// The holder wraps the collection so it can be passed by reference to
			// CreateFormattedCounterSet near the end. That callee may replace the holder, which is
			// why the return reads collection.Counters only after those calls.
			var collection = new CounterCollectionHolder();
			// Assigned before the first Add, so every inline counter goes into this collection
			// instance.
			collection.Counters = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();
			// Both locals are overwritten by every block. A block that skipped re-reading
			// StressDescriptorEx.Default would put its thresholds on the previous counter's stress
			// descriptor.
			CalnoRix.ZalriVio.Client.CounterDescriptor descriptor = null;
			CalnoRix.ZalriVio.Client.CounterStressDescriptor stressDescriptor = null;
			// CPU shows its Value as a percentage, with MaxScale and MinScale both set to 100.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CPU");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			// Read as a .NET custom numeric format, the escaped percent sign is printed literally
			// instead of multiplying the value by 100. A value of 85 shows as 85%, not 8500%.
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			// Thresholds are set on the object this property returns, so it is read only after the
			// descriptor exists and before any ApplyThreshold call.
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			// Severity is judged on Value, the same property DisplayBy shows for this counter.
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			// Both levels pass the flag true: 90 with load 2 for high and 80 with load 1 for mid.
			// The high number sits above the mid number, as in most enabled pairs here.
			ApplyThreshold(stressDescriptor.HighValue, true, 90, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 80, 1);
			// The descriptor is added only after its paint and stress settings are complete.
			collection.Counters.Add(descriptor);
			// PageFaultPerSec is the only counter here whose DisplayBy is MaxValue. Its MinScale
			// of 2000 is set alongside a MaxScale of -17.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("PageFaultPerSec");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.MaxValue;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 2000;
			// Several counters set an empty NumberFormat. ManagedComputerCount and the two Avd
			// counters later skip the assignment and keep whatever PaintStyle already holds.
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			// DisableThresholds runs before the two ApplyThreshold calls, so those calls act on
			// the stress descriptor after it has been disabled. Both calls pass false with a zero
			// threshold and keep loads 2 and 1.
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// OnlineMachines uses Absolute display with MaxScale 0 and MinScale 5. SeverityBy is
			// set to Value even though both threshold calls pass false.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("OnlineMachines");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 0;
			descriptor.PaintStyle.MinScale = 5;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// DisconnectedComputers is configured exactly like OnlineMachines; only the name
			// differs.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("DisconnectedComputers");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 0;
			descriptor.PaintStyle.MinScale = 5;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// The four stressed-computer counters share paint settings: Absolute display, both
			// scales 100, and the literal-percent format. Only High and Critical pass true to
			// ApplyThreshold and set SeverityBy.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedComputers");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			// No SeverityBy assignment here, so that property keeps whatever the default stress
			// descriptor holds.
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MidStressedComputers matches LowStressedComputers: no SeverityBy, and both levels
			// false with loads 2 and 1.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedComputers");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// HighStressedComputers is the first stressed-computer counter with thresholds turned
			// on.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedComputers");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			// High at 50 with load 2 and mid at 25 with load 1. The critical counter below uses
			// the smaller pair, 20 and 10.
			ApplyThreshold(stressDescriptor.HighValue, true, 50, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 25, 1);
			collection.Counters.Add(descriptor);
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedComputers");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			// The critical pair, 20 and 10, is reused by CriticalStressedSessions further down.
			ApplyThreshold(stressDescriptor.HighValue, true, 20, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 10, 1);
			collection.Counters.Add(descriptor);
			// At this point stressDescriptor still holds the one read from
			// CriticalStressedComputers, and that same object is passed to all ten
			// CreateStressedSessionCounter calls. Moving or inserting a block above changes which
			// stress descriptor these calls receive. The descriptor each call returns is added
			// directly.
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "LowStressedSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "MidStressedSessions"));
			// The managed-user and user session groups use the Med prefix, while the two session
			// counters above use Mid. The names are passed through unchanged.
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "LowStressedManagedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "MedStressedManagedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "HighStressedManagedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "CriticalStressedManagedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "LowStressedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "MedStressedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "HighStressedUserSessions"));
			collection.Counters.Add(CreateStressedSessionCounter(stressDescriptor, "CriticalStressedUserSessions"));
			// HighStressedSessions and CriticalStressedSessions are built inline rather than
			// through the helper. They use the same threshold pairs as their computer counterparts
			// (50/25 and 20/10) but set no SeverityBy.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedSessions");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			// Reassigned here, so from this point stressDescriptor no longer refers to the
			// CriticalStressedComputers descriptor passed to the helper calls above.
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 50, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 25, 1);
			collection.Counters.Add(descriptor);
			// Same paint settings as HighStressedSessions; only the threshold pair changes, to 20
			// with load 2 and 10 with load 1.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedSessions");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 20, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 10, 1);
			collection.Counters.Add(descriptor);
			// The processes and logical-disks groups share one layout: Absolute display, both
			// scales 100, the percent format, and both levels passed false. Only the Low counter
			// of each group calls DisableThresholds first.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedProcesses");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MidStressedProcesses keeps loads 2 and 1 but passes false with zero thresholds, and
			// does not call DisableThresholds.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedProcesses");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// HighStressedProcesses matches MidStressedProcesses apart from the name.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedProcesses");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// CriticalStressedProcesses is configured the same way; none of the process counters
			// enables a threshold.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedProcesses");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// Same layout as the process group above. Again, only the Low counter calls
			// DisableThresholds.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("LowStressedLogicalDisks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MidStressedLogicalDisks matches MidStressedProcesses apart from the name.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MidStressedLogicalDisks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// HighStressedLogicalDisks has the same settings as the Mid disk counter.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("HighStressedLogicalDisks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// CriticalStressedLogicalDisks closes the disk group with the same settings.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("CriticalStressedLogicalDisks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// The per-computer session counters use MinScale 0 and an empty format. Min and Max
			// call DisableThresholds; Avg does not.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MinSessionPerComputer");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgSessionPerComputer");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			// -15 here, against -17 on the Min and Max counters on either side.
			descriptor.PaintStyle.MaxScale = -15;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MaxSessionPerComputer repeats the MinSessionPerComputer settings, including
			// DisableThresholds.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MaxSessionPerComputer");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// Machines through UserSessions share MaxScale -17, MinScale 0, an empty format, and
			// both levels passed false. Of these five, only Sessions also calls DisableThresholds.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("Machines");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// Sessions is the one count in this run that disables thresholds before the false
			// calls.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("Sessions");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.DisableThresholds();
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// Processes has the same settings as Machines.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("Processes");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MonitoredProcesses has the same settings as Processes.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("MonitoredProcesses");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// UserSessions is the last counter of this run, with the same settings.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("UserSessions");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// MinScale 60 matches the high threshold of 60; the mid threshold is 30. Under the "#0
			// sec" format, a value of 45 prints as "45 sec".
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("LogonDurationAvg");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 60;
			descriptor.PaintStyle.NumberFormat = "#0 sec";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			// Severity is taken from Value, as on CPU and the stressed-computer counters.
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, true, 60, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);
			collection.Counters.Add(descriptor);
			// Percentage display with a millisecond format. Thresholds are 2000 (load 2) and 400
			// (load 1), so the high number is five times the mid number.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("UserInputDelayAvg");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0 ms";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, true, 2000, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 400, 1);
			collection.Counters.Add(descriptor);
			// Both levels pass true but with load 0, unlike the other enabled pairs, which use 2
			// and 1. "#0.0 sec" keeps one decimal, so 3.24 prints as 3.2 sec.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AppLoadTime");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 10;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0.0 sec";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 20, 0);
			ApplyThreshold(stressDescriptor.MidValue, true, 10, 0);
			collection.Counters.Add(descriptor);
			// Absolute display with the percent format and scale 0 to 100.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AverageGPUUsage");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			// The threshold and load fields are assigned directly here, then the same values (90/2
			// and 70/1) are passed again to ApplyThreshold below.
			stressDescriptor.MidValue.Threshold = 70;
			stressDescriptor.MidValue.LoadValue = 1;
			stressDescriptor.HighValue.Threshold = 90;
			stressDescriptor.HighValue.LoadValue = 2;
			ApplyThreshold(stressDescriptor.HighValue, true, 90, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 70, 1);
			collection.Counters.Add(descriptor);
			// Same thresholds as AverageGPUUsage, set only through ApplyThreshold.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AverageGPUFrameBufferUsage");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 90, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 70, 1);
			collection.Counters.Add(descriptor);
			// "#0" prints whole numbers, so 7.6 prints as 8. Both levels pass false with load 0.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ComputerswithGPU");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// No NumberFormat is assigned for this counter or for the two Avd counters that
			// follow. All three share MaxScale 30 and MinScale 1.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ManagedComputerCount");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 30;
			descriptor.PaintStyle.MinScale = 1;
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// SeverityBy is set for the two Avd counters but not for ManagedComputerCount,
			// although all three pass false with load 0 for both levels.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvdMachinesWithRDPShortpathSupportForManagedNetworks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 30;
			descriptor.PaintStyle.MinScale = 1;
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// Same settings as the managed-network Avd counter; only the name differs.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvdMachinesWithRDPShortpathSupportForPublicNetworks");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 30;
			descriptor.PaintStyle.MinScale = 1;
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// As with the GPU counter, the Threshold fields are set directly (70 for mid, 80 for
			// high) before ApplyThreshold repeats them. LoadValue is left to the calls, which pass
			// 2 and 1.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("AverageComputerMemoryUtilization");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 100;
			descriptor.PaintStyle.MinScale = 100;
			descriptor.PaintStyle.NumberFormat = "#0\\%";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			stressDescriptor.MidValue.Threshold = 70;
			stressDescriptor.HighValue.Threshold = 80;
			ApplyThreshold(stressDescriptor.HighValue, true, 80, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 70, 1);
			collection.Counters.Add(descriptor);
			// "#0.#" prints at most one decimal and drops it when it is zero: 12.34 prints as 12.3
			// and 12.0 as 12.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ComputerDiskTransfersSec");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 4;
			descriptor.PaintStyle.NumberFormat = "#0.#";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// TimeSpanCounterFormatter is assigned in addition to the "#0" format; this is the
			// only inline counter that sets FormatterName.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ComputerDiskIOAvgLatency");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 4;
			descriptor.PaintStyle.NumberFormat = "#0";
			descriptor.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.TimeSpanCounterFormatter;
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			// Severity comes from Value, with 20 (load 2) and 15 (load 1) below.
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, true, 20, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 15, 1);
			collection.Counters.Add(descriptor);
			// "#0.## Mbps" keeps up to two decimals, so 1.5 prints as 1.5 Mbps and 2 as 2 Mbps.
			// Both levels pass false.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("ComputerNetTotal");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -17;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 2);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			collection.Counters.Add(descriptor);
			// High at 1500 and mid at 200, with values shown under the "#0 ms" format.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("SessionsAvgProtocolLatency");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -15;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0 ms";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 1500, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 200, 1);
			collection.Counters.Add(descriptor);
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("SessionsAvgProtocolBandwidth");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Percentage;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = -15;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			// DevideFactor is set to MemorySize.KILO on this counter only. It shares the "#0.##
			// Mbps" format with ComputerNetTotal, and its thresholds are 2 (load 2) and 1 (load
			// 1).
			descriptor.PaintStyle.DevideFactor = CalnoRix.ZalriVio.Common.MemorySize.KILO;
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			ApplyThreshold(stressDescriptor.HighValue, true, 2, 2);
			ApplyThreshold(stressDescriptor.MidValue, true, 1, 1);
			collection.Counters.Add(descriptor);
			// The two FsLogix log-size counters use MaxScale 1, MinScale 0 and the string "Bytes"
			// as NumberFormat. Both levels pass false with load 0.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FsLogixOfficeLogSize");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 1;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "Bytes";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// Same settings as FsLogixOfficeLogSize, including SeverityBy on Value.
			descriptor = new CalnoRix.ZalriVio.Client.CounterDescriptor("FsLogixProfileLogSize");
			descriptor.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Absolute;
			descriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			descriptor.PaintStyle.MaxScale = 1;
			descriptor.PaintStyle.MinScale = 0;
			descriptor.PaintStyle.NumberFormat = "Bytes";
			stressDescriptor = descriptor.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			collection.Counters.Add(descriptor);
			// From here each counter is built by CreateFormattedCounterSet from a name, a
			// formatter, a format and a MaxScale. The holder goes by ref and no Add follows in
			// this method. The returned stress descriptor then receives the thresholds, mid level
			// first.
			stressDescriptor = CreateFormattedCounterSet("FsLogixPercentSuccessfulDiskCompactionEvents", CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, "#0\\%", 100, ref collection);
			// The sets using the formatter named ReveresedCleanLabeledCounterFormatter pair mid 99
			// (load 1) with high 33 (load 2). Here the high number is the lower one, the opposite
			// of the mount-time sets (mid 30, high 120).
			ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 33, 2);
			// Count-type sets pass a null format and MaxScale -17. Both levels pass false with
			// load 0.
			stressDescriptor = CreateFormattedCounterSet("FsLogixTotalDiskCompactionEvents", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// "#0.000 sec" keeps three decimals, so 1.5 prints as 1.500 sec. Thresholds are 30
			// (load 1) and 120 (load 2).
			stressDescriptor = CreateFormattedCounterSet("FsLogixAverageMountTime", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 120, 2);
			// Same formatter, format, scale and thresholds as FsLogixAverageMountTime.
			stressDescriptor = CreateFormattedCounterSet("FsLogixOfficeContainersAverageMountTime", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 120, 2);
			// Again the mount-time settings: mid 30 with load 1, high 120 with load 2.
			stressDescriptor = CreateFormattedCounterSet("FsLogixProfileContainersAverageMountTime", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 120, 2);
			// Same arguments and thresholds as FsLogixPercentSuccessfulDiskCompactionEvents:
			// percent format, MaxScale 100, mid 99 and high 33.
			stressDescriptor = CreateFormattedCounterSet("FsLogixPercentageHealthyOfficeContainers", CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, "#0\\%", 100, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 33, 2);
			// Matches the office-container percentage set above.
			stressDescriptor = CreateFormattedCounterSet("FsLogixPercentageHealthyProfileContainers", CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, "#0\\%", 100, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 33, 2);
			// Another percent set with the same 99/33 pair.
			stressDescriptor = CreateFormattedCounterSet("FsLogixPercentageEnforcedAppMaskingRules", CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, "#0\\%", 100, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 33, 2);
			// Container counts use the count-type arguments: null format, MaxScale -17, no
			// thresholds.
			stressDescriptor = CreateFormattedCounterSet("FsLogixContainerCount", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Same as FsLogixContainerCount apart from the name.
			stressDescriptor = CreateFormattedCounterSet("FsLogixOfficeContainerCount", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Same as FsLogixContainerCount apart from the name.
			stressDescriptor = CreateFormattedCounterSet("FsLogixProfileContainerCount", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Size sets pass "Bytes" as the format with MaxScale -17, and keep both levels at
			// false with load 0.
			stressDescriptor = CreateFormattedCounterSet("FsLogixTotalContainerSize", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Same size-set arguments as FsLogixTotalContainerSize.
			stressDescriptor = CreateFormattedCounterSet("FsLogixTotalOverProvisionedSize", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Same size-set arguments as FsLogixTotalContainerSize.
			stressDescriptor = CreateFormattedCounterSet("FsLogixTotalOfficeContainerSize", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Last set; its thresholds are applied before the method returns.
			stressDescriptor = CreateFormattedCounterSet("FsLogixTotalProfileContainerSize", CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref collection);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			// Returns the Counters of whatever holder collection refers to after the ref calls.
			return collection.Counters;
		}
	}
}
