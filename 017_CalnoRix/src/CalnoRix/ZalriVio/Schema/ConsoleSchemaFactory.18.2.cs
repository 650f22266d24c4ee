/*
 * Builds the display and severity settings for 24 counters whose names start with Aws, all inside
 * one private method of the partial ConsoleSchemaFactory. The method creates a fresh
 * CounterDescriptorCollection. For each counter it creates a CounterDescriptor and sets its paint
 * style: display type, which statistic is shown, scale, and a number format or named formatter. It
 * then takes the descriptor's default stress descriptor, sets which statistic drives severity and
 * what the high and mid levels hold, and adds the descriptor to the collection. It reads no
 * factory state, so each call returns a new, independent collection.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Takes no input and touches no fields of the factory. The result holds exactly the 24
        /// descriptors added below: the first five are bar graphs and the rest are icons.
        /// </summary>
        private CounterDescriptorCollection GetAwsCounterDescriptor()
        {
            CounterDescriptorCollection coll = new CounterDescriptorCollection();
            // cd and sd are reused for every counter. Each block must reach coll.Add(cd) before cd
            // is reassigned to the next descriptor, or the previous one never reaches the
            // collection.
            CounterDescriptor cd = new CounterDescriptor("AwsAvgCpuUtilzation");

            cd.PaintStyle.DisplayType = eCounterDisplayType.barGraph;
            // This is an explicit enum cast, so it yields the CounterProperties member with the
            // same underlying value as eCounterData.Average; the same cast is used for every
            // DisplayBy and SeverityBy in this method.
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 100;
            // The doubled backslash puts a single backslash into the string, and in a .NET custom
            // numeric format that backslash makes the % literal instead of scaling by 100. So, if
            // the value is formatted this way, 87.4 shows as "87%" rather than "8740%".
            cd.PaintStyle.NumberFormat = "#0\\%";

            // All severity settings for a counter are written through sd, which is taken from the
            // descriptor's StressDescriptorEx.Default.
            CounterStressDescriptor sd = cd.StressDescriptorEx.Default;

            // CPU is the only counter with both levels enabled at thresholds inside a 0 to 100
            // scale: mid at 80 and high at 90. Both severity and display use the Average
            // statistic.
            sd.SeverityBy = (CounterProperties)eCounterData.Average;            
            sd.HighValue.Enabled = true;
            sd.HighValue.Threshold = 90;
            sd.MidValue.Enabled = true;
            sd.MidValue.Threshold = 80;
            coll.Add(cd);


            cd = new CounterDescriptor("AwsFolderDiskReadOperations");

            cd.PaintStyle.DisplayType = eCounterDisplayType.barGraph;
            // The disk and network counters show the Current value in the bar, but their
            // SeverityBy below is Average, so the drawn value and the severity input come from
            // different statistics.
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Current;
            cd.PaintStyle.MaxScale = 100;
            // Disk counters use a scale from 4 to 100, while the network counters below use 0 to
            // 100.
            cd.PaintStyle.MinScale = 4;
            // With "#0.#", 12.34 renders as "12.3 IOPS" and 7 renders as "7 IOPS", since the
            // optional decimal digit is dropped when it is zero.
            cd.PaintStyle.NumberFormat = "#0.# IOPS";

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            // DisableThresholds is called first and both LoadValue fields are then set to 0. The
            // same three steps repeat for disk write, network in, network out and the
            // AwsFolderAlarmsOk counter.
            sd.DisableThresholds();
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            cd = new CounterDescriptor("AwsFolderDiskWriteOperations");

            cd.PaintStyle.DisplayType = eCounterDisplayType.barGraph;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Current;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0.# IOPS";

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.DisableThresholds();
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            cd = new CounterDescriptor("AwsFolderNetworkIn");

            cd.PaintStyle.DisplayType = eCounterDisplayType.barGraph;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Current;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            // Two optional decimals here, so 3.456 renders as "3.46 Mbps" and 5 as "5 Mbps".
            cd.PaintStyle.NumberFormat = "#0.## Mbps";

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.DisableThresholds();
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            cd = new CounterDescriptor("AwsFolderNetworkOut");

            cd.PaintStyle.DisplayType = eCounterDisplayType.barGraph;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Current;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.DisableThresholds();
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            // This is the first icon counter. It uses a named formatter instead of a NumberFormat
            // string and a scale from 1 to 100.
            cd = new CounterDescriptor("AwsInstancesFailedStatus");

            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.FormatterName = CounterFormmaterName.RatioCounterFormatter; 

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            // Mid is switched off and high gets a threshold of 1, but HighValue.Enabled is never
            // set in this block, so it keeps whatever state the default descriptor had.
            sd.MidValue.Enabled = false;
            sd.HighValue.Threshold = 1;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);

            // No scale, number format or formatter is set here, so those paint settings stay at
            // the descriptor's defaults.
            cd = new CounterDescriptor("AwsFolderAlarmsOk");

            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.DisableThresholds();
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            // After this block both levels end up disabled. The high threshold of 1 is still
            // stored.
            cd = new CounterDescriptor("AwsFolderAlarmsInsuffiecientData");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.MidValue.Enabled = false;
            sd.HighValue.Threshold = 1;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;
            coll.Add(cd);


            // Same severity setup as AwsInstancesFailedStatus (mid off, high threshold 1, high
            // Enabled left untouched), but without a formatter or scale.
            cd = new CounterDescriptor("AwsFolderAlarmInAlarm");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.MidValue.Enabled = false;
            sd.HighValue.Threshold = 1;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            coll.Add(cd);


            // Both levels are disabled and both LoadValue fields are zeroed. AwsStoppedInstances
            // below disables the levels but leaves LoadValue as the default had it.
            cd = new CounterDescriptor("AwsRunningInstances");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.LoadValue = 0;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;
            coll.Add(cd);


            cd = new CounterDescriptor("AwsStoppedInstances");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;
            coll.Add(cd);

            // From here through AwsFolderUnUtilizedCost, every counter shares the same paint
            // settings: icons, Average, MaxScale 5000, CleanLabeledCounterFormatter and the
            // "Cents" NumberFormat string. Both severity levels are disabled.
            cd = new CounterDescriptor("AwsFolderEc2Cost");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            // Only this counter and AwsFolderAttachedStorage zero the LoadValue fields in the cost
            // group; the later cost counters leave them at their defaults.
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            cd = new CounterDescriptor("AwsFolderAttachedStorage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.MidValue.LoadValue = 0;
            sd.HighValue.LoadValue = 0;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);


            // From this counter on, the cost blocks set only SeverityBy and the two Enabled flags
            // on sd.
            cd = new CounterDescriptor("AwsFolderDetachedStorage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);
            cd = new CounterDescriptor("AwsFolderAttachedSnapshots");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);
            cd = new CounterDescriptor("AwsFolderDetachedSnapshots");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            cd = new CounterDescriptor("AwsFolderAttachedIps");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);
            cd = new CounterDescriptor("AwsFolderDetachedIps");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            // The total, monthly, upfront and unutilized cost counters repeat the same cost block
            // with only the name changed.
            cd = new CounterDescriptor("AwsFolderTotalCost");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);
            cd = new CounterDescriptor("AwsFolderMontlyCost");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            cd = new CounterDescriptor("AwsFolderUpfrontCost");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);
            cd = new CounterDescriptor("AwsFolderUnUtilizedCost");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 5000;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            cd.PaintStyle.NumberFormat = "Cents";
            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Enabled = false;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            // The scale runs up to 10, and no formatter or NumberFormat is given, so the value is
            // shown with default formatting.
            cd = new CounterDescriptor("AwsFolderNumOfUnUtilized");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 10;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            // Only the high level is active here, with a threshold of 1; mid is explicitly
            // disabled.
            sd.HighValue.Threshold = 1;
            sd.HighValue.Enabled = true;
            sd.MidValue.Enabled = false;

            coll.Add(cd);

            // The scale runs up to 30 days. Both levels are enabled, with the high threshold set
            // to 30 and the mid threshold set to 60.
            cd = new CounterDescriptor("AwsFolderDaysToNextRi");
            cd.PaintStyle.DisplayType = eCounterDisplayType.icons;
            cd.PaintStyle.DisplayBy = (CounterProperties)eCounterData.Average;
            cd.PaintStyle.MaxScale = 30;

            sd = cd.StressDescriptorEx.Default;
            sd.SeverityBy = (CounterProperties)eCounterData.Average;
            sd.HighValue.Threshold = 30;
            sd.HighValue.Enabled = true;
            sd.MidValue.Threshold = 60;
            sd.MidValue.Enabled = true;

            coll.Add(cd);

            // The caller receives the descriptors in the order they were added, starting with
            // AwsAvgCpuUtilzation and ending with AwsFolderDaysToNextRi.
            return coll;
        }
    }
}
