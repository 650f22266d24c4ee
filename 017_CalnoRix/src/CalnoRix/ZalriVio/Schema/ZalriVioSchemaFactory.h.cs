/*
 * Builds a fresh collection of counter descriptors for the AWS collector: one private method
 * creates each named counter in turn, sets how it is painted (display type, scale, number format,
 * formatter), sets how its severity is judged through its default stress descriptor, and then adds
 * it. The locals o and sd are reused for every counter. Each block must therefore take a new
 * descriptor into o, read sd again from that o, and call Add before the next block reassigns o. A
 * descriptor that is reassigned before Add would be dropped.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Creates a new collection and new descriptors on every call and makes twenty Add calls,
        /// from the two status counters down to the monthly cost counter.
        /// </summary>
        private CounterDescriptorCollection CollectorAwsCollector()
        {
            var col = new CounterDescriptorCollection();
            // Starts as null and nothing reads it before the first assignment. Each block below
            // replaces it with a new descriptor.
            CounterDescriptor o = null;

            // Both status counters are Boolean displays on a 0 to 1 scale with IgnoreMaxInHistory
            // set. Severity is taken by threshold, with High at 3 and Mid at 2, each with load
            // value 0.
            o = new CounterDescriptor("AwsSystemStatus");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 1;
            o.PaintStyle.MinScale = 0;
            o.PaintStyle.IgnoreMaxInHistory = true;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            // Read from the descriptor just created. Later blocks must read sd again from their
            // own o, because this value belongs to the system status counter.
            var sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.HighValue.Threshold = 3;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.Threshold = 2;
            sd.MidValue.LoadValue = 0;
            col.Add(o);

            // Configured exactly like AwsSystemStatus; only the name differs.
            o = new CounterDescriptor("AwsInstanceStatus");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 1;
            o.PaintStyle.MinScale = 0;
            o.PaintStyle.IgnoreMaxInHistory = true;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            // Rereading sd here is required. Without it, the threshold writes below would go to
            // the previous counter's stress settings instead of this one's.
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.HighValue.Threshold = 3;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.Threshold = 2;
            sd.MidValue.LoadValue = 0;
            col.Add(o);

            // A numeric display with MaxScale 100 and no MinScale set. Mid is 80 and High is 95,
            // so a reading of 87 lies between the two thresholds.
            o = new CounterDescriptor("AwsCPUUtilsization");
            o.PaintStyle.DisplayType = eCounterDisplayType.Number;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 100;
            // The verbatim string keeps the backslash. As a .NET custom numeric format, \% is a
            // literal percent sign and does not scale the value by 100, so 87 prints as "87%" and
            // 0 as "0%".
            o.PaintStyle.NumberFormat = @"#0\%";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.HighValue.Threshold = 95;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.Threshold = 80;
            sd.MidValue.LoadValue = 0;
            col.Add(o);

            // The disk read and write counters share one layout: numeric display, MaxScale -17,
            // MinScale 4, and both levels set through ApplyThreshold with false and zeros.
            o = new CounterDescriptor("AwsDiskReadOps");
            o.PaintStyle.DisplayType = eCounterDisplayType.Number;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = -17;
            o.PaintStyle.MinScale = 4;
            // Allows at most one decimal: 12.34 prints as "12.3 IOPS", 5 prints as "5 IOPS", and
            // 0.04 prints as "0 IOPS" because the 0 before the point always shows a digit.
            o.PaintStyle.NumberFormat = "#0.# IOPS";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            // Mirrors AwsDiskReadOps under a different name.
            o = new CounterDescriptor("AwsDiskWriteOps");
            o.PaintStyle.DisplayType = eCounterDisplayType.Number;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = -17;
            o.PaintStyle.MinScale = 4;
            o.PaintStyle.NumberFormat = "#0.# IOPS";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            // The network counters differ from the disk counters only in MinScale 0 and the Mbps
            // format.
            o = new CounterDescriptor("AwsNetworkIn");
            o.PaintStyle.DisplayType = eCounterDisplayType.Number;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = -17;
            o.PaintStyle.MinScale = 0;
            // Allows up to two decimals: 3.456 prints as "3.46 Mbps" and 10 prints as "10 Mbps".
            o.PaintStyle.NumberFormat = "#0.## Mbps";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            // Mirrors AwsNetworkIn under a different name.
            o = new CounterDescriptor("AwsNetworkOut");
            o.PaintStyle.DisplayType = eCounterDisplayType.Number;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = -17;
            o.PaintStyle.MinScale = 0;
            o.PaintStyle.NumberFormat = "#0.## Mbps";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            // Uses the ratio formatter instead of the labeled one and sets MinScale 1. It is the
            // only counter here that passes true to ApplyThreshold for both levels, with 1 for
            // High and 2 for Mid.
            o = new CounterDescriptor("AwsStatusChecks");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = -17;
            o.PaintStyle.MinScale = 1;
            o.PaintStyle.FormatterName = CounterFormmaterName.StrightRatioCounterFormatter;
            // As a .NET custom format this always shows two decimals: 1 prints as "1.00" and 0.5
            // as "0.50".
            o.PaintStyle.NumberFormat = "0.00";
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, true, 1, 0);
            ApplyThreshold(sd.MidValue, true, 2, 0);
            col.Add(o);

            // None of the three alarm counters sets a scale, formatter or number format, so those
            // paint settings stay at whatever a new descriptor holds. The three counters differ
            // only in their threshold arguments.
            o = new CounterDescriptor("AwsAlarmOk");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            o = new CounterDescriptor("AwsAlarmData");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            // The only alarm counter whose High level gets true and 1. Its Mid level stays at
            // false and zeros, like the other two alarm counters.
            ApplyThreshold(sd.HighValue, true, 1, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            o = new CounterDescriptor("AwsAlarmAlarm");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            ApplyThreshold(sd.HighValue, false, 0, 0);
            ApplyThreshold(sd.MidValue, false, 0, 0);
            col.Add(o);

            // The price counters are Boolean displays on a scale up to 200, with the labeled
            // formatter and the Cents format. Their load values are zeroed and then
            // DisableThresholds is called, so no threshold values are set for any of them.
            o = new CounterDescriptor("AwsCatalogPrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            // Only AwsCatalogPrice sets MinScale explicitly. The other price counters and the
            // monthly cost counter leave MinScale untouched.
            o.PaintStyle.MinScale = 0;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            // Same price layout as AwsCatalogPrice, apart from the missing MinScale.
            o = new CounterDescriptor("AwsEC2Price");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            // Same price layout as AwsEC2Price.
            o = new CounterDescriptor("AwsStoragePrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            o = new CounterDescriptor("AwsSnapshotPrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            o = new CounterDescriptor("AwsElasticIPPrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            // The total price counter uses the same 200 scale as each individual price counter.
            o = new CounterDescriptor("AwsTotalPrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            o = new CounterDescriptor("AwsRIUpfrontPrice");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 200;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            // Uses a scale of 30 with Mid at 60 and High at 30. This is the reverse of the CPU
            // counter's order, where Mid 80 is below High 95. A reading of 45 lies between the two
            // thresholds. No formatter or number format is set.
            o = new CounterDescriptor("AwsDaysToExpire");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 30;
            sd = o.StressDescriptorEx.Default;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            sd.MidValue.Threshold = 60;
            sd.HighValue.Threshold = 30;
            col.Add(o);

            // Follows the price pattern but with MaxScale 15000 instead of 200, a scale 75 times
            // wider under the same Cents format.
            o = new CounterDescriptor("AwsMonthlyCost");
            o.PaintStyle.DisplayType = eCounterDisplayType.Boolean;
            o.PaintStyle.DisplayBy = CounterProperties.Threshold;
            o.PaintStyle.MaxScale = 15000;
            o.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            o.PaintStyle.NumberFormat = "Cents";
            sd = o.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = CounterProperties.Threshold;
            sd.DisableThresholds();
            col.Add(o);

            // Returned after the twentieth Add. Nothing is added or changed after this point.
            return col;
        }
    }
}
