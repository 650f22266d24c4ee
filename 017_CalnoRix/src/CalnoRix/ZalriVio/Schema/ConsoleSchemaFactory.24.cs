/*
 * Builds the counter definitions for two device views of the console schema. One method returns
 * twenty-one NetScaler counters and the other returns nine load balancer counters, each in a fresh
 * CounterDescriptorCollection. Every counter starts from NewCounter, which sets its name, display
 * type, display-by property and default scale. The builder then adds a number format or formatter
 * where needed, takes the Default stress descriptor, usually sets it to rate severity by the test
 * value, and passes a high and a mid bound to ApplyThreshold before adding the counter. The two
 * builders share no state, so each call produces a separate set of new descriptors.
 */
using System;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Builds the NetScaler counters. The same two locals are reused for every block, so each
		/// block must assign lCounter and lStress before touching them, and every block here does.
		/// </summary>
		private CounterDescriptorCollection BuildNetScalerCounters()
		{
			CounterDescriptorCollection lCounters = new CounterDescriptorCollection();
			CounterDescriptor lCounter = null;
			CounterStressDescriptor lStress;

			// Counter NetScaler->PacketCPU
			lCounter = NewCounter("PacketCPU", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			// The backslash escapes the percent sign in a .NET custom format, so the value prints
			// as is with a literal sign instead of being multiplied by 100: 85 shows as "85%".
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			// Thresholds are written through the Default stress descriptor that the new counter
			// already holds, not through a separately built one.
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			// Every counter passes level 2 with HighValue and level 1 with MidValue. For the three
			// usage percentages the high bound is 90 and the mid bound is 70, and only the mid
			// call passes true for the flag.
			ApplyThreshold(lStress.HighValue, false, (UInt64)90, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)70, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->MemoryUsedPercentage
			lCounter = NewCounter("MemoryUsedPercentage", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)90, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)70, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->ManagementCPU
			lCounter = NewCounter("ManagementCPU", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)90, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)70, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->NetScalerBytesIn
			lCounter = NewCounter("NetScalerBytesIn", eCounterDisplayType.Graph, CounterProperties.TestValue);
			// Shows up to two optional decimals followed by the Mbps suffix, so 12.5 prints as
			// "12.5 Mbps" and 12 as "12 Mbps".
			lCounter.PaintStyle.NumberFormat = "#0.##" + " Mbps";
			// Both DevideFactor and EditTresholdFactor take MemorySize.MEGA here, while the load
			// balancer byte counters further down set only DevideFactor.
			lCounter.PaintStyle.DevideFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lCounter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			// Passes zero for both bounds with the flag false, the same arguments used by the
			// count, connection, session and heartbeat counters below.
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->NetScalerBytesOut
			lCounter = NewCounter("NetScalerBytesOut", eCounterDisplayType.Graph, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0.##" + " Mbps";
			lCounter.PaintStyle.DevideFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lCounter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->DaysSinceLastSave
			lCounter = NewCounter("DaysSinceLastSave", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			// No number format is set for this counter. The high bound 2 sits above the mid bound
			// 1, and both calls pass true.
			ApplyThreshold(lStress.HighValue, true, (UInt64)2, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)1, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->TotalLBs
			lCounter = NewCounter("TotalLBs", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->LBUp
			lCounter = NewCounter("LBUp", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->LBDown
			lCounter = NewCounter("LBDown", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->PercentageOfLBsUp
			lCounter = NewCounter("PercentageOfLBsUp", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			// Here the high bound 50 lies below the mid bound 100, the reverse of the usage
			// percentages above. vServerHealth in the load balancer list uses the same pair, while
			// PercentageOfGwsUp uses 90 and 100.
			ApplyThreshold(lStress.HighValue, true, (UInt64)50, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)100, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->TotalGWs
			lCounter = NewCounter("TotalGWs", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->GWUp
			lCounter = NewCounter("GWUp", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->GWDown
			lCounter = NewCounter("GWDown", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->PercentageOfGwsUp
			lCounter = NewCounter("PercentageOfGwsUp", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, true, (UInt64)90, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)100, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->HDXSessionsNumber
			lCounter = NewCounter("HDXSessionsNumber", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->LBConnections
			lCounter = NewCounter("LBConnections", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->SSLUsers
			lCounter = NewCounter("SSLUsers", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->DaysUntilNextCertificateExpiration
			lCounter = NewCounter("DaysUntilNextCertificateExpiration", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			// Certificate days use 2 and 5 as the high and mid bounds, both flagged true. As in
			// the percentage-up counters, the high bound is the smaller one.
			ApplyThreshold(lStress.HighValue, true, (UInt64)2, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)5, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->DaysUntilNextLicenseExpiration
			lCounter = NewCounter("DaysUntilNextLicenseExpiration", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			// Uses the ExpirationDays formatter instead of a number format, with bounds of 15 and
			// 30. The certificate counter above sets no formatter.
			lCounter.PaintStyle.FormatterName = CounterFormmaterName.ExpirationDays;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, true, (UInt64)15, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)30, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->HAHeartbeatsReceiveRate
			lCounter = NewCounter("HAHeartbeatsReceiveRate", eCounterDisplayType.Graph, CounterProperties.TestValue);
			// Overrides the -17 and 0 scale defaults from NewCounter with 0 and 10, and shows one
			// optional decimal, so 2.5 prints as "2.5" and 3 as "3".
			lCounter.PaintStyle.MaxScale = 0;
			lCounter.PaintStyle.MinScale = 10;
			lCounter.PaintStyle.NumberFormat = "#0.#";
			// Unlike the other counters, the two heartbeat counters leave SeverityBy as the
			// Default descriptor already holds it.
			lStress = lCounter.StressDescriptorEx.Default;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter NetScaler->HAHeartbeatsSendRate
			lCounter = NewCounter("HAHeartbeatsSendRate", eCounterDisplayType.Graph, CounterProperties.TestValue);
			lCounter.PaintStyle.MaxScale = 0;
			lCounter.PaintStyle.MinScale = 10;
			lCounter.PaintStyle.NumberFormat = "#0.#";
			lStress = lCounter.StressDescriptorEx.Default;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// The caller receives the collection holding all twenty-one NetScaler counters.
			return lCounters;
		}

		/// <summary>
		/// Builds the nine load balancer counters the same way, reusing lCounter and lStress across
		/// blocks.
		/// </summary>
		private CounterDescriptorCollection BuildLoadBalancerCounters()
		{
			CounterDescriptorCollection lCounters = new CounterDescriptorCollection();
			CounterDescriptor lCounter = null;
			CounterStressDescriptor lStress;

			// Counter LoadBalancer->ActiveServices
			lCounter = NewCounter("ActiveServices", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->LoadBalancerBytesIn
			lCounter = NewCounter("LoadBalancerBytesIn", eCounterDisplayType.Graph, CounterProperties.TestValue);
			// Uses the same Mbps format and MEGA display factor as the NetScaler byte counters,
			// but EditTresholdFactor is not assigned, so that property is left untouched here.
			lCounter.PaintStyle.NumberFormat = "#0.##" + " Mbps";
			lCounter.PaintStyle.DevideFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->LoadBalancerBytesOut
			lCounter = NewCounter("LoadBalancerBytesOut", eCounterDisplayType.Graph, CounterProperties.TestValue);
			lCounter.PaintStyle.NumberFormat = "#0.##" + " Mbps";
			lCounter.PaintStyle.DevideFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->LoadBalancerConnections
			lCounter = NewCounter("LoadBalancerConnections", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->SurgeCount
			lCounter = NewCounter("SurgeCount", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->SpillOver
			lCounter = NewCounter("SpillOver", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->HitRate
			lCounter = NewCounter("HitRate", eCounterDisplayType.Graph, CounterProperties.TestValue);
			// HitRate is the only Graph counter in this list that gets no number format.
			lCounter.PaintStyle.MaxScale = -17;
			lCounter.PaintStyle.MinScale = 0;
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->vServerHealth
			lCounter = NewCounter("vServerHealth", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			// Uses the literal-percent format and the 50/100 bound pair of PercentageOfLBsUp, both
			// flagged true.
			lCounter.PaintStyle.NumberFormat = "#0\\%";
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, true, (UInt64)50, 2);
			ApplyThreshold(lStress.MidValue, true, (UInt64)100, 1);
			lCounters.Add(lCounter);

			// Counter LoadBalancer->InactiveServers
			lCounter = NewCounter("InactiveServers", eCounterDisplayType.Fixed, CounterProperties.TestValue);
			lStress = lCounter.StressDescriptorEx.Default;
			lStress.SeverityBy = CounterProperties.TestValue;
			ApplyThreshold(lStress.HighValue, false, (UInt64)0, 2);
			ApplyThreshold(lStress.MidValue, false, (UInt64)0, 1);
			lCounters.Add(lCounter);

			// Returns the nine counters built above.
			return lCounters;
		}

		/// <summary>
		/// Creates a descriptor with the given name and writes the display type and display-by
		/// property to its PaintStyle, then sets MaxScale to -17 and MinScale to 0. Callers that
		/// need other scales, such as the heartbeat counters, overwrite them afterwards. Being
		/// static, it reads no instance state, and every call returns a new descriptor.
		/// </summary>
		private static CounterDescriptor NewCounter(string name, eCounterDisplayType displayType, CounterProperties displayBy)
		{
			CounterDescriptor lCounter = new CounterDescriptor(name);
			lCounter.PaintStyle.DisplayType = displayType;
			lCounter.PaintStyle.DisplayBy = displayBy;
			lCounter.PaintStyle.MaxScale = -17;
			lCounter.PaintStyle.MinScale = 0;
			return lCounter;
		}
	}
}
