using System.Windows.Forms;

using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;

using ZalriVio.Common.Enums;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds the default descriptor for every monitored counter and returns them in one
        /// collection. Each block fills in a single new descriptor and then adds it, so the order
        /// of the blocks is the order of the collection. Within a block, later assignments to the
        /// same threshold replace earlier ones.
        /// </summary>
        private CounterDescriptorCollection BuildCounterDescriptors6()
        {
            var defs = new CounterDescriptorCollection();
            // One variable is reused for every block. Each block must start with a new
            // CounterDescriptor, or its settings would overwrite the previous counter, which is
            // already in the collection.
            CounterDescriptor cd = null;

            cd = new CounterDescriptor("CPU");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0\%";
            // The stress descriptor is taken from the descriptor, so thresholds written through
            // csd land on this counter. csd must be reassigned in every block that sets
            // thresholds.
            CounterStressDescriptor csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 80;
            csd.HighValue.Threshold = 95;
            defs.Add(cd);

            cd = new CounterDescriptor("SessionDisconnectRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            // DisableThresholds has to run first, because the lines after it turn the high
            // threshold back on. Run in the other order, it would switch that threshold off again.
            csd.DisableThresholds();
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 5;
            csd.HighValue.LoadValue = 0;
            csd.MidValue.Enabled = false;
            csd.MidValue.Threshold = 1;
            csd.MidValue.LoadValue = 0;
            defs.Add(cd);

            cd = new CounterDescriptor("PageFaultsPerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 2000;
            cd.PaintStyle.NumberFormat = "#0";
            csd = cd.StressDescriptorEx.Default;
            // Both levels share the value 1000 and differ only in how long it must hold: 10
            // seconds for the warning and 30 seconds for the critical.
            csd.MidValue.Threshold = 1000;
            csd.MidValue.DurationInSeconds = 10;
            csd.HighValue.Threshold = 1000;
            csd.HighValue.DurationInSeconds = 30;
            defs.Add(cd);

            cd = new CounterDescriptor("AvgDiskReadPerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0";
            cd.PaintStyle.FormatterName = CounterFormmaterName.TimeSpanCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 15;
            csd.MidValue.DurationInSeconds = 30;
            csd.HighValue.Threshold = 20;
            csd.HighValue.DurationInSeconds = 30;
            defs.Add(cd);

            cd = new CounterDescriptor("NonPagedPoolMemory");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -15;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "Bytes";
            // Threshold edits for this counter are scaled by MemorySize.MEGA, so the editor works
            // in megabytes while the stored values stay in raw units.
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.AverageInHistory;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("DiskReadsPerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0.#";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.AverageInHistory; //The graoh gets messed when we get up and down and we revert to 'initializing..'
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("DiskWritesPerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0.#";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.AverageInHistory; //The graoh gets messed when we get up and down and we revert to 'initializing..'
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("DiskTransfersPerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0.#";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.AverageInHistory; //The graoh gets messed when we get up and down and we revert to 'initializing..'
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("AvgDiskWritePerSec");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0";
            cd.PaintStyle.FormatterName = CounterFormmaterName.TimeSpanCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 15;
            csd.MidValue.DurationInSeconds = 30;
            csd.HighValue.Threshold = 20;
            csd.HighValue.DurationInSeconds = 30;
            defs.Add(cd);

            cd = new CounterDescriptor("NetSentData");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 100, 0);
            ApplyThreshold(csd.MidValue, false, 10, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("NetReceivedData");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 100, 0);
            ApplyThreshold(csd.MidValue, false, 10, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("NetTotalData");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 100, 0);
            ApplyThreshold(csd.MidValue, false, 10, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("MinSpaceDrive");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            // Every drive-space scale and threshold here is a multiple of ByteUnitScale, which
            // keeps it in the same unit as the raw byte counter.
            cd.PaintStyle.MinScale = 10 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            // These direct threshold assignments are followed by ApplyThreshold with literal
            // values, and those calls run last. The literals are 200 and 500 binary megabytes, for
            // example 200 × 1024 × 1024 = 209715200. Keep both forms in step when changing a
            // level.
            csd.MidValue.Threshold = 500 * ByteUnitScale;
            // The critical level is below the warning level because this counter measures free
            // space, so a smaller value is worse.
            csd.HighValue.Threshold = 200 * ByteUnitScale;
            // The last argument is 2 for the critical level and 1 for the warning level, which
            // matches the LoadValue pairing used by the GPU counters.
            ApplyThreshold(csd.HighValue, true, 209715200, 2);
            ApplyThreshold(csd.MidValue, true, 524288000, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("TopCitrixlicenseutilization");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.FormatterName = CounterFormmaterName.LabeledCounterFormatter;
            // TresholdExplicitLimit caps the threshold for this counter at 1000, even though the
            // scale is in percent.
            cd.TresholdExplicitLimit = 1000;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 95;
            csd.HighValue.Threshold = 100;
            defs.Add(cd);

            cd = new CounterDescriptor("SystemDriveFreeSpace");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            // Same layout as MinSpaceDrive. The ApplyThreshold calls below take precedence with
            // 200 and 500 binary megabytes, that is 209715200 and 524288000 bytes.
            csd.MidValue.Threshold = 500 * ByteUnitScale;
            csd.HighValue.Threshold = 200 * ByteUnitScale;
            ApplyThreshold(csd.HighValue, true, 209715200, 2);
            ApplyThreshold(csd.MidValue, true, 524288000, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("MaxSpaceDrive");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10 * ByteUnitScale;
            cd.PaintStyle.NumberFormat = "Bytes";
            cd.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("MemoryInUse");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 70;
            csd.HighValue.Threshold = 80;
            defs.Add(cd);

            cd = new CounterDescriptor("AvgDiskQueue");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 4;
            cd.PaintStyle.NumberFormat = "#0.#";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 1;
            csd.HighValue.Threshold = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("oErrorRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 2, 0);
            ApplyThreshold(csd.MidValue, false, 1, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("oWarningRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, true, 2, 0);
            ApplyThreshold(csd.MidValue, false, 1, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("oActiveSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            // -0 is the same integer as 0 in C#, so these session counters share the maximum scale
            // that TotalSessions sets explicitly.
            cd.PaintStyle.MaxScale = -0;
            cd.PaintStyle.MinScale = 5;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("oIdleSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -0;
            cd.PaintStyle.MinScale = 5;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("oDisconnectedSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -0;
            cd.PaintStyle.MinScale = 5;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("oOtherSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -0;
            cd.PaintStyle.MinScale = 5;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("oUserSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            // The order differs from the other session counters: the maximum is 5 and the minimum
            // is 0, not the other way round.
            cd.PaintStyle.MaxScale = 5;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("TotalSessions");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 0;
            cd.PaintStyle.MinScale = 5;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("DNSRegisteredIPs");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.FormatterName = CounterFormmaterName.RatioCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            // The critical threshold is 0 and the warning is off, so the only enabled level sits
            // at zero registered addresses.
            ApplyThreshold(csd.HighValue, true, 0, 0);
            ApplyThreshold(csd.MidValue, false, 1, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("ServerLoad");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            // HighValue is switched back on after DisableThresholds, so only the critical level at
            // 10000 stays active.
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 10000;
            defs.Add(cd);

            cd = new CounterDescriptor("TotalProcesses");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("AvgProcessorLength");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 5;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 5;
            csd.MidValue.DurationInSeconds = 300;
            csd.HighValue.Threshold = 10;
            csd.HighValue.DurationInSeconds = 600;
            defs.Add(cd);

            cd = new CounterDescriptor("PagingFile");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 40;
            csd.HighValue.Threshold = 70;
            defs.Add(cd);

            cd = new CounterDescriptor("DiskTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 70; //70 % of diskTime reached
            csd.MidValue.LoadValue = 0;
            csd.MidValue.DurationInSeconds = 30;
            csd.HighValue.Threshold = 90; //90 % of diskTime reached
            csd.HighValue.LoadValue = 0;
            csd.HighValue.DurationInSeconds = 30;
            defs.Add(cd);

            cd = new CounterDescriptor("AppResolusionTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("DataStoreConnectionFailure");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 5;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 100, 0);
            ApplyThreshold(csd.MidValue, true, 10, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("BusyXMLThreadsCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 10;
            csd.HighValue.Threshold = 16;
            defs.Add(cd);

            cd = new CounterDescriptor("ResolutionQueueReadyCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Enabled = false;
            csd.HighValue.Threshold = 1;
            defs.Add(cd);

            cd = new CounterDescriptor("QueueReadyCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Enabled = false;
            csd.HighValue.Threshold = 1;
            defs.Add(cd);

            cd = new CounterDescriptor("LicenseConnectionFailure");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 1;
            // The warning fires at 1 and the critical only at 1440, which leaves a wide band
            // between the two levels.
            csd.HighValue.Threshold = 1440;
            defs.Add(cd);

            cd = new CounterDescriptor("LicenseLastCheckoutTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 2000;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 2000;
            csd.HighValue.Threshold = 5000;
            defs.Add(cd);

            cd = new CounterDescriptor("AvgTransactionTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = @"#0 sec";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 2, 0);
            ApplyThreshold(csd.MidValue, false, 1, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("DBConnected");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Enabled = false;
            // This counter is scaled from 1 to 1, and its only active level is critical at 0, so a
            // value of 0 is the one that alarms.
            csd.HighValue.Threshold = 0;
            defs.Add(cd);

            cd = new CounterDescriptor("DBTransactionsErrorRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Enabled = false;
            csd.HighValue.Threshold = 1;
            defs.Add(cd);

            cd = new CounterDescriptor("ASPRequestQueued");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 2, 0);
            ApplyThreshold(csd.MidValue, false, 1, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("ASPRequestRejected");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Enabled = false;   //Disable orange
            csd.HighValue.Threshold = 1;
            defs.Add(cd);

            cd = new CounterDescriptor("CSGConnections");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("XenAppPubAppCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.DisableThresholds();
            defs.Add(cd);

            cd = new CounterDescriptor("LogonDurationAvg");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 60;
            cd.PaintStyle.NumberFormat = @"#0 sec";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 30;
            csd.HighValue.Threshold = 60;
            defs.Add(cd);

            cd = new CounterDescriptor("PVSRamCacheUsgae");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 50;
            cd.PaintStyle.NumberFormat = "Bytes";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.AverageInHistory;
            // After DisableThresholds, both ApplyThreshold calls pass false. The byte levels
            // (480000000 and 420000000) are kept, but the counter raises no stress by default.
            csd.DisableThresholds();
            ApplyThreshold(csd.HighValue, false, 480000000, 0);
            ApplyThreshold(csd.MidValue, false, 420000000, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("AppLoadTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            // The scale ends at 10 seconds while the warning starts at 10 and the critical at 20,
            // so both levels lie at or past the top of the bar.
            cd.PaintStyle.MaxScale = 10;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0.0 sec";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 10;
            csd.MidValue.LoadValue = 0;
            csd.HighValue.Threshold = 20;
            csd.HighValue.LoadValue = 0;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUFrameBufferUsage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 70;
            // LoadValue marks the level: 1 for the warning and 2 for the critical. The GPU and
            // FSLogix state counters below follow the same pairing.
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 90;
            csd.HighValue.LoadValue = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUMemoryUsage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 70;
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 90;
            csd.HighValue.LoadValue = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUUsage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 70;
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 90;
            csd.HighValue.LoadValue = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUVideoDecoderUsage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 70;
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 90;
            csd.HighValue.LoadValue = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUVideoEncoderUsage");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"#0\%";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 70;
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 90;
            csd.HighValue.LoadValue = 2;
            defs.Add(cd);

            cd = new CounterDescriptor("GPUAvailableMemory");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = @"Bytes";
            // The literals passed to ApplyThreshold are 100 and 200 binary megabytes (104857600
            // and 209715200 bytes). They run after the direct assignments, so they decide the
            // final values. Less available memory is worse, which is why the critical level is the
            // smaller one.
            cd.EditTresholdFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 200 * ByteUnitScale;
            csd.MidValue.LoadValue = 1;
            csd.HighValue.Threshold = 100 * ByteUnitScale;
            csd.HighValue.LoadValue = 2;
            ApplyThreshold(csd.HighValue, true, 104857600, 2);
            ApplyThreshold(csd.MidValue, true, 209715200, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("TotalWriteRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0 KB/s";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("TotalReadRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0 KB/s";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1000, 0);
            ApplyThreshold(csd.MidValue, false, 100, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("CPUSpeed");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 3500;
            cd.PaintStyle.MinScale = 500;
            cd.PaintStyle.NumberFormat = @"##,# MHz";
            csd = cd.StressDescriptorEx.Default;
            csd.DisableThresholds();
            // The warning level is set to 2001, above the critical level of 1800, so a lower clock
            // speed counts as worse. The warning is passed false and so stays off.
            ApplyThreshold(csd.HighValue, true, 1800, 0);
            ApplyThreshold(csd.MidValue, false, 2001, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("NetERRIn");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 5;
            csd.MidValue.Enabled = true;
            csd.MidValue.DurationInSeconds = 10;
            // Only the warning carries a 10-second duration. The critical level at 20 keeps its
            // default duration and time unit.
            csd.MidValue.TimeUnits = TimeUnits.Seconds;
            csd.HighValue.Threshold = 20;
            defs.Add(cd);

            cd = new CounterDescriptor("NetERROut");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.Threshold = 5;
            csd.MidValue.Enabled = true;
            csd.MidValue.DurationInSeconds = 10;
            csd.MidValue.TimeUnits = TimeUnits.Seconds;
            csd.HighValue.Threshold = 20;
            defs.Add(cd);

            cd = new CounterDescriptor("UptimeInDays");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 50;
            cd.PaintStyle.MinScale = 6;
            cd.PaintStyle.FormatterName = CounterFormmaterName.DaysCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("AvgUserInputDelay");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.NumberFormat = @"#0 ms";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 400;
            csd.MidValue.LoadValue = 1;
            // The thresholds are in milliseconds, to match the "ms" format. TimeUnits.Seconds
            // applies only to the duration part.
            csd.MidValue.TimeUnits = TimeUnits.Seconds;
            csd.HighValue.Threshold = 2000;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.TimeUnits = TimeUnits.Seconds;
            // SeverityBy is set after the thresholds here. Unlike the other properties, its
            // position in the block does not change the result.
            csd.SeverityBy = CounterProperties.CurrentValue;
			defs.Add(cd);

            cd = new CounterDescriptor("MaxUserInputDelay");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.NumberFormat = @"#0 ms";
            csd = cd.StressDescriptorEx.Default;
            csd.MidValue.Threshold = 400;
            csd.MidValue.LoadValue = 1;
            csd.MidValue.TimeUnits = TimeUnits.Seconds;
            csd.HighValue.Threshold = 2000;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.TimeUnits = TimeUnits.Seconds;
            csd.SeverityBy = CounterProperties.CurrentValue;
            defs.Add(cd);

            cd = new CounterDescriptor("XDeskDesktopServiceState");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			// IgnoreMaxInHistory keeps the 0 to 1 state scale fixed when history is drawn, while
			// the thresholds at 2 and 3 sit outside that range.
			cd.PaintStyle.IgnoreMaxInHistory = true;
			csd = cd.StressDescriptorEx.Default;
			csd.SeverityBy = CounterProperties.CurrentValue;
            // The state values are coded so that 2 raises a warning (level 1) and 3 raises
            // critical (level 2).
            ApplyThreshold(csd.MidValue, true, 2, 1);
            ApplyThreshold(csd.HighValue, true, 3, 2);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSServerReconnectCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 1;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 3, 2);
            ApplyThreshold(csd.MidValue, true, 1, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSBootRetryCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 1;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.MidValue, true, 1, 1);
            ApplyThreshold(csd.HighValue, true, 11, 2);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSUDPRetryCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 1;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1001, 2);
            ApplyThreshold(csd.MidValue, true, 11, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSFreeSpaceWriteCacheDrive");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.FormatterName = CounterFormmaterName.DriveSpaceCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            csd.MidValue.DurationInSeconds = 30;
            csd.HighValue.DurationInSeconds = 30;
            // This counter is a percentage of free space, so 16 and below is critical (level 3)
            // and 31 and below is a warning.
            ApplyThreshold(csd.HighValue, true, 16, 3);
            ApplyThreshold(csd.MidValue, true, 31, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSBootTime");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 1;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            cd.PaintStyle.FormatterName = CounterFormmaterName.LabeledCounterFormatter;
            // Both levels pass 0 as the last argument, unlike the other PVS counters, which pass 1
            // and 2.
            ApplyThreshold(csd.HighValue, true, 71, 0);
            ApplyThreshold(csd.MidValue, true, 41, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("PVSTargetDeviceHealth");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.FormatterName = CounterFormmaterName.ConfigurableSeverityLevelCounterFormatter;
            // This block sets the stress descriptor directly and never reassigns csd. After this
            // line, csd still refers to the previous counter's descriptor, so it must be
            // reassigned before further use.
            cd.StressDescriptorEx.Default.SeverityBy = CounterProperties.CurrentValue;
            defs.Add(cd);

            cd = new CounterDescriptor("HomeDriveReadLatency");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0 ms";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1200, 0);
            ApplyThreshold(csd.MidValue, false, 500, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("HomeDriveWriteLatency");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 10;
            cd.PaintStyle.NumberFormat = "#0 ms";
            cd.PaintStyle.AppendTagToDisplay = true;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1200, 0);
            ApplyThreshold(csd.MidValue, false, 500, 0);
            defs.Add(cd);

            // The collection is passed by ref and no defs.Add follows, so the helper adds the
            // descriptor itself and returns its stress descriptor for the thresholds below.
            CounterStressDescriptor currentStressDescriptor = CreateLabeledCounter("AvdRegistration", ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 1);
            // Passing false with 0 leaves this counter with only the warning level enabled.
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);
            currentStressDescriptor = CreateLabeledCounter("AvdMediaOptimizationForTeams", ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);
            currentStressDescriptor = CreateLabeledCounter("AvdScreenCaptureProtection", ref defs);
            // The last argument is 0 here, unlike the sibling counters that pass 1 for the warning
            // level.
            ApplyThreshold(currentStressDescriptor.MidValue, true, 3, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);
            currentStressDescriptor = CreateLabeledCounter("AvdTeamsWebSocketServiceStatus", ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 3, 2);
            currentStressDescriptor = CreateLabeledCounter("AvdRdpShortpathForManagedNetworks", ref defs);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);
            currentStressDescriptor = CreateLabeledCounter("AvdRdpShortpathForPublicNetworks", ref defs);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);

            cd = new CounterDescriptor("FsLogixPercentSuccessfulDiskCompactionEvents");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 1;
            cd.PaintStyle.NumberFormat = @"#0\%";
            cd.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 33, 2);
            ApplyThreshold(csd.MidValue, true, 99, 1);
            defs.Add(cd);

            cd = new CounterDescriptor("FsLogixTotalDiskCompactionEvents");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = -17;
            cd.PaintStyle.MinScale = 100;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.MidValue, false, 0, 0);
            ApplyThreshold(csd.HighValue, false, 0, 0);
            defs.Add(cd);

            // The third argument is the number format, and null leaves it unset. The fourth
            // argument is the scale value passed to the helper: 1 for state flags, 100 for
            // percentages, and -17 as used elsewhere in this file.
            currentStressDescriptor = CreateFormattedCounter("FsLogixService", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 3, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixDiskCompactionState", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixDiskCompactionCompatibility", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixAverageMountTime", CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 30, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 120, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixOfficeContainersAverageMountTime", CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 30, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 120, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixProfileContainersAverageMountTime", CounterFormmaterName.CleanLabeledCounterFormatter, "#0.000 sec", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 30, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 120, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixPercentageHealthyOfficeContainers", CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 99, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 33, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixPercentageHealthyProfileContainers", CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 99, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 33, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixPercentageEnforcedAppMaskingRules", CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, @"#0\%", 100, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 99, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 33, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixAppMaskingRules", CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixAppMaskingEnforcedRules", CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixContainerCount", CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixOfficeContainerCount", CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixProfileContainerCount", CounterFormmaterName.CleanLabeledCounterFormatter, null, -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixOfficeContainer", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixProfileContainer", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixState", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            // Only the critical level is active: the value 2 maps straight to level 2, with no
            // warning in between.
            ApplyThreshold(currentStressDescriptor.HighValue, true, 2, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixHealth", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 3, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixAppMaskingHealth", CounterFormmaterName.CleanLabeledCounterFormatter, null, 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, true, 2, 2);

            currentStressDescriptor = CreateFormattedCounter("FsLogixTotalContainerSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixTotalOverProvisionedSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixTotalOfficeContainerSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixTotalProfileContainerSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixOfficeContainerMaximumSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixProfileContainerMaximumSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", -17, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            // The log-size counters pass 1 as the scale value, unlike the container-size counters,
            // which pass -17.
            currentStressDescriptor = CreateFormattedCounter("FsLogixProfileLogSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            currentStressDescriptor = CreateFormattedCounter("FsLogixOfficeLogSize", CounterFormmaterName.CleanLabeledCounterFormatter, "Bytes", 1, ref defs);
            ApplyThreshold(currentStressDescriptor.MidValue, false, 0, 0);
            ApplyThreshold(currentStressDescriptor.HighValue, false, 0, 0);

            cd = new CounterDescriptor("CtxConnectorServiceStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            // TagOnlyFormat shows only the tag, so the 0 to 100 scale affects the bar and not the
            // displayed text.
            cd.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            // The critical level is active at 1 and the warning is off.
            ApplyThreshold(csd.HighValue, true, 1, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            defs.Add(cd);

            cd = new CounterDescriptor("CtxConnectorStoppedServices");
            cd.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            cd.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.CurrentValue;
            ApplyThreshold(csd.HighValue, true, 1, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            defs.Add(cd);

            return defs;
        }
    }
}
