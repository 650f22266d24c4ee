/*
 * Builds the console schema's counter list, with one CounterDescriptor per named counter. Each
 * descriptor gets a paint style (graph or bar, which value to draw, scale bounds, number format,
 * formatter) and settings on its default stress entry: severity basis, mid and high levels,
 * durations and load values. The code is straight-line and grouped into regions. The locals
 * counter and tmpStress carry one counter at a time, so each region must assign them before use.
 * Most regions end in collection.Add; later ones pass the collection to
 * CreateAzureAvdCounterDescriptor or AddFsLogixCounter and only adjust the levels those return.
 */
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds a new collection on every call and keeps no reference to it in a field, so each
        /// caller gets its own set of descriptors. The explicit Add calls run in the order the
        /// regions appear, which is the order those counters enter the collection.
        /// </summary>
        private Client.CounterDescriptorCollection CreateCountersCollectionForInternal()
        {
            // Starts empty. Every counter reaches it through an explicit Add at the end of a
            // region, or through the two helpers near the end that receive this collection as an
            // argument.
            Client.CounterDescriptorCollection collection = new Client.CounterDescriptorCollection();
            // Reused by each region: it is reassigned by a new CounterDescriptor(...) at the top
            // of a region. Any PaintStyle line placed before that assignment would change the
            // counter from the previous region instead of the new one.
            Client.CounterDescriptor counter;

            #region CPU
            // The percent pattern below, read as a .NET custom numeric format, uses a backslash so
            // that % prints as a literal sign rather than scaling the number by 100. A reading of
            // 87 then shows as "87%", not "8700%". The same pattern recurs on the other percentage
            // counters.
            counter = new Client.CounterDescriptor("CPU");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"#0\%";

            // tmpStress is the default stress entry of this counter and is reused by most later
            // regions. Here only the two thresholds are set. SeverityBy, durations and load values
            // keep whatever StressDescriptorEx.Default already holds.
            global::CalnoRix.ZalriVio.Client.CounterStressDescriptor tmpStress = counter.StressDescriptorEx.Default;
            // Mid is placed below High here (80, then 95). Several later counters, such as the
            // drive-space ones and CPUSpeed, give High the smaller number instead, so the
            // direction is decided per counter.
            tmpStress.MidValue.Threshold = 80;
            tmpStress.HighValue.Threshold = 95;
            // Adds CPU as the first explicit entry in the collection.
            collection.Add(counter);
            #endregion

            #region SessionDisconnectRate
            // The scale line below uses -17 as MaxScale. That same value appears on many counters
            // in this method, and each sets it separately, so changing it here affects only this
            // counter.
            counter = new Client.CounterDescriptor("SessionDisconnectRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 0;
            // Empty NumberFormat; several rate and count counters below also leave it empty rather
            // than unset.
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            // DisableThresholds runs first and the level settings follow it. The last assignment
            // to each Enabled, Threshold and LoadValue property is the one kept. Keep this order
            // if lines are added, or the call could overwrite them.
            tmpStress.DisableThresholds();

            // After the reset, only HighValue is switched back on, with threshold 5 and load value
            // 0.
            tmpStress.HighValue.Enabled = true;
            tmpStress.HighValue.Threshold = 5;
            tmpStress.HighValue.LoadValue = 0;
            // MidValue stays disabled but still receives Threshold 1 and LoadValue 0, so those
            // values are stored on the level even though Enabled is false.
            tmpStress.MidValue.Enabled = false;
            tmpStress.MidValue.Threshold = 1;
            tmpStress.MidValue.LoadValue = 0;

            collection.Add(counter);
            #endregion

            #region PageFaultsPerSec
            // Drawn from AverageInHistory rather than the current reading. No SeverityBy is set,
            // so the default entry keeps its own basis.
            counter = new Client.CounterDescriptor("PageFaultsPerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            // MinScale 2000 matches the 1000 thresholds set below only in that it sits above them;
            // the scale and the stress levels are configured independently.
            counter.PaintStyle.MinScale = 2000;
            counter.PaintStyle.NumberFormat = "#0";
            tmpStress = counter.StressDescriptorEx.Default;
            // Mid and High share the threshold 1000. The two levels differ here only in
            // DurationInSeconds, 10 for mid and 30 for high.
            tmpStress.MidValue.Threshold = 1000;
            tmpStress.MidValue.DurationInSeconds = 10;
            tmpStress.HighValue.Threshold = 1000;
            tmpStress.HighValue.DurationInSeconds = 30;

            collection.Add(counter);
            #endregion

            #region AvgDiskReadPerSec
            // Its configuration matches AvgDiskWritePerSec further down line for line: same scale,
            // "#0" format, TimeSpanCounterFormatter, and mid 15 and high 20 with 30 seconds each.
            // A change meant for both must be made in both regions.
            counter = new Client.CounterDescriptor("AvgDiskReadPerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0";
            // Sets a named formatter as well as the "#0" NumberFormat. Both properties are set on
            // the paint style; the code here does not choose between them.
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.TimeSpanCounterFormatter;
            tmpStress = counter.StressDescriptorEx.Default;
            // Severity is judged on the display value here, while the paint style also uses
            // CurrentValue. Other disk counters below judge on AverageInHistory instead.
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // Mid 15 and High 20, each with a 30-second duration.
            tmpStress.MidValue.Threshold = 15;
            tmpStress.MidValue.DurationInSeconds = 30;
            tmpStress.HighValue.Threshold = 20;
            tmpStress.HighValue.DurationInSeconds = 30;

            collection.Add(counter);
            #endregion

            #region NonPagedPoolMemory
            // A bar whose NumberFormat is the word "Bytes" rather than a digit pattern.
            // EditTresholdFactor is set to MemorySize.MEGA, as on the drive-space and GPU memory
            // counters below.
            counter = new Client.CounterDescriptor("NonPagedPoolMemory");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -15;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "Bytes";
            counter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            tmpStress = counter.StressDescriptorEx.Default;
            // Severity is based on AverageInHistory while the bar shows CurrentValue. The basis is
            // still recorded even though DisableThresholds follows, so re-enabling a level later
            // would judge the average.
            tmpStress.SeverityBy = CounterProperties.AverageInHistory;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region DiskReadsPerSec
            // DiskReadsPerSec, DiskWritesPerSec and DiskTransfersPerSec share one configuration: a
            // graph of AverageInHistory, the "#0.#" format (3 shows as "3", 2.5 as "2.5"), and
            // severity on AverageInHistory.
            counter = new Client.CounterDescriptor("DiskReadsPerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0.#";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.AverageInHistory;
            // HighValue gets the call with true and 1000, MidValue the call with false and 100.
            // The same true/false pairing, high first, is repeated for many counters below.
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region DiskWritesPerSec
            // Identical to DiskReadsPerSec above apart from the counter name.
            counter = new Client.CounterDescriptor("DiskWritesPerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0.#";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.AverageInHistory;
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region DiskTransfersPerSec
            // Identical to DiskReadsPerSec above apart from the counter name.
            counter = new Client.CounterDescriptor("DiskTransfersPerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0.#";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.AverageInHistory;
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region AvgDiskWritePerSec
            // Mirrors AvgDiskReadPerSec exactly, including SeverityBy on CurrentValue and the two
            // 30-second durations.
            counter = new Client.CounterDescriptor("AvgDiskWritePerSec");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.TimeSpanCounterFormatter;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 15;
            tmpStress.MidValue.DurationInSeconds = 30;
            tmpStress.HighValue.Threshold = 20;
            tmpStress.HighValue.DurationInSeconds = 30;

            collection.Add(counter);
            #endregion

            #region NetSentData
            // NetSentData, NetReceivedData and NetTotalData are configured alike. The format is
            // built by concatenation into "#0.## Mbps", so 7 shows as "7 Mbps" and 3.5 as "3.5
            // Mbps".
            counter = new Client.CounterDescriptor("NetSentData");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "#0.## " + "Mbps";
            // No SeverityBy is set for the three network counters, so they keep the default
            // entry's basis while drawing AverageInHistory.
            tmpStress = counter.StressDescriptorEx.Default;
            // High gets true and 100, Mid gets false and 10.
            ApplyThreshold(tmpStress.HighValue, true, 100);
            ApplyThreshold(tmpStress.MidValue, false, 10);

            collection.Add(counter);
            #endregion

            #region NetReceivedData
            counter = new Client.CounterDescriptor("NetReceivedData");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "#0.## " + "Mbps";
            tmpStress = counter.StressDescriptorEx.Default;
            ApplyThreshold(tmpStress.HighValue, true, 100);
            ApplyThreshold(tmpStress.MidValue, false, 10);

            collection.Add(counter);
            #endregion

            #region NetTotalData
            counter = new Client.CounterDescriptor("NetTotalData");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "#0.## " + "Mbps";
            tmpStress = counter.StressDescriptorEx.Default;
            ApplyThreshold(tmpStress.HighValue, true, 100);
            ApplyThreshold(tmpStress.MidValue, false, 10);

            collection.Add(counter);
            #endregion

            #region MinSpaceDrive
            // Drive-space bar with the DriveSpaceCounterFormatter and a MinScale of 10 times
            // ByteUnitScale. SystemDriveFreeSpace below is configured line for line the same.
            counter = new Client.CounterDescriptor("MinSpaceDrive");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = (10 * ByteUnitScale);
            counter.PaintStyle.NumberFormat = "Bytes";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.DriveSpaceCounterFormatter;
            // EditTresholdFactor is MemorySize.MEGA here too, alongside the "Bytes" format.
            counter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // The levels are first set to 500 and 200 times ByteUnitScale, so High gets the
            // smaller value. The ApplyThreshold calls then run on the same levels, and any
            // property they write replaces what these two lines set.
            tmpStress.MidValue.Threshold = 500 * ByteUnitScale;
            tmpStress.HighValue.Threshold = 200 * ByteUnitScale;
            // The literals keep the same 200-to-500 proportion: 209715200 is 200 × 1048576 and
            // 524288000 is 500 × 1048576. The last arguments are 2 for High and 1 for Mid.
            ApplyThreshold(tmpStress.HighValue, true, 209715200, 2);
            ApplyThreshold(tmpStress.MidValue, true, 524288000, 1);

            collection.Add(counter);
            #endregion

            #region TopCitrixlicenseutilization
            // Bar of a percentage with the LabeledCounterFormatter. It is the only counter in this
            // method that sets TresholdExplicitLimit, here to 1000.
            counter = new Client.CounterDescriptor("TopCitrixlicenseutilization");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"#0\%";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.LabeledCounterFormatter;
            counter.TresholdExplicitLimit = 1000;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // Mid 95 and High 100, judged on CurrentValue.
            tmpStress.MidValue.Threshold = 95;
            tmpStress.HighValue.Threshold = 100;

            collection.Add(counter);
            #endregion

            #region SystemDriveFreeSpace
            // Same drive-space setup as MinSpaceDrive, including both the direct thresholds and
            // the ApplyThreshold calls that follow them.
            counter = new Client.CounterDescriptor("SystemDriveFreeSpace");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = (10 * ByteUnitScale);
            counter.PaintStyle.NumberFormat = "Bytes";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.DriveSpaceCounterFormatter;
            counter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 500 * ByteUnitScale;
            tmpStress.HighValue.Threshold = 200 * ByteUnitScale;
            ApplyThreshold(tmpStress.HighValue, true, 209715200, 2);
            ApplyThreshold(tmpStress.MidValue, true, 524288000, 1);

            collection.Add(counter);
            #endregion

            #region MaxSpaceDrive
            // Same display as the other drive-space counters, but no thresholds are set.
            // DisableThresholds is the last stress call, and no ApplyThreshold follows.
            counter = new Client.CounterDescriptor("MaxSpaceDrive");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = (10 * ByteUnitScale);
            counter.PaintStyle.NumberFormat = "Bytes";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.DriveSpaceCounterFormatter;
            counter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region MemoryInUse
            // Percentage bar with Mid 70 and High 80 on CurrentValue.
            counter = new Client.CounterDescriptor("MemoryInUse");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.HighValue.Threshold = 80;

            collection.Add(counter);
            #endregion

            #region AvgDiskQueue
            // Queue-length bar using "#0.#", with Mid 1 and High 2.
            counter = new Client.CounterDescriptor("AvgDiskQueue");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 4;
            counter.PaintStyle.NumberFormat = "#0.#";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 1;
            tmpStress.HighValue.Threshold = 2;

            collection.Add(counter);
            #endregion

            #region oErrorRate
            // oErrorRate and oWarningRate are configured alike: a graph of AverageInHistory with
            // no SeverityBy set, High at 2 with true and Mid at 1 with false.
            counter = new Client.CounterDescriptor("oErrorRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            ApplyThreshold(tmpStress.HighValue, true, 2);
            ApplyThreshold(tmpStress.MidValue, false, 1);

            collection.Add(counter);
            #endregion

            #region oWarningRate
            // Identical to oErrorRate apart from the name.
            counter = new Client.CounterDescriptor("oWarningRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            ApplyThreshold(tmpStress.HighValue, true, 2);
            ApplyThreshold(tmpStress.MidValue, false, 1);

            collection.Add(counter);
            #endregion

            #region oActiveSessions
            // oActiveSessions, oIdleSessions, oDisconnectedSessions, oOtherSessions and
            // TotalSessions use MaxScale 0 and MinScale 5, with no NumberFormat and thresholds
            // disabled after SeverityBy is set.
            counter = new Client.CounterDescriptor("oActiveSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 0;
            counter.PaintStyle.MinScale = 5;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region oIdleSessions
            // Same as oActiveSessions apart from the name.
            counter = new Client.CounterDescriptor("oIdleSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 0;
            counter.PaintStyle.MinScale = 5;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region oDisconnectedSessions
            // Same as oActiveSessions apart from the name.
            counter = new Client.CounterDescriptor("oDisconnectedSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 0;
            counter.PaintStyle.MinScale = 5;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region oOtherSessions
            // Same as oActiveSessions apart from the name.
            counter = new Client.CounterDescriptor("oOtherSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 0;
            counter.PaintStyle.MinScale = 5;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region oUserSessions
            // Unlike its neighbours, this one sets MaxScale 5 and MinScale 0. The rest of its
            // setup matches the other session counts.
            counter = new Client.CounterDescriptor("oUserSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 5;
            counter.PaintStyle.MinScale = 0;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region TotalSessions
            // Same as oActiveSessions apart from the name.
            counter = new Client.CounterDescriptor("TotalSessions");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 0;
            counter.PaintStyle.MinScale = 5;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region DNSRegisteredIPs
            // Uses the RatioCounterFormatter and sets no NumberFormat. High is given true with 0
            // and Mid false with 1, so here the high call carries the lower number.
            counter = new Client.CounterDescriptor("DNSRegisteredIPs");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 1;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.RatioCounterFormatter;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 0);
            ApplyThreshold(tmpStress.MidValue, false, 1);

            collection.Add(counter);
            #endregion

            #region ServerLoad
            // DisableThresholds comes before the two HighValue lines, so HighValue ends enabled
            // with 10000. MidValue keeps whatever the reset left.
            counter = new Client.CounterDescriptor("ServerLoad");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            tmpStress.HighValue.Enabled = true;
            tmpStress.HighValue.Threshold = 10000;

            collection.Add(counter);
            #endregion

            #region TotalProcesses
            // Process-count bar with MinScale 50 and all thresholds disabled.
            counter = new Client.CounterDescriptor("TotalProcesses");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region AvgProcessorLength
            // Mid 5 held for 300 seconds and High 10 held for 600 seconds. These are the longest
            // durations set anywhere in this method.
            counter = new Client.CounterDescriptor("AvgProcessorLength");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 5;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 5;
            tmpStress.MidValue.DurationInSeconds = 300;
            tmpStress.HighValue.Threshold = 10;
            tmpStress.HighValue.DurationInSeconds = 600;

            collection.Add(counter);
            #endregion

            #region PagingFile
            // Percentage bar with Mid 40 and High 70.
            counter = new Client.CounterDescriptor("PagingFile");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 40;
            tmpStress.HighValue.Threshold = 70;

            collection.Add(counter);
            #endregion

            #region DiskTime
            // Percentage bar with Mid 70 and High 90. Both levels get LoadValue 0 and a 30-second
            // duration.
            counter = new Client.CounterDescriptor("DiskTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.MidValue.LoadValue = 0;
            tmpStress.MidValue.DurationInSeconds = 30;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 0;
            tmpStress.HighValue.DurationInSeconds = 30;

            collection.Add(counter);
            #endregion

            #region AppResolusionTime
            // High gets true and 1000, Mid false and 100, on CurrentValue with an empty format.
            counter = new Client.CounterDescriptor("AppResolusionTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region DataStoreConnectionFailure
            // Both calls pass true here, High at 100 and Mid at 10, unlike the many regions that
            // pass false for Mid.
            counter = new Client.CounterDescriptor("DataStoreConnectionFailure");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 5;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 100);
            ApplyThreshold(tmpStress.MidValue, true, 10);

            collection.Add(counter);
            #endregion

            #region BusyXMLThreadsCount
            // Mid 10 and High 16 set directly, with no durations.
            counter = new Client.CounterDescriptor("BusyXMLThreadsCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 10;
            tmpStress.HighValue.Threshold = 16;

            collection.Add(counter);
            #endregion

            #region ResolutionQueueReadyCount
            // ResolutionQueueReadyCount and QueueReadyCount turn MidValue off and set only High's
            // threshold, to 1.
            counter = new Client.CounterDescriptor("ResolutionQueueReadyCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Enabled = false;
            tmpStress.HighValue.Threshold = 1;

            collection.Add(counter);
            #endregion

            #region QueueReadyCount
            // Same as ResolutionQueueReadyCount apart from the name.
            counter = new Client.CounterDescriptor("QueueReadyCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Enabled = false;
            tmpStress.HighValue.Threshold = 1;

            collection.Add(counter);
            #endregion

            #region LicenseConnectionFailure
            // Mid 1 and High 1440: the widest gap between the two levels among the counters that
            // set both thresholds directly.
            counter = new Client.CounterDescriptor("LicenseConnectionFailure");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 1;
            tmpStress.HighValue.Threshold = 1440;

            collection.Add(counter);
            #endregion

            #region LicenseLastCheckoutTime
            // MinScale 2000, with Mid 2000 and High 5000.
            counter = new Client.CounterDescriptor("LicenseLastCheckoutTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 2000;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 2000;
            tmpStress.HighValue.Threshold = 5000;

            collection.Add(counter);
            #endregion

            #region AvgTransactionTime
            // The "#0 sec" format shows 4 as "4 sec". High gets true and 2, Mid false and 1.
            counter = new Client.CounterDescriptor("AvgTransactionTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = "#0 sec";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 2);
            ApplyThreshold(tmpStress.MidValue, false, 1);

            collection.Add(counter);
            #endregion

            #region DBConnected
            // Max and min scale are both 1. MidValue is turned off and High's threshold is 0, so
            // only the high level is configured.
            counter = new Client.CounterDescriptor("DBConnected");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 1;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Enabled = false;
            tmpStress.HighValue.Threshold = 0;

            collection.Add(counter);
            #endregion

            #region DBTransactionsErrorRate
            // Same level pattern as the queue counters: Mid off and High at 1.
            counter = new Client.CounterDescriptor("DBTransactionsErrorRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Enabled = false;
            tmpStress.HighValue.Threshold = 1;

            collection.Add(counter);
            #endregion

            #region ASPRequestQueued
            // High gets true and 2, Mid false and 1, on CurrentValue.
            counter = new Client.CounterDescriptor("ASPRequestQueued");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 2);
            ApplyThreshold(tmpStress.MidValue, false, 1);

            collection.Add(counter);
            #endregion

            #region ASPRequestRejected
            // Mid off and High at 1, as on ASPRequestQueued's sibling counters that count single
            // events.
            counter = new Client.CounterDescriptor("ASPRequestRejected");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Enabled = false;
            tmpStress.HighValue.Threshold = 1;

            collection.Add(counter);
            #endregion

            #region CSGConnections
            // CSGConnections and XenAppPubAppCount are plain count bars with MinScale 10 and
            // thresholds disabled.
            counter = new Client.CounterDescriptor("CSGConnections");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region XenAppPubAppCount
            // Same as CSGConnections apart from the name.
            counter = new Client.CounterDescriptor("XenAppPubAppCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.DisableThresholds();

            collection.Add(counter);
            #endregion

            #region LogonDurationAvg
            // "#0 sec" bar with MinScale 60, Mid 30 and High 60.
            counter = new Client.CounterDescriptor("LogonDurationAvg");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 60;
            counter.PaintStyle.NumberFormat = "#0 sec";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 30;
            tmpStress.HighValue.Threshold = 60;

            collection.Add(counter);
            #endregion

            #region PVSRamCacheUsgae
            // Byte-sized bar with MinScale 50. Unlike the other "Bytes" counters above, it sets no
            // EditTresholdFactor, and its severity is based on AverageInHistory while the bar
            // shows CurrentValue.
            counter = new Client.CounterDescriptor("PVSRamCacheUsgae");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 50;
            counter.PaintStyle.NumberFormat = "Bytes";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.AverageInHistory;
            // DisableThresholds runs before both ApplyThreshold calls, so the values those
            // calls set are the ones left in effect. Both calls pass false here.
            tmpStress.DisableThresholds();
            ApplyThreshold(tmpStress.HighValue, false, 480000000);
            ApplyThreshold(tmpStress.MidValue, false, 420000000);

            collection.Add(counter);
            #endregion

            #region AppLoadTime
            // The concatenated format is "#0.0 sec", so 2 shows as "2.0 sec". MaxScale 10 and
            // MinScale 0. No SeverityBy is set, and both levels get LoadValue 0.
            counter = new Client.CounterDescriptor("AppLoadTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 10;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "#0.0" + " sec";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 10;
            tmpStress.MidValue.LoadValue = 0;
            tmpStress.HighValue.Threshold = 20;
            tmpStress.HighValue.LoadValue = 0;

            collection.Add(counter);
            #endregion

            #region GPUFrameBufferUsage
            // GPUFrameBufferUsage, GPUMemoryUsage, GPUUsage, GPUVideoDecoderUsage and
            // GPUVideoEncoderUsage are identical percentage bars scaled 0 to 100, with Mid 70 and
            // High 90.
            counter = new Client.CounterDescriptor("GPUFrameBufferUsage");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 70;
            // LoadValue 1 for mid and 2 for high. The same 1-then-2 pairing recurs as the last
            // ApplyThreshold argument in many later regions.
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 2;

            collection.Add(counter);
            #endregion

            #region GPUMemoryUsage
            // Same as GPUFrameBufferUsage apart from the name.
            counter = new Client.CounterDescriptor("GPUMemoryUsage");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 2;

            collection.Add(counter);
            #endregion

            #region GPUUsage
            // Same as GPUFrameBufferUsage apart from the name.
            counter = new Client.CounterDescriptor("GPUUsage");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 2;

            collection.Add(counter);
            #endregion

            #region GPUVideoDecoderUsage
            // Same as GPUFrameBufferUsage apart from the name.
            counter = new Client.CounterDescriptor("GPUVideoDecoderUsage");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 2;

            collection.Add(counter);
            #endregion

            #region GPUVideoEncoderUsage
            // Same as GPUFrameBufferUsage apart from the name.
            counter = new Client.CounterDescriptor("GPUVideoEncoderUsage");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = @"#0\%";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 70;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 90;
            tmpStress.HighValue.LoadValue = 2;

            collection.Add(counter);
            #endregion

            #region GPUAvailableMemory
            // Byte-formatted bar with MaxScale 100 and MinScale 0 and the MEGA edit factor. High
            // gets the smaller value, as on the drive-space counters.
            counter = new Client.CounterDescriptor("GPUAvailableMemory");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "Bytes";
            counter.EditTresholdFactor = CalnoRix.ZalriVio.Common.MemorySize.MEGA;
            tmpStress = counter.StressDescriptorEx.Default;
            // Thresholds and load values are set directly first, then again through
            // ApplyThreshold. The last arguments of those calls (2 for High, 1 for Mid) match the
            // LoadValue lines.
            tmpStress.MidValue.Threshold = 200 * ByteUnitScale;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.HighValue.Threshold = 100 * ByteUnitScale;
            tmpStress.HighValue.LoadValue = 2;
            // 104857600 is 100 × 1048576 and 209715200 is 200 × 1048576, the same 100 and 200
            // multipliers used with ByteUnitScale on the lines above.
            ApplyThreshold(tmpStress.HighValue, true, 104857600, 2);
            ApplyThreshold(tmpStress.MidValue, true, 209715200, 1);

            collection.Add(counter);
            #endregion

            #region TotalWriteRate
            // TotalWriteRate and TotalReadRate: a graph with the "#0 KB/s" format (12 shows as "12
            // KB/s") and AppendTagToDisplay turned on.
            counter = new Client.CounterDescriptor("TotalWriteRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0 KB/s";
            // AppendTagToDisplay is set only on this counter, TotalReadRate, the two NetERR
            // counters and the two home-drive latency counters.
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region TotalReadRate
            // Same as TotalWriteRate apart from the name.
            counter = new Client.CounterDescriptor("TotalReadRate");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0 KB/s";
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1000);
            ApplyThreshold(tmpStress.MidValue, false, 100);

            collection.Add(counter);
            #endregion

            #region CPUSpeed
            // Scale runs from 500 up to 3500. The format "##,#" + " MHz" groups thousands, so in a
            // culture with comma grouping 2400 shows as "2,400 MHz".
            counter = new Client.CounterDescriptor("CPUSpeed");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 3500;
            counter.PaintStyle.MinScale = 500;
            counter.PaintStyle.NumberFormat = "##,#" + " MHz";
            tmpStress = counter.StressDescriptorEx.Default;
            // Reset first, then High gets true with 1800 and Mid false with 2001, so High carries
            // the lower number here.
            tmpStress.DisableThresholds();
            ApplyThreshold(tmpStress.HighValue, true, 1800);
            ApplyThreshold(tmpStress.MidValue, false, 2001);

            collection.Add(counter);
            #endregion

            #region NetERRIn
            // NetERRIn and NetERROut: Mid 5 is explicitly enabled with a 10-second duration, and
            // TimeUnits is set to Milliseconds on MidValue only. High 20 gets neither a duration
            // nor a unit.
            counter = new Client.CounterDescriptor("NetERRIn");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0";
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 5;
            tmpStress.MidValue.Enabled = true;
            tmpStress.MidValue.DurationInSeconds = 10;
            tmpStress.MidValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.HighValue.Threshold = 20;

            collection.Add(counter);
            #endregion

            #region NetERROut
            // Same as NetERRIn apart from the name.
            counter = new Client.CounterDescriptor("NetERROut");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0";
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            tmpStress.MidValue.Threshold = 5;
            tmpStress.MidValue.Enabled = true;
            tmpStress.MidValue.DurationInSeconds = 10;
            tmpStress.MidValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.HighValue.Threshold = 20;

            collection.Add(counter);
            #endregion

            #region UptimeInDays
            // Scale from 6 to 50 with the DaysCounterFormatter. Both ApplyThreshold calls pass
            // false and 0.
            counter = new Client.CounterDescriptor("UptimeInDays");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 50;
            counter.PaintStyle.MinScale = 6;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.DaysCounterFormatter;
            tmpStress = counter.StressDescriptorEx.Default;
            ApplyThreshold(tmpStress.HighValue, false, 0);
            ApplyThreshold(tmpStress.MidValue, false, 0);

            collection.Add(counter);
            #endregion

            #region AvgUserInputDelay
            // AvgUserInputDelay and MaxUserInputDelay set no MaxScale or MinScale, so both keep
            // what the descriptor starts with. The format "#0 ms" shows 350 as "350 ms".
            counter = new Client.CounterDescriptor("AvgUserInputDelay");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.NumberFormat = "#0" + " ms";
            tmpStress = counter.StressDescriptorEx.Default;
            // Mid 400 and High 2000, both with TimeUnits.Milliseconds and load values 1 and 2.
            // SeverityBy is set last here, after the levels.
            tmpStress.MidValue.Threshold = 400;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.MidValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.HighValue.Threshold = 2000;
            tmpStress.HighValue.LoadValue = 2;
            tmpStress.HighValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;

            collection.Add(counter);
            #endregion

            #region MaxUserInputDelay
            // Same as AvgUserInputDelay apart from the name.
            counter = new Client.CounterDescriptor("MaxUserInputDelay");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.NumberFormat = "#0" + " ms";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.MidValue.Threshold = 400;
            tmpStress.MidValue.LoadValue = 1;
            tmpStress.MidValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.HighValue.Threshold = 2000;
            tmpStress.HighValue.LoadValue = 2;
            tmpStress.HighValue.TimeUnits = TimeUnits.Milliseconds;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;

            collection.Add(counter);
            #endregion

            #region XDeskDesktopServiceState
            // The global:: form names CounterDescriptor by its full path and is assigned to the
            // same counter variable the other regions use.
            counter = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("XDeskDesktopServiceState");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            // IgnoreMaxInHistory is set only on this counter in this method.
            counter.PaintStyle.IgnoreMaxInHistory = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // Mid is configured before High here: Mid gets 2 with last argument 1, High gets 3
            // with last argument 2.
            ApplyThreshold(tmpStress.MidValue, true, 2, 1);
            ApplyThreshold(tmpStress.HighValue, true, 3, 2);

            collection.Add(counter);
            #endregion

            #region PVSServerReconnectCount
            // PVSServerReconnectCount, PVSBootRetryCount and PVSUDPRetryCount are bars with
            // MinScale 1. Each passes true to both ApplyThreshold calls, with last arguments 2 for
            // High and 1 for Mid.
            counter = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("PVSServerReconnectCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 1;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // High 3 and Mid 1.
            ApplyThreshold(tmpStress.HighValue, true, 3, 2);
            ApplyThreshold(tmpStress.MidValue, true, 1, 1);

            collection.Add(counter);
            #endregion

            #region PVSBootRetryCount
            counter = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("PVSBootRetryCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 1;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // Mid 1 and High 11, with Mid configured first.
            ApplyThreshold(tmpStress.MidValue, true, 1, 1);
            ApplyThreshold(tmpStress.HighValue, true, 11, 2);

            collection.Add(counter);
            #endregion

            #region PVSUDPRetryCount
            counter = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("PVSUDPRetryCount");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 1;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // High 1001 and Mid 11.
            ApplyThreshold(tmpStress.HighValue, true, 1001, 2);
            ApplyThreshold(tmpStress.MidValue, true, 11, 1);

            collection.Add(counter);
            #endregion

            #region PVSFreeSpaceWriteCacheDrive
            // Percentage bar with the DriveSpaceCounterFormatter, scaled from 1 to 100. High gets
            // the smaller value.
            counter = new Client.CounterDescriptor("PVSFreeSpaceWriteCacheDrive");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 1;
            counter.PaintStyle.NumberFormat = @"#0\%";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.DriveSpaceCounterFormatter;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            // Both durations are set before the ApplyThreshold calls. Values those calls
            // write would replace anything they share with these lines.
            tmpStress.MidValue.DurationInSeconds = 30;
            tmpStress.HighValue.DurationInSeconds = 30;
            // High 16 with last argument 3. This is the only call in the method that passes 3
            // there; the others pass 0, 1 or 2. Mid gets 31 with 1.
            ApplyThreshold(tmpStress.HighValue, true, 16, 3);
            ApplyThreshold(tmpStress.MidValue, true, 31, 1);

            collection.Add(counter);
            #endregion

            #region PVSBootTime
            // FormatterName is set after tmpStress is read. Both statements still target the same
            // new counter, because counter was reassigned above.
            counter = new Client.CounterDescriptor("PVSBootTime");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 1;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.LabeledCounterFormatter;
            // High 71 and Mid 41, both true, using the three-argument form.
            ApplyThreshold(tmpStress.HighValue, true, 71);
            ApplyThreshold(tmpStress.MidValue, true, 41);

            collection.Add(counter);
            #endregion

            #region PVSTargetDeviceHealth
            // Sets no MaxScale, no NumberFormat and no levels. The severity basis is written
            // directly through counter.StressDescriptorEx.Default, and tmpStress is not
            // reassigned, so it still holds what was read for PVSBootTime.
            counter = new Client.CounterDescriptor("PVSTargetDeviceHealth");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MinScale = 1;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.ConfigurableSeverityLevelCounterFormatter;
            counter.StressDescriptorEx.Default.SeverityBy = CounterProperties.CurrentValue;

            collection.Add(counter);
            #endregion

            #region HomeDriveReadLatency
            // HomeDriveReadLatency and HomeDriveWriteLatency: a "#0 ms" graph with the tag
            // appended, High 1200 with true and Mid 500 with false.
            counter = new Client.CounterDescriptor("HomeDriveReadLatency");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0" + " ms";
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1200);
            ApplyThreshold(tmpStress.MidValue, false, 500);

            collection.Add(counter);
            #endregion

            #region HomeDriveWriteLatency
            // Same as HomeDriveReadLatency apart from the name.
            counter = new Client.CounterDescriptor("HomeDriveWriteLatency");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 10;
            counter.PaintStyle.NumberFormat = "#0" + " ms";
            counter.PaintStyle.AppendTagToDisplay = true;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1200);
            ApplyThreshold(tmpStress.MidValue, false, 500);

            collection.Add(counter);
            #endregion

            #region AvdRegistration
            // The helper receives the collection and the counter name, and no collection.Add
            // follows in this region. Only MidValue and HighValue of its return value are adjusted
            // here.
            var avdRegistration = CreateAzureAvdCounterDescriptor(collection, "AvdRegistration");
            ApplyThreshold(avdRegistration.MidValue, true, 2, 1);
            // High gets false with 0 and 0, while Mid gets true with 2 and 1.
            ApplyThreshold(avdRegistration.HighValue, false, 0, 0);
            
            #endregion

            #region AvdMediaOptimizationForTeams
            // Same level values as AvdRegistration.
            var AvdMediaOptimizationForTeams = CreateAzureAvdCounterDescriptor(collection, "AvdMediaOptimizationForTeams");
            ApplyThreshold(AvdMediaOptimizationForTeams.MidValue, true, 2, 1);
            ApplyThreshold(AvdMediaOptimizationForTeams.HighValue, false, 0, 0);

            #endregion

            #region AvdScreenCaptureProtection
            var AvdScreenCaptureProtection = CreateAzureAvdCounterDescriptor(collection, "AvdScreenCaptureProtection");
            // Mid uses 3 with last argument 0, unlike the 2-and-1 of the regions above; High again
            // gets false with zeros.
            ApplyThreshold(AvdScreenCaptureProtection.MidValue, true, 3, 0);
            ApplyThreshold(AvdScreenCaptureProtection.HighValue, false, 0, 0);
            #endregion

            #region AvdTeamsWebSocketServiceStatus
            var AvdTeamsWebSocketServiceStatus = CreateAzureAvdCounterDescriptor(collection, "AvdTeamsWebSocketServiceStatus");
            // Both levels pass true here: Mid 2 with 1 and High 3 with 2.
            ApplyThreshold(AvdTeamsWebSocketServiceStatus.MidValue, true, 2, 1);
            ApplyThreshold(AvdTeamsWebSocketServiceStatus.HighValue, true, 3, 2);
            #endregion

            #region AvdRdpShortpathForManagedNetworks
            var AvdRdpShortpathForManagedNetworks = CreateAzureAvdCounterDescriptor(collection, "AvdRdpShortpathForManagedNetworks");
            // The two shortpath regions call High before Mid. High gets false with zeros and Mid
            // gets true with 2 and 0.
            ApplyThreshold(AvdRdpShortpathForManagedNetworks.HighValue, false, 0, 0);
            ApplyThreshold(AvdRdpShortpathForManagedNetworks.MidValue, true, 2, 0);
            #endregion

            #region AvdRdpShortpathForPublicNetworks
            var AvdRdpShortpathForPublicNetworks = CreateAzureAvdCounterDescriptor(collection, "AvdRdpShortpathForPublicNetworks");
            // Same as AvdRdpShortpathForManagedNetworks apart from the name.
            ApplyThreshold(AvdRdpShortpathForPublicNetworks.HighValue, false, 0, 0);
            ApplyThreshold(AvdRdpShortpathForPublicNetworks.MidValue, true, 2, 0);
            #endregion

            #region FsLogixPercentSuccessfulDiskCompactionEvents
            // Percentage bar from 1 to 100 with the ReveresedCleanLabeledCounterFormatter. High
            // gets 33 and Mid 99, so the high level carries the lower number.
            counter = new Client.CounterDescriptor("FsLogixPercentSuccessfulDiskCompactionEvents");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 1;
            counter.PaintStyle.NumberFormat = @"#0\%";
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;

            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 33, 2);
            ApplyThreshold(tmpStress.MidValue, true, 99, 1);

            collection.Add(counter);
            #endregion

            #region FsLogixTotalDiskCompactionEvents
            // Count bar with MinScale 100 and an empty verbatim format. Both levels get false with
            // 0.
            counter = new Client.CounterDescriptor("FsLogixTotalDiskCompactionEvents");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = -17;
            counter.PaintStyle.MinScale = 100;
            counter.PaintStyle.NumberFormat = @"";

            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.MidValue, false, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0);

            collection.Add(counter);
            #endregion

            #region FsLogixService
            // From here each region calls AddFsLogixCounter with the collection, a name, a
            // formatter, a format string or null, and a number (1, 100 or -17). The result is
            // assigned to tmpStress, which then receives the two level calls. No Add follows in
            // these regions.
            tmpStress = AddFsLogixCounter(collection, "FsLogixService", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            // Mid 2 with last argument 1 and High 3 with last argument 2, the same pairing used by
            // FsLogixHealth below.
            ApplyThreshold(tmpStress.MidValue, true, 2, 1);
            ApplyThreshold(tmpStress.HighValue, true, 3, 2);
            #endregion

            #region FsLogixDiskCompactionState
            tmpStress = AddFsLogixCounter(collection, "FsLogixDiskCompactionState", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            // FsLogixDiskCompactionState and FsLogixDiskCompactionCompatibility enable only Mid,
            // at 2 with last argument 0. High gets false with zeros.
            ApplyThreshold(tmpStress.MidValue, true, 2, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixDiskCompactionCompatibility
            // Same level values as FsLogixDiskCompactionState.
            tmpStress = AddFsLogixCounter(collection, "FsLogixDiskCompactionCompatibility", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, true, 2, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixAverageMountTime
            // The three mount-time counters share the "#0.000 sec" format (1.5 shows as "1.500
            // sec") and the number -17. Mid is 30 with 1 and High 120 with 2.
            tmpStress = AddFsLogixCounter(collection, "FsLogixAverageMountTime", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17);
            ApplyThreshold(tmpStress.MidValue, true, 30, 1);
            ApplyThreshold(tmpStress.HighValue, true, 120, 2);
            #endregion

            #region FsLogixOfficeContainersAverageMountTime
            // Same as FsLogixAverageMountTime apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixOfficeContainersAverageMountTime", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17);
            ApplyThreshold(tmpStress.MidValue, true, 30, 1);
            ApplyThreshold(tmpStress.HighValue, true, 120, 2);
            #endregion

            #region FsLogixProfileContainersAverageMountTime
            // Same as FsLogixAverageMountTime apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixProfileContainersAverageMountTime", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17);
            ApplyThreshold(tmpStress.MidValue, true, 30, 1);
            ApplyThreshold(tmpStress.HighValue, true, 120, 2);
            #endregion

            #region FsLogixPercentageHealthyOfficeContainers
            // The three percentage counters use the reversed labeled formatter, the percent format
            // and 100. Mid 99 with 1 sits above High 33 with 2, matching
            // FsLogixPercentSuccessfulDiskCompactionEvents.
            tmpStress = AddFsLogixCounter(collection, "FsLogixPercentageHealthyOfficeContainers", Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100);
            ApplyThreshold(tmpStress.MidValue, true, 99, 1);
            ApplyThreshold(tmpStress.HighValue, true, 33, 2);
            #endregion

            #region FsLogixPercentageHealthyProfileContainers
            // Same as FsLogixPercentageHealthyOfficeContainers apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixPercentageHealthyProfileContainers", Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100);
            ApplyThreshold(tmpStress.MidValue, true, 99, 1);
            ApplyThreshold(tmpStress.HighValue, true, 33, 2);
            #endregion

            #region FsLogixPercentageEnforcedAppMaskingRules
            // Same as FsLogixPercentageHealthyOfficeContainers apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixPercentageEnforcedAppMaskingRules", Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100);
            ApplyThreshold(tmpStress.MidValue, true, 99, 1);
            ApplyThreshold(tmpStress.HighValue, true, 33, 2);
            #endregion

            #region FsLogixAppMaskingRules
            // The rule and container counts that follow pass null for the format and -17, and give
            // both levels false with zeros.
            tmpStress = AddFsLogixCounter(collection, "FsLogixAppMaskingRules", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixAppMaskingEnforcedRules
            // Same as FsLogixAppMaskingRules apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixAppMaskingEnforcedRules", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixContainerCount
            // Same as FsLogixAppMaskingRules apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixContainerCount", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixOfficeContainerCount
            // Same as FsLogixAppMaskingRules apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixOfficeContainerCount", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixProfileContainerCount
            // Same as FsLogixAppMaskingRules apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixProfileContainerCount", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixOfficeContainer
            // FsLogixOfficeContainer and FsLogixProfileContainer enable only Mid, at 2 with 0, as
            // the compaction-state counters do.
            tmpStress = AddFsLogixCounter(collection, "FsLogixOfficeContainer", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, true, 2, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixProfileContainer
            // Same as FsLogixOfficeContainer apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixProfileContainer", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, true, 2, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixState
            // FsLogixState and FsLogixAppMaskingHealth are the reverse of the pattern above: Mid
            // gets false with zeros and High gets true with 2 and 2.
            tmpStress = AddFsLogixCounter(collection, "FsLogixState", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, true, 2, 2);
            #endregion

            #region FsLogixHealth
            // Same level values as FsLogixService: Mid 2 with 1 and High 3 with 2.
            tmpStress = AddFsLogixCounter(collection, "FsLogixHealth", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, true, 2, 1);
            ApplyThreshold(tmpStress.HighValue, true, 3, 2);
            #endregion

            #region FsLogixAppMaskingHealth
            // Same as FsLogixState apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixAppMaskingHealth", Client.CounterFormmaterName.CleanLabeledCounterFormatter, null, 1);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, true, 2, 2);
            #endregion

            #region FsLogixTotalContainerSize
            // The six size counters use the "Bytes" format and -17. Both levels get false with
            // zeros.
            tmpStress = AddFsLogixCounter(collection, "FsLogixTotalContainerSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixTotalOverProvisionedSize
            // Same as FsLogixTotalContainerSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixTotalOverProvisionedSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixTotalOfficeContainerSize
            // Same as FsLogixTotalContainerSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixTotalOfficeContainerSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixTotalProfileContainerSize
            // Same as FsLogixTotalContainerSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixTotalProfileContainerSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixOfficeContainerMaximumSize
            // Same as FsLogixTotalContainerSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixOfficeContainerMaximumSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixProfileContainerMaximumSize
            // Same as FsLogixTotalContainerSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixProfileContainerMaximumSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixProfileLogSize
            // The two log-size counters pass 1 instead of -17 and otherwise match the size
            // counters above.
            tmpStress = AddFsLogixCounter(collection, "FsLogixProfileLogSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", 1);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region FsLogixOfficeLogSize
            // Same as FsLogixProfileLogSize apart from the name.
            tmpStress = AddFsLogixCounter(collection, "FsLogixOfficeLogSize", Client.CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", 1);
            ApplyThreshold(tmpStress.MidValue, false, 0, 0);
            ApplyThreshold(tmpStress.HighValue, false, 0, 0);
            #endregion

            #region CtxConnectorServiceStatus
            // Bar scaled 0 to 100 with the TagOnlyFormat formatter and no NumberFormat. High gets
            // true with 1 and Mid false with 0.
            counter = new Client.CounterDescriptor("CtxConnectorServiceStatus");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 100;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = Client.CounterFormmaterName.TagOnlyFormat;
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1);
            ApplyThreshold(tmpStress.MidValue, false, 0);

            collection.Add(counter);
            #endregion

            #region CtxConnectorStoppedServices
            // Scaled 0 to 1 with an empty format. It has the same High 1 and Mid 0 calls as
            // CtxConnectorServiceStatus.
            counter = new Client.CounterDescriptor("CtxConnectorStoppedServices");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.NumberFormat = "";
            tmpStress = counter.StressDescriptorEx.Default;
            tmpStress.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(tmpStress.HighValue, true, 1);
            ApplyThreshold(tmpStress.MidValue, false, 0);

            collection.Add(counter);
            #endregion

            // Returns the collection with every explicitly added counter, together with whatever
            // the two helpers placed in it.
            return collection;
        }
    }
}
