/*
 * Builds and returns a new collection of twenty counter descriptors whose names all start with
 * "Aws", each with a paint style and a default stress descriptor. For every entry, the single
 * method creates a CounterDescriptor, sets its PaintStyle, sets severity fields on the object
 * returned by StressDescriptorEx.Default, and only then adds it to the collection. The entries
 * fall into groups: status cubes on a 0 to 1 scale, bar counters for CPU, disk and network, alarm
 * cubes, price counters on which DisableThresholds is called, an expiry-days counter and a monthly
 * cost counter. Every entry uses CounterProperties.HighWinsReverse for both DisplayBy and
 * SeverityBy. No state is kept between calls, because each call starts from a new collection.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory
	{
		/// <summary>
		/// Takes no input and reads no fields, so every call yields the same twenty entries in the
		/// same order. Add is called exactly once per descriptor, always as the last step for that
		/// entry.
		/// </summary>
		private CalnoRix.ZalriVio.Client.CounterDescriptorCollection BuildAwsCounterDescriptors()
		{
			// A new collection is built on each call, so a caller that changes the returned
			// collection does not affect later calls.
			CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
			// One variable is reused for all twenty descriptors. The null here is replaced at
			// once, and each later new CounterDescriptor replaces the reference only after the
			// previous one has been added, so settings never carry over from one entry to the
			// next.
			CounterDescriptor counterDescriptor = null;
			counterDescriptor = new CounterDescriptor("AwsSystemStatus");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			// MaxScale is a long and MinScale is a uint, which is why the literals carry the L and
			// U suffixes. Together they give this cube a painted range of 0 to 1.
			counterDescriptor.PaintStyle.MaxScale = 1L;
			counterDescriptor.PaintStyle.MinScale = 0U;
			counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			// The severity settings below are written through the object that Default returns, not
			// through the descriptor itself. The same pattern, with a fresh local for each entry,
			// is repeated for all twenty counters.
			CounterStressDescriptor counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor.SeverityBy = CounterProperties.HighWinsReverse;
			// The high threshold of 3 is above the mid threshold of 2. Both load values are set to
			// zero.
			counterStressDescriptor.HighValue.Threshold = 3UL;
			counterStressDescriptor.HighValue.LoadValue = 0;
			counterStressDescriptor.MidValue.Threshold = 2UL;
			counterStressDescriptor.MidValue.LoadValue = 0;
			counterDescriptorCollection.Add(counterDescriptor);
			// Uses the same paint and stress settings as AwsSystemStatus, field for field.
			// Changing one of these two entries does not change the other.
			counterDescriptor = new CounterDescriptor("AwsInstanceStatus");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 1L;
			counterDescriptor.PaintStyle.MinScale = 0U;
			counterDescriptor.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			CounterStressDescriptor counterStressDescriptor2 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor2.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor2.HighValue.Threshold = 3UL;
			counterStressDescriptor2.HighValue.LoadValue = 0;
			counterStressDescriptor2.MidValue.Threshold = 2UL;
			counterStressDescriptor2.MidValue.LoadValue = 0;
			counterDescriptorCollection.Add(counterDescriptor);
			// A bar with MaxScale 100 and thresholds of 95 (high) and 80 (mid), so both levels
			// fall inside the painted range. MinScale is left at whatever value the constructor
			// gives.
			counterDescriptor = new CounterDescriptor("AwsCPUUtilsization");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 100L;
			// In C# source the doubled backslash becomes a single one, so the format reads #0\%.
			// If it is applied as a .NET custom numeric format, the escaped percent sign prints
			// literally instead of scaling the value by 100, so 87 shows as "87%".
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor counterStressDescriptor3 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor3.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor3.HighValue.Threshold = 95UL;
			counterStressDescriptor3.HighValue.LoadValue = 0;
			counterStressDescriptor3.MidValue.Threshold = 80UL;
			counterStressDescriptor3.MidValue.LoadValue = 0;
			counterDescriptorCollection.Add(counterDescriptor);
			// MaxScale -17 and MinScale 4 are kept as given. The same -17 appears on the disk,
			// network and status-check entries.
			counterDescriptor = new CounterDescriptor("AwsDiskReadOps");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 4U;
			// Under .NET custom formatting, at most one decimal digit is kept and a trailing zero
			// is dropped, so 12.34 shows as "12.3 IOPS" and 12.0 as "12 IOPS".
			counterDescriptor.PaintStyle.NumberFormat = "#0.# IOPS";
			CounterStressDescriptor counterStressDescriptor4 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor4.SeverityBy = CounterProperties.HighWinsReverse;
			// ApplyThreshold belongs to this partial class. Here both the high and mid levels
			// receive the same arguments: false, a threshold of 0 and a load value of 0.
			ApplyThreshold(counterStressDescriptor4.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor4.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Mirrors AwsDiskReadOps exactly, including MinScale 4 and the IOPS format.
			counterDescriptor = new CounterDescriptor("AwsDiskWriteOps");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 4U;
			counterDescriptor.PaintStyle.NumberFormat = "#0.# IOPS";
			CounterStressDescriptor counterStressDescriptor5 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor5.SeverityBy = CounterProperties.HighWinsReverse;
			ApplyThreshold(counterStressDescriptor5.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor5.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Differs from the disk counters only in MinScale, which is 0 here instead of 4, and
			// in its number format.
			counterDescriptor = new CounterDescriptor("AwsNetworkIn");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 0U;
			// Keeps up to two decimal digits, so 3.456 shows as "3.46 Mbps" and 10 as "10 Mbps".
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			CounterStressDescriptor counterStressDescriptor6 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor6.SeverityBy = CounterProperties.HighWinsReverse;
			ApplyThreshold(counterStressDescriptor6.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor6.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Mirrors AwsNetworkIn setting for setting.
			counterDescriptor = new CounterDescriptor("AwsNetworkOut");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 0U;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			CounterStressDescriptor counterStressDescriptor7 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor7.SeverityBy = CounterProperties.HighWinsReverse;
			ApplyThreshold(counterStressDescriptor7.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor7.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// The only cube that uses StrightRatioCounterFormatter, whose name is used as it
			// stands. MinScale is 1 here rather than 0.
			counterDescriptor = new CounterDescriptor("AwsStatusChecks");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = 1U;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.StrightRatioCounterFormatter;
			// Always shows two decimal places, so 0.5 shows as "0.50" and 1 as "1.00".
			counterDescriptor.PaintStyle.NumberFormat = "0.00";
			CounterStressDescriptor counterStressDescriptor8 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor8.SeverityBy = CounterProperties.HighWinsReverse;
			// Unlike the entries above, both levels get true. The high level gets 1 and the mid
			// level gets 2, so the high threshold is the smaller number here.
			ApplyThreshold(counterStressDescriptor8.HighValue, true, 1UL, 0);
			ApplyThreshold(counterStressDescriptor8.MidValue, true, 2UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// The three alarm cubes set only the display type and DisplayBy. Scale, formatter and
			// number format keep the values the CounterDescriptor constructor gives.
			counterDescriptor = new CounterDescriptor("AwsAlarmOk");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			CounterStressDescriptor counterStressDescriptor9 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor9.SeverityBy = CounterProperties.HighWinsReverse;
			ApplyThreshold(counterStressDescriptor9.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor9.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsAlarmData");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			CounterStressDescriptor counterStressDescriptor10 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor10.SeverityBy = CounterProperties.HighWinsReverse;
			// Of the three alarm entries, only AwsAlarmData passes true for the high level, with a
			// threshold of 1. Its mid level gets false, 0 and 0 like the others.
			ApplyThreshold(counterStressDescriptor10.HighValue, true, 1UL, 0);
			ApplyThreshold(counterStressDescriptor10.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Configured exactly like AwsAlarmOk.
			counterDescriptor = new CounterDescriptor("AwsAlarmAlarm");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			CounterStressDescriptor counterStressDescriptor11 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor11.SeverityBy = CounterProperties.HighWinsReverse;
			ApplyThreshold(counterStressDescriptor11.HighValue, false, 0UL, 0);
			ApplyThreshold(counterStressDescriptor11.MidValue, false, 0UL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// The first of seven price cubes, which differ only in name: Catalog, EC2, Storage,
			// Snapshot, ElasticIP, Total and RIUpfront. All use MaxScale 200, the CleanLabeled
			// formatter and the "Cents" number format. Only this first one sets MinScale to 0
			// explicitly.
			counterDescriptor = new CounterDescriptor("AwsCatalogPrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.MinScale = 0U;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor12 = counterDescriptor.StressDescriptorEx.Default;
			// In the price entries, both load values are zeroed first, then SeverityBy is set, and
			// DisableThresholds is called last. No Threshold field is assigned on these entries.
			counterStressDescriptor12.MidValue.LoadValue = 0;
			counterStressDescriptor12.HighValue.LoadValue = 0;
			counterStressDescriptor12.SeverityBy = CounterProperties.HighWinsReverse;
			// Because this call comes after the other stress settings, anything it changes is not
			// overwritten later in the method.
			counterStressDescriptor12.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			// Same as AwsCatalogPrice except that MinScale is not set.
			counterDescriptor = new CounterDescriptor("AwsEC2Price");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor13 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor13.MidValue.LoadValue = 0;
			counterStressDescriptor13.HighValue.LoadValue = 0;
			counterStressDescriptor13.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor13.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsStoragePrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor14 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor14.MidValue.LoadValue = 0;
			counterStressDescriptor14.HighValue.LoadValue = 0;
			counterStressDescriptor14.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor14.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsSnapshotPrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor15 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor15.MidValue.LoadValue = 0;
			counterStressDescriptor15.HighValue.LoadValue = 0;
			counterStressDescriptor15.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor15.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsElasticIPPrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor16 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor16.MidValue.LoadValue = 0;
			counterStressDescriptor16.HighValue.LoadValue = 0;
			counterStressDescriptor16.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor16.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsTotalPrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor17 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor17.MidValue.LoadValue = 0;
			counterStressDescriptor17.HighValue.LoadValue = 0;
			counterStressDescriptor17.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor17.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AwsRIUpfrontPrice");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 200L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor18 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor18.MidValue.LoadValue = 0;
			counterStressDescriptor18.HighValue.LoadValue = 0;
			counterStressDescriptor18.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor18.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			// The only counter with a MaxScale of 30. It sets no formatter and no number format.
			counterDescriptor = new CounterDescriptor("AwsDaysToExpire");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 30L;
			CounterStressDescriptor counterStressDescriptor19 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor19.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor19.HighValue.LoadValue = 0;
			counterStressDescriptor19.MidValue.LoadValue = 0;
			// Here the mid threshold, 60, is assigned before the high threshold, 30, and is the
			// larger of the two. This is the opposite of the first three entries, where high is
			// above mid (3 over 2, and 95 over 80).
			counterStressDescriptor19.MidValue.Threshold = 60UL;
			counterStressDescriptor19.HighValue.Threshold = 30UL;
			counterDescriptorCollection.Add(counterDescriptor);
			// Uses the same formatter, number format and DisableThresholds sequence as the price
			// group, but with MaxScale 15000 instead of 200.
			counterDescriptor = new CounterDescriptor("AwsMonthlyCost");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.BoolCube;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.HighWinsReverse;
			counterDescriptor.PaintStyle.MaxScale = 15000L;
			counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			counterDescriptor.PaintStyle.NumberFormat = "Cents";
			CounterStressDescriptor counterStressDescriptor20 = counterDescriptor.StressDescriptorEx.Default;
			counterStressDescriptor20.MidValue.LoadValue = 0;
			counterStressDescriptor20.HighValue.LoadValue = 0;
			counterStressDescriptor20.SeverityBy = CounterProperties.HighWinsReverse;
			counterStressDescriptor20.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			// Returns the twenty-entry collection. The method keeps no reference to it, so the
			// caller holds the only copy.
			return counterDescriptorCollection;
		}
	}
}
