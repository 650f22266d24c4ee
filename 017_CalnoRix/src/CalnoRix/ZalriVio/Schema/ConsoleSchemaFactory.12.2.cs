using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Builds one descriptor per datastore counter, each with its own display style and two
		/// stress levels, and returns them in the order added. Every block assigns a new
		/// CounterDescriptor to the shared variable before configuring it, so a block never changes
		/// the one added before it.
		/// </summary>
		private CounterDescriptorCollection CreateDataStoreCounterDescriptors()
		{
			CounterDescriptorCollection descriptors = new CounterDescriptorCollection();
			CounterDescriptor descriptor=null;

            descriptor = new CounterDescriptor("FreeSpace");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            // MaxScale and MinScale are set on most descriptors here. The blocks that leave them
            // out keep whatever the CounterDescriptor constructor sets.
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            // The byte thresholds below are raw byte counts, and MEGA is the factor applied when
            // they are edited.
            descriptor.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            CounterStressDescriptor stress = descriptor.StressDescriptorEx.Default;
            stress.SeverityBy = CounterProperties.ESXAdvConfig;
            // The multiplication is done in int and does not overflow: 200 * 1024 * 1024 =
            // 209,715,200 bytes, and 500 * 1024 * 1024 = 524,288,000 bytes. Both are below
            // int.MaxValue (2,147,483,647). A threshold of a few GiB written the same way would
            // overflow, so it would need long arithmetic.
            ApplyThreshold(stress.HighValue, true, 200 * 1024 * 1024, 2);
            // Here the mid threshold (500 MiB) is larger than the high one (200 MiB), the reverse
            // of the latency and IOPS counters. Less free space is the worse case, so the stricter
            // level sits at the smaller value.
            ApplyThreshold(stress.MidValue, true, 500 * 1024 * 1024, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("WriteLatency");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stress2 = descriptor.StressDescriptorEx.Default;
            stress2.SeverityBy = CounterProperties.ESXAdvConfig;
            // ErrStressLevel is set to NotSet on some counters and left at its default on others,
            // for example SDRSWriteIOPS and the SDRS latency counters.
            stress2.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress2.HighValue, true, 20, 2);
            ApplyThreshold(stress2.MidValue, true, 15, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("IOPS");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress3 = descriptor.StressDescriptorEx.Default;
            stress3.SeverityBy = CounterProperties.ESXAdvConfig;
            // The same 1000 and 2000 thresholds are passed again to ApplyThreshold just below. If
            // you change a value, change it in both places so they stay equal.
            stress3.MidValue.Threshold = 1000;
            stress3.HighValue.Threshold = 2000;
            stress3.ErrStressLevel = CounterErrorStressLevel.NotSet;
            // The last argument is 0 for both levels here, while WriteIOPS uses 2 for its high
            // level with the same thresholds.
            ApplyThreshold(stress3.HighValue, true, 2000, 0);
            ApplyThreshold(stress3.MidValue, true, 1000, 0);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("WriteIOPS");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress4 = descriptor.StressDescriptorEx.Default;
            stress4.SeverityBy = CounterProperties.ESXAdvConfig;
            stress4.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress4.HighValue, true, 2000, 2);
            ApplyThreshold(stress4.MidValue, true, 1000, 0);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("WriteRate");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor stress5 = descriptor.StressDescriptorEx.Default;
            stress5.SeverityBy = CounterProperties.ESXAdvConfig;
            // Thresholds are disabled and both levels are then set with false and 0. This counter
            // is displayed without default alerting.
            stress5.DisableThresholds();
            stress5.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress5.HighValue, false, 0, 2);
            ApplyThreshold(stress5.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("SDRSWriteIOPS");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress8 = descriptor.StressDescriptorEx.Default;
            stress8.SeverityBy = CounterProperties.ESXAdvConfig;
            ApplyThreshold(stress8.HighValue, false, 0, 2);
            ApplyThreshold(stress8.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("SDRSReadLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stress9 = descriptor.StressDescriptorEx.Default;
            stress9.SeverityBy = CounterProperties.ESXAdvConfig;
            ApplyThreshold(stress9.HighValue, true, 20, 0);
            ApplyThreshold(stress9.MidValue, true, 15, 0);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("I/OLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stress10 = descriptor.StressDescriptorEx.Default;
            stress10.SeverityBy = CounterProperties.ESXAdvConfig;
            ApplyThreshold(stress10.HighValue, true, 22, 2);
            ApplyThreshold(stress10.MidValue, true, 17, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("SDRSReadRate");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress11 = descriptor.StressDescriptorEx.Default;
            stress11.SeverityBy = CounterProperties.ESXAdvConfig;
            ApplyThreshold(stress11.HighValue, false, 0, 2);
            ApplyThreshold(stress11.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("ActiveTime");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            // In a .NET custom numeric format, the backslash escapes %. The value is shown as-is
            // with a literal percent sign instead of being multiplied by 100. This is why the
            // string is "#0\\%" in C# source.
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stress12 = descriptor.StressDescriptorEx.Default;
            stress12.SeverityBy = CounterProperties.ESXAdvConfig;
            // The thresholds are 10 and 5 in the same units as the displayed percentage.
            ApplyThreshold(stress12.HighValue, true, 10, 2);
            ApplyThreshold(stress12.MidValue, true, 5, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("DatastoreMaxQueueDepth");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress13 = descriptor.StressDescriptorEx.Default;
            stress13.SeverityBy = CounterProperties.ESXAdvConfig;
            // As with WriteRate, thresholds are disabled and both levels are passed false and 0.
            stress13.DisableThresholds();
            ApplyThreshold(stress13.HighValue, false, 0, 2);
            ApplyThreshold(stress13.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("ReadRate");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor stress14 = descriptor.StressDescriptorEx.Default;
            stress14.SeverityBy = CounterProperties.ESXAdvConfig;
            stress14.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress14.HighValue, false, 0, 2);
            ApplyThreshold(stress14.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("SDRSWriteLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stress15 = descriptor.StressDescriptorEx.Default;
            stress15.SeverityBy = CounterProperties.ESXAdvConfig;
            ApplyThreshold(stress15.HighValue, true, 20, 0);
            ApplyThreshold(stress15.MidValue, true, 15, 0);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("ReadLatency");
			descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
			descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor stress16 = descriptor.StressDescriptorEx.Default;
            stress16.SeverityBy = CounterProperties.ESXAdvConfig;
            // These two threshold assignments repeat the values passed to ApplyThreshold below (17
            // and 22). Keep both places equal when editing.
            stress16.MidValue.Threshold = 17; stress16.HighValue.Threshold = 22;
            stress16.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress16.HighValue, true, 22, 2);
            ApplyThreshold(stress16.MidValue, true, 17, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("ReadIOPS");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.MaxScale = 0;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress17 = descriptor.StressDescriptorEx.Default;
            stress17.SeverityBy = CounterProperties.ESXAdvConfig;
            stress17.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress17.HighValue, true, 2000, 0);
            ApplyThreshold(stress17.MidValue, true, 1000, 0);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("FreeSpacePercentage");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            // No MaxScale or MinScale is set here, unlike the counters above.
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stress18 = descriptor.StressDescriptorEx.Default;
            stress18.SeverityBy = CounterProperties.ESXAdvConfig;
            // The high level is 5% and the mid level is 10%. A lower free percentage is the
            // stricter level, mirroring FreeSpace.
            ApplyThreshold(stress18.HighValue, true, 5, 2);
            ApplyThreshold(stress18.MidValue, true, 10, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANCongestions");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress19 = descriptor.StressDescriptorEx.Default;
            stress19.SeverityBy = CounterProperties.ESXAdvConfig;
            // Duration 0 with TimeUnits.None on both levels gives no sustained-time window, in
            // contrast to vSANHealth below.
            stress19.MidValue.Enabled = true;
            stress19.MidValue.DurationInSeconds = 0;
            stress19.MidValue.TimeUnits = TimeUnits.None;
            stress19.HighValue.DurationInSeconds = 0;
            stress19.HighValue.TimeUnits = TimeUnits.None;
            // Both the NA and the error stress levels are set to NotSet for this counter.
            stress19.NAStressLevel = CounterErrorStressLevel.NotSet;
            stress19.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress19.HighValue, true, 30, 2);
            ApplyThreshold(stress19.MidValue, true, 10, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANOutstandingIO");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor stress20 = descriptor.StressDescriptorEx.Default;
            stress20.SeverityBy = CounterProperties.ESXAdvConfig;
            stress20.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress20.HighValue, false, 0, 2);
            ApplyThreshold(stress20.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANTotalUsedCapacity");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stress21 = descriptor.StressDescriptorEx.Default;
            stress21.SeverityBy = CounterProperties.ESXAdvConfig;
            stress21.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress21.HighValue, false, 0, 2);
            ApplyThreshold(stress21.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANTotalUsedPhysicallyWritten");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stress22 = descriptor.StressDescriptorEx.Default;
            stress22.SeverityBy = CounterProperties.ESXAdvConfig;
            stress22.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress22.HighValue, false, 0, 2);
            ApplyThreshold(stress22.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANTotalUsedVMOverreserved");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stress23 = descriptor.StressDescriptorEx.Default;
            stress23.SeverityBy = CounterProperties.ESXAdvConfig;
            stress23.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress23.HighValue, false, 0, 2);
            ApplyThreshold(stress23.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANTotalSystemOverhead");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Text;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            CounterStressDescriptor stress24 = descriptor.StressDescriptorEx.Default;
            stress24.SeverityBy = CounterProperties.ESXAdvConfig;
            stress24.ErrStressLevel = CounterErrorStressLevel.NotSet;
            ApplyThreshold(stress24.HighValue, false, 0, 2);
            ApplyThreshold(stress24.MidValue, false, 0, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANFreeCapacity");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            // In " ({0})", {0} is the composite-format slot for the tag, so the tag is appended in
            // parentheses after the value when AppendTagToDisplay is true.
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.AppendTagToDisplay = true;
            descriptor.PaintStyle.TagDisplayFormat = " ({0})";
            CounterStressDescriptor stress25 = descriptor.StressDescriptorEx.Default;
            stress25.SeverityBy = CounterProperties.ESXAdvConfig;
            stress25.ErrStressLevel = CounterErrorStressLevel.NotSet;
            // These are the same byte thresholds as FreeSpace: 209,715,200 for high and
            // 524,288,000 for mid. The high level again sits at the smaller free amount.
            ApplyThreshold(stress25.HighValue, true, 200 * 1024 * 1024, 2);
            ApplyThreshold(stress25.MidValue, true, 500 * 1024 * 1024, 1);
            descriptors.Add(descriptor);

            descriptor = new CounterDescriptor("vSANHealth");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.ESXAdvConfig;
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stress26 = descriptor.StressDescriptorEx.Default;
            stress26.SeverityBy = CounterProperties.ESXAdvConfig;
            // 5*60 = 300 seconds. TimeUnits.Minutes is paired with this value so the window is
            // five minutes. DurationInSeconds and TimeUnits must be changed together to stay
            // consistent.
            stress26.MidValue.DurationInSeconds = 5*60;
            stress26.MidValue.TimeUnits = TimeUnits.Minutes;
            stress26.HighValue.DurationInSeconds = 5*60;
            stress26.HighValue.TimeUnits = TimeUnits.Minutes;
            stress26.NAStressLevel = CounterErrorStressLevel.NotSet;
            stress26.ErrStressLevel = CounterErrorStressLevel.NotSet;
            // The thresholds are written as 100 minus a margin: 100-10 = 90 for high and 100-5 =
            // 95 for mid. The high level is the lower health percentage.
            ApplyThreshold(stress26.HighValue, true, 100-10, 2);
            ApplyThreshold(stress26.MidValue, true, 100-5, 1);
            descriptors.Add(descriptor);

            return descriptors;
        }
	}
}
