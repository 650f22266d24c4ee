/*
 * Builds the counter descriptors for published applications and for application usage, in a
 * partial ConsoleSchemaFactory derived from ZalriVioSchemaFactory. Each private method creates a
 * new CounterDescriptorCollection. For each counter it constructs a CounterDescriptor from a
 * string name and sets its PaintStyle: display type, entity grouping, scale, and an optional
 * number format or formatter. It then sets severity grouping on the default stress descriptor,
 * either applies a high and mid threshold pair or disables thresholds, and adds the counter to the
 * collection. One local is reassigned per counter, so every setting after a constructor call
 * belongs to that counter until the next constructor call.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Returns a new collection holding nineteen counters, added in the order they are built.
		/// Every counter gets DisplayBy and SeverityBy set to CounterProperties.Entity and
		/// configures only the Default entry of StressDescriptorEx.
		/// </summary>
		private CounterDescriptorCollection CreatePublishedApplicationCounters() {
			CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
			// Starts as null and is replaced at once. The same local holds each counter in turn,
			// while each counter's stress descriptor goes into its own numbered local, so the
			// threshold calls never reach back to an earlier counter.
			CounterDescriptor counterDescriptor = null;
			counterDescriptor = new CounterDescriptor("XDPublishedApplicationPublishedOnCount");
			// Digital with MaxScale 20 and MinScale 1. No NumberFormat is set, so this counter
			// keeps whatever format the descriptor starts with.
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 20L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor.SeverityBy = CounterProperties.Entity;
			// In every ApplyThreshold pair in this file, HighValue is passed before MidValue. The trailing
			// argument is 2 for the high level and 1 for the mid level in most pairs, although
			// some pairs pass 0 for both.
			ApplyThreshold(defaultStressDescriptor.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor.MidValue, false, 0uL, 1);
			// Add comes only after painting and thresholds are configured, and every counter below
			// follows the same order.
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDRunningPublishedRatio");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			// As a .NET custom numeric format, the backslash escapes the percent sign, so a value
			// of 42 shows as "42%" instead of being multiplied by 100.
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor2 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor2.SeverityBy = CounterProperties.Entity;
			// This ratio gauge passes flag false, figure 0 and trailing 0 for both levels, as the
			// existing pattern comment allows.
			ApplyThreshold(defaultStressDescriptor2.HighValue, false, 0uL, 0);
			ApplyThreshold(defaultStressDescriptor2.MidValue, false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDRunningOnManagedComputersRatio");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor3 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor3.SeverityBy = CounterProperties.Entity;
			// Flag true with 51 for high and 100 for mid, both with trailing 0. The mid figure
			// equals this gauge's MaxScale of 100.
			ApplyThreshold(defaultStressDescriptor3.HighValue, true, 51uL, 0);
			ApplyThreshold(defaultStressDescriptor3.MidValue, true, 100uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDRunningAvailableRatio");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor4 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor4.SeverityBy = CounterProperties.Entity;
			// Flag false with 41 for high and 76 for mid, so here the high figure is the smaller
			// one. XDAvailablePublishedRatio below repeats exactly these arguments.
			ApplyThreshold(defaultStressDescriptor4.HighValue, false, 41uL, 0);
			ApplyThreshold(defaultStressDescriptor4.MidValue, false, 76uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDAvailablePublishedRatio");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			// MaxScale is 99 here, while every other ratio gauge in this method uses 100.
			counterDescriptor.PaintStyle.MaxScale = 99L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor5 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor5.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor5.HighValue, false, 41uL, 0);
			ApplyThreshold(defaultStressDescriptor5.MidValue, false, 76uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDAvailableOnCount");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 20L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor6 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor6.SeverityBy = CounterProperties.Entity;
			// The two levels differ in flag, figure and trailing value. High passes true, 1 and 0,
			// while mid passes false, 0 and 1.
			ApplyThreshold(defaultStressDescriptor6.HighValue, true, 1uL, 0);
			ApplyThreshold(defaultStressDescriptor6.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDTotalSession");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			// Gauge with MaxScale 40, the same as XDTotalUsers. Its threshold pair uses the
			// false-and-0 pattern with trailing 2 and 1.
			counterDescriptor.PaintStyle.MaxScale = 40L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor7 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor7.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor7.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor7.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDActiveSessions");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 50L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor8 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor8.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor8.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor8.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDDisconnectSessions");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 20L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor9 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor9.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor9.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor9.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("hzApplicationAvailability");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			// This Digital counter names ReveresedCleanLabeledCounterFormatter instead of a
			// NumberFormat, and it is the only counter in this file to set FormatterName.
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
			CounterStressDescriptor defaultStressDescriptor10 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor10.SeverityBy = CounterProperties.Entity;
			// Flag true with 50 for high and 99 for mid, trailing 2 and 1. Both figures lie within
			// the MaxScale of 100 set above.
			ApplyThreshold(defaultStressDescriptor10.HighValue, true, 50uL, 2);
			ApplyThreshold(defaultStressDescriptor10.MidValue, true, 99uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDTotalUsers");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 40L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor11 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor11.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor11.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor11.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDApplicationsLogonDuration");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 40L;
			// MinScale is 10 here instead of 1. XDPubAppsAvgBandwidth and XDPubAppsAvgLatency
			// below use 10 as well.
			counterDescriptor.PaintStyle.MinScale = 10u;
			// "#0.0" keeps exactly one decimal place, so a value of 12.34 renders as "12.3 sec".
			counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
			CounterStressDescriptor defaultStressDescriptor12 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor12.SeverityBy = CounterProperties.Entity;
			// Both severity levels get a 3-second duration. It is set on the same objects that are
			// passed to ApplyThreshold below.
			defaultStressDescriptor12.MidValue.DurationInSeconds = 3;
			defaultStressDescriptor12.HighValue.DurationInSeconds = 3;
			// Flag true with 60 for high and 30 for mid. Both levels carry the 3-second duration
			// set just above.
			ApplyThreshold(defaultStressDescriptor12.HighValue, true, 60uL, 2);
			ApplyThreshold(defaultStressDescriptor12.MidValue, true, 30uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDApplicationAvgCpu");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor13 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor13.SeverityBy = CounterProperties.Entity;
			// Flag true with 90 for high and 80 for mid, trailing 2 and 1, on a percent gauge
			// formatted like the ratio gauges.
			ApplyThreshold(defaultStressDescriptor13.HighValue, true, 90uL, 2);
			ApplyThreshold(defaultStressDescriptor13.MidValue, true, 80uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDApplicationAvgMemory");
			// Uses the same percent format and scale as the CPU counter but is Digital rather than
			// Gauge. Its thresholds are 80 for high and 70 for mid, both with flag true.
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor defaultStressDescriptor14 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor14.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor14.HighValue, true, 80uL, 2);
			ApplyThreshold(defaultStressDescriptor14.MidValue, true, 70uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDApplicationAvgDiskOperations");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			// MaxScale -17 is passed as it stands. The network, bandwidth and latency gauges after
			// it, and the Machines and Sessions counters in the next method, use the same value.
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor15 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor15.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor15.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor15.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDApplicationAvgNetwork");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			// "#0.##" shows at most two decimals and drops trailing zeros, so 3.456 renders as
			// "3.46 Mbps" and 5 renders as "5 Mbps".
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			CounterStressDescriptor defaultStressDescriptor16 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor16.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor16.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor16.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDPubAppsAvgBandwidth");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 10u;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			CounterStressDescriptor defaultStressDescriptor17 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor17.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor17.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor17.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("XDPubAppsAvgLatency");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Gauge;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 10u;
			// "#0" rounds to a whole number, so a value of 12.6 shows as "13 ms".
			counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
			CounterStressDescriptor defaultStressDescriptor18 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor18.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor18.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor18.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// The last counter mirrors XDPublishedApplicationPublishedOnCount: Digital, MaxScale
			// 20, MinScale 1, and the false-and-0 threshold pair with trailing 2 and 1.
			counterDescriptor = new CounterDescriptor("XDApplicationInstancesCount");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = 20L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor19 = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor19.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor19.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor19.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// The returned collection holds the nineteen descriptors configured above. A caller
			// that needs another counter must add it here, before this return.
			return counterDescriptorCollection;
		}

		/// <summary>
		/// Builds the usage counters. Only the first of them gets threshold values through ApplyThreshold; the
		/// other two have their thresholds switched off.
		/// </summary>
		private CounterDescriptorCollection CreateApplicationUsageCounters() {
			// Builds its own collection and keeps no state shared with the published-application
			// method, so the two methods can be called in either order.
			CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
			CounterDescriptor counterDescriptor = null;
			counterDescriptor = new CounterDescriptor("xdApplicationsInUseCount");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			// MaxScale 5 is the smallest maximum in this file. The thresholds use the false-and-0
			// pattern with trailing 2 and 1.
			counterDescriptor.PaintStyle.MaxScale = 5L;
			counterDescriptor.PaintStyle.MinScale = 1u;
			CounterStressDescriptor defaultStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
			defaultStressDescriptor.SeverityBy = CounterProperties.Entity;
			ApplyThreshold(defaultStressDescriptor.HighValue, false, 0uL, 2);
			ApplyThreshold(defaultStressDescriptor.MidValue, false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("Machines");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			// Machines and Sessions are the only counters here with MinScale 0. Every other
			// counter starts its scale at 1 or 10.
			counterDescriptor.PaintStyle.MinScale = 0u;
			counterDescriptor.PaintStyle.NumberFormat = "";
			// DisableThresholds replaces the pair of ApplyThreshold calls used elsewhere, so this counter has
			// no high or mid level configured in this method.
			counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			// Configured identically to Machines apart from its name, including the disabled
			// thresholds and the MaxScale of -17.
			counterDescriptor = new CounterDescriptor("Sessions");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Digital;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Entity;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 0u;
			counterDescriptor.PaintStyle.NumberFormat = "";
			counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			return counterDescriptorCollection;
		}
	}
}
