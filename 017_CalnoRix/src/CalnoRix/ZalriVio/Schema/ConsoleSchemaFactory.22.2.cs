/*
 * Three private methods each build and return a new CounterDescriptorCollection. Each method
 * creates named CounterDescriptor objects one at a time, sets display type, scale and format on
 * PaintStyle, then configures the descriptor's default stress entry through ApplyThreshold and
 * adds the descriptor to the collection, so a collection's order is the order of its Add calls.
 * Nothing is shared between the methods or between calls; the locals d and stressDesc are just
 * reassigned for each counter. The cloud set passes false, 0, 0 to every ApplyThreshold call,
 * while the packet and load balancer sets pass 2 as the last argument for HighValue and 1 for
 * MidValue, with per-counter middle values.
 */
namespace CalnoRix.ZalriVio.Schema
{
    using global::ZalriVio.Common.Enums;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Common;

	/// <summary>
	/// Builds the console's counter descriptor sets. Each set is a separate collection made by its
	/// own method. Every counter gets a paint style and a default stress descriptor whose high and
	/// mid thresholds are set through ApplyThreshold.
	/// </summary>
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>Create schema descriptors.</summary>
		private CounterDescriptorCollection createCloudCountersDescriptors()
		{
			// Cloud counters are all charts showing ItemValue; none sets MaxScale, MinScale or
			// NumberFormat, so those keep whatever a new CounterDescriptor starts with.
			CounterDescriptorCollection coll = new CounterDescriptorCollection();
			// d is reassigned for each counter, and only the instance passed to coll.Add before
			// the next reassignment ends up in the collection.
			CounterDescriptor d = null;

			d = new CounterDescriptor("CloudMachines");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;

			// SeverityBy is set to ItemValue, the same property that PaintStyle.DisplayBy shows,
			// so severity is judged on the value that is drawn.
			CounterStressDescriptor stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			// Only this method zeroes LoadValue on both levels before calling ApplyThreshold; the
			// packet and load balancer sets skip this step and configure the levels through
			// ApplyThreshold alone.
			stressDesc.HighValue.LoadValue = 0;
			stressDesc.MidValue.LoadValue = 0;
			// Both levels get identical arguments here, so unlike the other sets nothing in these
			// calls tells the high level from the mid level.
			ApplyThreshold(stressDesc.HighValue, false, 0, 0);
			ApplyThreshold(stressDesc.MidValue, false, 0, 0);

			coll.Add(d);

			d = new CounterDescriptor("CloudRunningMachines");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;

			// stressDesc is read again from the new d, so the assignments that follow target the
			// default stress entry of CloudRunningMachines; this line must come after d is
			// replaced.
			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			stressDesc.HighValue.LoadValue = 0;
			stressDesc.MidValue.LoadValue = 0;
			ApplyThreshold(stressDesc.HighValue, false, 0, 0);
			ApplyThreshold(stressDesc.MidValue, false, 0, 0);
			coll.Add(d);

			d = new CounterDescriptor("CloudStoppedMachines");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			stressDesc.HighValue.LoadValue = 0;
			stressDesc.MidValue.LoadValue = 0;
			ApplyThreshold(stressDesc.HighValue, false, 0, 0);
			ApplyThreshold(stressDesc.MidValue, false, 0, 0);
			coll.Add(d);

			// AwsEc2Instances repeats the cloud block exactly; a new cloud counter needs the whole
			// block, including both LoadValue lines, copied in the same order.
			d = new CounterDescriptor("AwsEc2Instances");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			stressDesc.HighValue.LoadValue = 0;
			stressDesc.MidValue.LoadValue = 0;
			ApplyThreshold(stressDesc.HighValue, false, 0, 0);
			ApplyThreshold(stressDesc.MidValue, false, 0, 0);
			coll.Add(d);
			// A new collection is built on every call, so callers do not share descriptor
			// instances between results.
			return coll;
		}

		/// <summary>Create schema descriptors.</summary>
		private CounterDescriptorCollection createPacketCountersDescriptors()
		{
			// Every packet counter except the two HA heartbeat counters uses MaxScale -17 and
			// MinScale 0 and sets SeverityBy to ItemValue.
			CounterDescriptorCollection coll = new CounterDescriptorCollection();
			CounterDescriptor d = null;

			d = new CounterDescriptor("PacketCPU");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			// The verbatim string keeps the backslash, and in a .NET custom numeric format \%
			// prints a literal percent sign instead of scaling by 100, so a value of 87.6 shows as
			// "88%"; without the escape, 0.876 would be the value that shows as "88%".
			d.PaintStyle.NumberFormat = @"#0\%";

			CounterStressDescriptor stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			// CPU uses false and 90 for High and true and 70 for Mid; the same pair is repeated
			// for MemoryUsedPercentage and ManagementCPU, so a change to one must be copied to the
			// other two.
			ApplyThreshold(stressDesc.HighValue, false, 90, 2);
			ApplyThreshold(stressDesc.MidValue, true, 70, 1);
			coll.Add(d);

			d = new CounterDescriptor("MemoryUsedPercentage");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = @"#0\%";

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 90, 2);
			ApplyThreshold(stressDesc.MidValue, true, 70, 1);
			coll.Add(d);

			d = new CounterDescriptor("ManagementCPU");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = @"#0\%";

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 90, 2);
			ApplyThreshold(stressDesc.MidValue, true, 70, 1);
			coll.Add(d);

			d = new CounterDescriptor("NetScalerBytesIn");
			// These byte counters are shown as numbers, not charts; "#0.## Mbps" prints up to two
			// decimals, so 12.345 shows as "12.35 Mbps" and 3 as "3 Mbps".
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = "#0.## Mbps";
			// The NetScaler byte counters set both DevideFactor and EditTresholdFactor to
			// MemorySize.MEGA, whereas the load balancer byte counters further down set only
			// DevideFactor.
			d.PaintStyle.DevideFactor = MemorySize.MEGA;
			d.EditTresholdFactor = MemorySize.MEGA;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("NetScalerBytesOut");
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = "#0.## Mbps";
			d.PaintStyle.DevideFactor = MemorySize.MEGA;
			d.EditTresholdFactor = MemorySize.MEGA;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// DaysSinceLastSave has no NumberFormat and passes true to both levels, with 2 for
			// High and 1 for Mid.
			d = new CounterDescriptor("DaysSinceLastSave");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 2, 2);
			ApplyThreshold(stressDesc.MidValue, true, 1, 1);
			coll.Add(d);

			// TotalLBs, LBUp and LBDown share one setup: chart, -17 and 0 scale, and false, 0
			// thresholds on both levels.
			d = new CounterDescriptor("TotalLBs");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);


			d = new CounterDescriptor("LBUp");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("LBDown");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// Uses the same percent format as the CPU counters but passes true to both levels,
			// with High at 50 and Mid at 100; PercentageOfGwsUp below repeats this with 90 and
			// 100.
			d = new CounterDescriptor("PercentageOfLBsUp");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = @"#0\%";

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 50, 2);
			ApplyThreshold(stressDesc.MidValue, true, 100, 1);
			coll.Add(d);

			// The gateway counters TotalGWs, GWUp and GWDown mirror the three load balancer count
			// counters above, argument for argument.
			d = new CounterDescriptor("TotalGWs");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("GWUp");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("GWDown");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("PercentageOfGwsUp");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = @"#0\%";

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 90, 2);
			ApplyThreshold(stressDesc.MidValue, true, 100, 1);
			coll.Add(d);


			// HDXSessionsNumber, LBConnections and SSLUsers are plain charts with false, 0
			// thresholds, the same setup as the count counters.
			d = new CounterDescriptor("HDXSessionsNumber");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);


			d = new CounterDescriptor("LBConnections");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);


			d = new CounterDescriptor("SSLUsers");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// The certificate counter passes true with 2 for High and 5 for Mid and, unlike the
			// license counter below, sets no FormatterName.
			d = new CounterDescriptor("DaysUntilNextCertificateExpiration");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 2, 2);
			ApplyThreshold(stressDesc.MidValue, true, 5, 1);
			coll.Add(d);

			d = new CounterDescriptor("DaysUntilNextLicenseExpiration");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			// Only this counter in the file sets FormatterName, choosing
			// CounterFormmaterName.ExpirationDays; its thresholds are 15 for High and 30 for Mid,
			// both with true.
			d.PaintStyle.FormatterName = CounterFormmaterName.ExpirationDays;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 15, 2);
			ApplyThreshold(stressDesc.MidValue, true, 30, 1);
			coll.Add(d);

			d = new CounterDescriptor("HAHeartbeatsReceiveRate");
			// The two HA heartbeat counters use Numbers display with MaxScale 0 and MinScale 10
			// and format "#0.#", so 4.26 shows as "4.3" and 5 as "5".
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = 0;
			d.PaintStyle.MinScale = 10;
			d.PaintStyle.NumberFormat = "#0.#";

			// No SeverityBy is assigned for either HA heartbeat counter, so it stays as read from
			// the default stress entry.
			stressDesc = d.StressDescriptorEx.Default;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("HAHeartbeatsSendRate");
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = 0;
			d.PaintStyle.MinScale = 10;
			d.PaintStyle.NumberFormat = "#0.#";

			stressDesc = d.StressDescriptorEx.Default;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// The collection holds the descriptors in the order they were added, from PacketCPU to
			// HAHeartbeatsSendRate.
			return coll;
		}

		/// <summary>
		/// All nine load balancer counters use MaxScale -17 and MinScale 0, set SeverityBy to
		/// ItemValue, and pass 2 for HighValue and 1 for MidValue as the last ApplyThreshold
		/// argument.
		/// </summary>
		private CounterDescriptorCollection createLoadbalancerCountersDescriptors()
		{
			CounterDescriptorCollection coll = new CounterDescriptorCollection();
			CounterDescriptor d = null;

			d = new CounterDescriptor("ActiveServices");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			CounterStressDescriptor stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// The byte counters here format as "#0.## Mbps" and set DevideFactor to
			// MemorySize.MEGA but leave EditTresholdFactor unset, unlike the NetScaler byte
			// counters.
			d = new CounterDescriptor("LoadBalancerBytesIn");
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = "#0.## Mbps";
			d.PaintStyle.DevideFactor = MemorySize.MEGA;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("LoadBalancerBytesOut");
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = "#0.## Mbps";
			d.PaintStyle.DevideFactor = MemorySize.MEGA;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("LoadBalancerConnections");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("SurgeCount");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			d = new CounterDescriptor("SpillOver");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// HitRate uses Numbers display without a NumberFormat, so its text follows whatever
			// format a new PaintStyle starts with.
			d = new CounterDescriptor("HitRate");
			d.PaintStyle.DisplayType = eCounterDisplayType.Numbers;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);


			// vServerHealth is set up like PercentageOfLBsUp: percent format and true with 50 for
			// High and 100 for Mid.
			d = new CounterDescriptor("vServerHealth");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;
			d.PaintStyle.NumberFormat = @"#0\%";

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, true, 50, 2);
			ApplyThreshold(stressDesc.MidValue, true, 100, 1);
			coll.Add(d);

			// InactiveServers uses the plain chart setup with false, 0 on both levels.
			d = new CounterDescriptor("InactiveServers");
			d.PaintStyle.DisplayType = eCounterDisplayType.Chart;
			d.PaintStyle.DisplayBy = CounterProperties.ItemValue;
			d.PaintStyle.MaxScale = -17;
			d.PaintStyle.MinScale = 0;

			stressDesc = d.StressDescriptorEx.Default;
			stressDesc.SeverityBy = CounterProperties.ItemValue;
			ApplyThreshold(stressDesc.HighValue, false, 0, 2);
			ApplyThreshold(stressDesc.MidValue, false, 0, 1);
			coll.Add(d);

			// Each call returns its own new collection of nine descriptors.
			return coll;
		}
	}
}
