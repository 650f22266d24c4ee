/*
 * Builds the console schema's default list of disk counter descriptors: free space as a percentage
 * and in bytes, queue lengths, operation rates, throughput, bytes per operation and split IO. Each
 * block creates a descriptor, sets its paint style (numeric or graphic display, display key, scale
 * bounds, number format) and takes the descriptor's default stress settings. It then sets the
 * severity key and passes high and mid thresholds to ApplyThreshold before adding the descriptor
 * to the result. The locals c and cs are reused by every block, so each block must finish its
 * descriptor and add it before the next one reassigns them.
 */
#region Using directives

using System.Collections;
using System.Collections.Generic;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using ZalriVio.Common.Enums;

#endregion

namespace CalnoRix.ZalriVio.Schema {
/// <summary>
/// Schema builder for the console
/// </summary>
public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory {
	#region Private counters builder

	/// <summary>
	/// Returns a new collection on every call with 16 descriptors, each with a distinct name.
	/// Nothing is shared between calls except whatever ApplyThreshold and the descriptor
	/// constructors touch.
	/// </summary>
	CounterDescriptorCollection CreateDefaultCounters() {
		CounterDescriptorCollection ret = new CounterDescriptorCollection();
		// Both locals start as null and are overwritten by each block, so only the reference held
		// by ret keeps an earlier descriptor.
		CounterDescriptor c = null;
		CounterStressDescriptor cs = null;

		#region Disk Free Space Percentage Descriptor

		c = new CounterDescriptor("FreeSpacePercentage");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = 100L;
		c.PaintStyle.MinScale = 100;
		// In a C# regular string "\\%" becomes \%, which escapes the percent sign in a .NET custom
		// format. The value is printed as is with a literal % appended, e.g. 7 → "7%", instead of
		// being multiplied by 100.
		c.PaintStyle.NumberFormat = "#0\\%";

		// Edits made through cs go to the object returned by the descriptor's Default stress
		// settings. The descriptor keeps them only if that property hands back its stored
		// instance.
		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// Here the high threshold (5) is below the mid one (10), the reverse of the queue-length
		// blocks below where high is 2 and mid is 1. The last argument is 2 for the high value and
		// 1 for the mid value throughout.
		ApplyThreshold(cs.HighValue, true, 5, 2);
		ApplyThreshold(cs.MidValue, true, 10, 1);

		ret.Add(c);

		#endregion

		#region Disk Free Space Descriptor

		c = new CounterDescriptor("FreeSpace");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		// The unsigned literal makes this a product of 10 and ByteUnitScale.
		c.PaintStyle.MinScale = 10u * ByteUnitScale;
		c.PaintStyle.NumberFormat = "Bytes";
		// EditTresholdFactor is set only on this descriptor in the method.
		c.EditTresholdFactor = MemorySize.MEGA;

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// The byte thresholds are whole multiples of 1,048,576: 209715200 is 200 × 1,048,576, and
		// 524288000 is 500 × 1,048,576. As with the percentage, the high value is the smaller
		// number.
		ApplyThreshold(cs.HighValue, true, 209715200ul, 2);
		ApplyThreshold(cs.MidValue, true, 524288000ul, 1);

		ret.Add(c);

		#endregion

		#region GROUP Disk Senses

		#region Disk Queue Length Descriptor

		c = new CounterDescriptor("CurrentDiskQueueLength");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		// 0 + 4 is just the constant 4; the same expression recurs in the later blocks.
		c.PaintStyle.MinScale = 0 + 4;
		// "#0.#" prints at least one integer digit and at most one decimal, so 2.0 shows as "2"
		// and 0.5 as "0.5".
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// These direct assignments carry the same values (1 and 2) that the following
		// ApplyThreshold calls pass.
		cs.MidValue.Threshold = 1L;
		cs.HighValue.Threshold = 2L;

		ApplyThreshold(cs.HighValue, true, 2, 2);
		ApplyThreshold(cs.MidValue, true, 1, 1);

		ret.Add(c);

		#endregion

		#region Average Disk Queue Length Descriptor

		c = new CounterDescriptor("AvgDiskQueueLength");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		cs.MidValue.Threshold = 1L;
		cs.HighValue.Threshold = 2L;

		ApplyThreshold(cs.HighValue, true, 2, 2);
		ApplyThreshold(cs.MidValue, true, 1, 1);

		ret.Add(c);

		#endregion

		#region Average Read Disk Queue Length Descriptor

		c = new CounterDescriptor("AvgDiskReadQueueLength");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		cs.MidValue.Threshold = 1L;
		cs.HighValue.Threshold = 2L;

		ApplyThreshold(cs.HighValue, true, 2, 2);
		ApplyThreshold(cs.MidValue, true, 1, 1);

		ret.Add(c);

		#endregion

		#region Average Write Disk Queue Length Descriptor

		c = new CounterDescriptor("AvgDiskWriteQueueLength");
		c.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// Unlike the three queue-length blocks above it, this one sets the thresholds only through
		// ApplyThreshold, with no direct Threshold assignments.
		ApplyThreshold(cs.HighValue, true, 2, 2);
		ApplyThreshold(cs.MidValue, true, 1, 1);

		ret.Add(c);

		#endregion

		#region Disk Transfers / sec Descriptor

		c = new CounterDescriptor("DiskTransferssec");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.Instance;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// Transfers, reads and writes per second all use 5000 for high and 2500 for mid.
		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 2500, 1);

		ret.Add(c);

		#endregion

		#region Disk Reads / sec Descriptor

		c = new CounterDescriptor("DiskReadssec");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.Instance;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 2500, 1);

		ret.Add(c);

		#endregion

		#region Disk Writes /sec Descriptor

		c = new CounterDescriptor("DiskWritessec");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.Instance;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 2500, 1);

		ret.Add(c);

		#endregion

		#region GROUP Disk Transfer Operations

		#region Disk KB/ SECOND Transfer Rate Descriptor

		c = new CounterDescriptor("DiskKBps");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 10;
		// Characters other than # and 0 are copied literally, so 1234 formats as "1234 KB/s".
		c.PaintStyle.NumberFormat = "#0 KB/s";
		c.PaintStyle.AppendTagToDisplay = true;
		// The composite format puts its one argument in parentheses after a leading space, e.g.
		// "C:" becomes " (C:)".
		c.PaintStyle.TagDisplayFormat = " ({0})";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// Throughput counters use 5000 for high and 3000 for mid, a smaller gap than the
		// per-second operation counters above.
		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 3000, 1);

		ret.Add(c);

		#endregion

		#region Disk KB / SECOND Read Rate Descriptor

		c = new CounterDescriptor("DiskReadKBps");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 10;
		c.PaintStyle.NumberFormat = "#0 KB/s";
		c.PaintStyle.AppendTagToDisplay = true;
		c.PaintStyle.TagDisplayFormat = " ({0})";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 3000, 1);

		ret.Add(c);

		#endregion

		#region Disk KB / SECOND Write Rate Descriptor

		c = new CounterDescriptor("DiskWriteKBps");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 10;
		c.PaintStyle.NumberFormat = "#0 KB/s";
		c.PaintStyle.AppendTagToDisplay = true;
		c.PaintStyle.TagDisplayFormat = " ({0})";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, true, 5000, 2);
		ApplyThreshold(cs.MidValue, true, 3000, 1);

		ret.Add(c);

		#endregion

		#region Disk Bytes/ Disk Transfer Descriptor

		c = new CounterDescriptor("AvgDiskBytesTransfer");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		// The bytes-per-operation descriptors use -15L here, where every other graphic descriptor
		// in the method uses -17L.
		c.PaintStyle.MaxScale = -15L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// From here on, the ApplyThreshold calls pass false with a zero threshold, still giving 2
		// for the high value and 1 for the mid value.
		ApplyThreshold(cs.HighValue, false, 0, 2);
		ApplyThreshold(cs.MidValue, false, 0, 1);

		ret.Add(c);

		#endregion

		#region Disk Bytes / Disk Read Descriptor

		c = new CounterDescriptor("AvgDiskBytesRead");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -15L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, false, 0, 2);
		ApplyThreshold(cs.MidValue, false, 0, 1);

		ret.Add(c);

		#endregion

		#region Disk Bytes / Disk Write Descriptor

		c = new CounterDescriptor("AvgDiskBytesWrite");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		c.PaintStyle.DisplayBy = CounterProperties.ConsumerCauser;
		c.PaintStyle.MaxScale = -15L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		ApplyThreshold(cs.HighValue, false, 0, 2);
		ApplyThreshold(cs.MidValue, false, 0, 1);

		ret.Add(c);

		#endregion
		#endregion

		#endregion

		#region GROUP Disk IO

		#region The Disk Spilt IO

		c = new CounterDescriptor("SplitIOSec");
		c.PaintStyle.DisplayType = eCounterDisplayType.Graphic;
		// Like the per-second rate counters, split IO paints by Instance while its severity is
		// keyed by ConsumerCauser.
		c.PaintStyle.DisplayBy = CounterProperties.Instance;
		c.PaintStyle.MaxScale = -17L;
		c.PaintStyle.MinScale = 0 + 4;
		c.PaintStyle.NumberFormat = "#0.#";

		cs = c.StressDescriptorEx.Default;
		cs.SeverityBy = CounterProperties.ConsumerCauser;

		// Split IO follows the bytes-per-operation pattern of false with a zero threshold, not the
		// numeric thresholds of the rate counters.
		ApplyThreshold(cs.HighValue, false, 0, 2);
		ApplyThreshold(cs.MidValue, false, 0, 1);

		ret.Add(c);

		#endregion
		#endregion

		// The caller gets every descriptor added above, 16 in all, with the display and stress
		// settings they had when each was added.
		return ret;

	}

	#endregion
}
}
