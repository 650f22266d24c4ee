/*
 * Builds the full set of counter descriptors for this factory's console schema in one method, BW,
 * which returns a new collection on every call. Each of the sixteen descriptors follows the same
 * sequence: construct it by name, set its paint style, fetch its default stress descriptor, set
 * two thresholds, then add it to the collection. The only state shared between steps is the reused
 * counter and stress locals, so each counter's settings must be finished before the next
 * constructor call replaces them.
 */
using System.Runtime.CompilerServices;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using System .Diagnostics;
using ZalriVio .Common.Enums;

namespace CalnoRix.ZalriVio.Schema {
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory {
		/// <summary>
		/// Returns a freshly allocated collection with freshly constructed descriptors each time,
		/// so callers never share descriptor objects across calls.
		/// </summary>
		CounterDescriptorCollection BW() {
			CounterDescriptorCollection counters = new CounterDescriptorCollection();
			// Reassigning this local to a new descriptor leaves earlier ones untouched, because
			// each descriptor already in the collection is a separate object.
			CounterDescriptor counter = null;
			counter = new CounterDescriptor("FreeSpacePercentage");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 100;
			// In .NET custom numeric formats the backslash escapes the percent sign, so it prints
			// as a literal character and the value is not multiplied by 100: 42 displays as "42%".
			counter.PaintStyle.NumberFormat = "#0\\%";
			// The stress descriptor is read from the counter just created, so it has to be fetched
			// after the constructor call and before the next one. Otherwise the thresholds would
			// land on the wrong counter.
			CounterStressDescriptor stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// Here the HighValue limit, 5, is below the MidValue limit, 10. The queue and rate
			// counters further down put the larger number on HighValue, so a retune should keep
			// whichever ordering a given counter already uses.
			ApplyThreshold(stress.HighValue, true, 5, 2);
			ApplyThreshold(stress.MidValue, true, 10, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("FreeSpace");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			// ByteUnitScale and MemorySize.MEGA are defined elsewhere. The minimum scale is ten
			// times that unit, while the thresholds below are written out as raw byte counts.
			counter.PaintStyle.MinScale = 10u * ByteUnitScale;
			counter.PaintStyle.NumberFormat = "Bytes";
			counter.EditTresholdFactor = MemorySize.MEGA;
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// These products are constant int expressions: 200 * 1024 * 1024 = 209,715,200 and 500
			// * 1024 * 1024 = 524,288,000. Raising either to 2048 MB would give 2,147,483,648,
			// which exceeds int.MaxValue, and the compiler rejects constant overflow.
			ApplyThreshold(stress.HighValue, true, 200 * 1024 * 1024, 2);
			ApplyThreshold(stress.MidValue, true, 500 * 1024 * 1024, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("CurrentDiskQueueLength");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			// With "#0.#" at most one decimal digit is shown and a zero fraction is dropped, so
			// 3.46 displays as "3.5" and 2 displays as "2".
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// These direct thresholds carry the same 1 and 2 that the ApplyThreshold calls below pass. Keep
			// both in step when tuning.
			stress.MidValue.Threshold = 1;
			stress.HighValue.Threshold = 2;
			ApplyThreshold(stress.HighValue, true, 2, 2);
			ApplyThreshold(stress.MidValue, true, 1, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskQueueLength");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// As with the current queue length, a MidValue of 1 and a HighValue of 2 are set here
			// both directly and through ApplyThreshold.
			stress.MidValue.Threshold = 1;
			stress.HighValue.Threshold = 2;
			ApplyThreshold(stress.HighValue, true, 2, 2);
			ApplyThreshold(stress.MidValue, true, 1, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskReadQueueLength");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			stress.MidValue.Threshold = 1;
			stress.HighValue.Threshold = 2;
			ApplyThreshold(stress.HighValue, true, 2, 2);
			ApplyThreshold(stress.MidValue, true, 1, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskWriteQueueLength");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// This counter sets its thresholds only through ApplyThreshold, with the same 2 and 1
			// the other queue-length counters use.
			ApplyThreshold(stress.HighValue, true, 2, 2);
			ApplyThreshold(stress.MidValue, true, 1, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskTransferssec");
			// From this counter on, most descriptors use text display. The transfer, read, write
			// and split counters paint by PropId_1, but severity is still judged by PropId_E9111.
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_1;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// Across every counter, HighValue gets 2 as the last ApplyThreshold argument and MidValue gets 1.
			// Here the high limit, 5000, is twice the mid limit, 2500.
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 2500, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskReadssec");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_1;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 2500, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskWritessec");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_1;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 2500, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskKBps");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 10;
			// The literal " KB/s" is copied into the output and the value is rounded to a whole
			// number, so 1234.6 displays as "1235 KB/s".
			counter.PaintStyle.NumberFormat = "#0 KB/s";
			counter.PaintStyle.AppendTagToDisplay = true;
			// With AppendTagToDisplay on, the tag is placed into the {0} slot of this composite
			// format string and appended after the formatted number, so the leading space
			// separates the two.
			counter.PaintStyle.TagDisplayFormat = " ({0})";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// The three KB/s counters share these limits: 5000 for HighValue and 3000 for
			// MidValue. Unlike the per-second counters, the high limit is not twice the mid limit.
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 3000, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskReadKBps");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 10;
			counter.PaintStyle.NumberFormat = "#0 KB/s";
			counter.PaintStyle.AppendTagToDisplay = true;
			counter.PaintStyle.TagDisplayFormat = " ({0})";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 3000, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("DiskWriteKBps");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 10;
			counter.PaintStyle.NumberFormat = "#0 KB/s";
			counter.PaintStyle.AppendTagToDisplay = true;
			counter.PaintStyle.TagDisplayFormat = " ({0})";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, true, 5000, 2);
			ApplyThreshold(stress.MidValue, true, 3000, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskBytesTransfer");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			// The three byte-size counters use -15 as their maximum scale, while every other queue
			// and rate counter here uses -17.
			counter.PaintStyle.MaxScale = -15L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			// Unlike the counters above, these calls pass false and a threshold of 0 for both
			// levels. Only the level argument, 2 or 1, still differs between HighValue and
			// MidValue.
			ApplyThreshold(stress.HighValue, false, 0, 2);
			ApplyThreshold(stress.MidValue, false, 0, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskBytesRead");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -15L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, false, 0, 2);
			ApplyThreshold(stress.MidValue, false, 0, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("AvgDiskBytesWrite");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_E9111;
			counter.PaintStyle.MaxScale = -15L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, false, 0, 2);
			ApplyThreshold(stress.MidValue, false, 0, 1);
			counters.Add(counter);
			counter = new CounterDescriptor("SplitIOSec");
			counter.PaintStyle.DisplayType = eCounterDisplayType.Text;
			// Like the other per-second counters, this one paints by PropId_1, but it takes the
			// false and 0 thresholds of the byte-size counters.
			counter.PaintStyle.DisplayBy = CounterProperties.PropId_1;
			counter.PaintStyle.MaxScale = -17L;
			counter.PaintStyle.MinScale = 4;
			counter.PaintStyle.NumberFormat = "#0.#";
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.PropId_E9111;
			ApplyThreshold(stress.HighValue, false, 0, 2);
			ApplyThreshold(stress.MidValue, false, 0, 1);
			counters.Add(counter);
			// The collection holds the sixteen descriptors in the order they were added here,
			// starting with FreeSpacePercentage.
			return counters;
		}
	}
}
