using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {

        /// <summary>
        /// Builds the display and severity settings for the connection-server, session and gateway
        /// counters. Each counter gets its own CounterDescriptor, and stressDescriptor is
        /// reassigned from that descriptor's StressDescriptorEx.Default before it is configured, so
        /// settings never carry over from the previous counter.
        /// </summary>
        private CounterDescriptorCollection CreateHzCounters()
        {
            var descriptions = new CounterDescriptorCollection();

            CounterDescriptor tmp_description;
            CounterStressDescriptor stressDescriptor;

            //#region Connection servers

            tmp_description = new CounterDescriptor("HzHealthyConnectionServersPercent");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            // The backslash escapes the percent sign, so .NET prints it as a literal and does not
            // multiply by 100. A value of 95 shows as "95%", not "9500%".
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            // For this healthy-percentage counter the high threshold (90) is set below the mid
            // threshold (95), so the two levels are ordered for a value that falls. Keep high
            // below mid when tuning them; the gateway counters further down use the opposite
            // order.
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            stressDescriptor.MidValue.Threshold = 95;
            stressDescriptor.MidValue.LoadValue = (int)eLoadLevel.medium;
            // The default TimeUnits is assigned to both levels on purpose, so a threshold is not
            // tied to any time window beyond the type's default.
            stressDescriptor.MidValue.TimeUnits = default(TimeUnits);
            stressDescriptor.MidValue.Enabled = true;
            stressDescriptor.HighValue.Threshold = 90;
            stressDescriptor.HighValue.LoadValue = (int)eLoadLevel.high;
            stressDescriptor.HighValue.TimeUnits = default(TimeUnits);
            stressDescriptor.HighValue.Enabled = true;
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzConnectionServers");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MinScale = 1;
            // The comma between digit placeholders turns on group separators: 12345 shows as
            // "12,345" and 0 shows as "0" because of the trailing 0 placeholder.
            tmp_description.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            // Raw counts carry no warning or critical level; they are shown for context only.
            stressDescriptor.DisableThresholds();
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzHealthyConnectionServers");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MinScale = 1;
            tmp_description.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            stressDescriptor.DisableThresholds();
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzTotalConnections");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MinScale = 1;
            tmp_description.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            stressDescriptor.DisableThresholds();
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzMaxConnectionCount");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MinScale = 1;
            tmp_description.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            stressDescriptor.DisableThresholds();
            descriptions.Add(tmp_description);

            //#endregion Connection servers

            //#region Sessions

            //#region XD Sessions

            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "XdLowStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "XdMedStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "XdHighStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "XdCriticalStressedSessions"));

            //#endregion XD Sessions

            //#region Horizon Sessions

            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "HzLowStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "HzMedStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "HzHighStressedSessions"));
            descriptions.Add(CreateStressedSessionCounter(stressDescriptor, "HzCriticalStressedSessions"));

            //#endregion Horizon Sessions

            //#endregion Sessions

            //#region UAG

            tmp_description = new CounterDescriptor("HzUagCpuLoadAvg");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            // The gateway averages rise with load, so here high (95) sits above mid (80), the
            // reverse of the healthy-percentage counter. The high level is applied before the mid
            // level, and that order is repeated for every gateway counter below.
            ApplyThreshold(stressDescriptor.HighValue, true, 95, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzUagUsedDiskSpaceAvg");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(stressDescriptor.HighValue, true, 95, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzUagBlastSessionCapacityAvg");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(stressDescriptor.HighValue, true, 95, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzUagPCoIPSessionCapacityAvg");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(stressDescriptor.HighValue, true, 95, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("HzUagMemoryUtilizationPercentAvg");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(stressDescriptor.HighValue, true, 95, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, true, 80, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            //#endregion UAG

            return descriptions;
        }

        /// <summary>
        /// Builds one stress-level session counter shown as a stepped percentage. Every call
        /// creates a new descriptor, so the XD and Horizon counters share no state with each other.
        /// </summary>
        private CounterDescriptor CreateStressedSessionCounter(CounterStressDescriptor stressDescriptor, string name)
        {
            CounterDescriptor tmp_description = new CounterDescriptor(name)
            {
                PaintStyle = {
                    DisplayType = eCounterDisplayType.Stepped,
                    DisplayBy = CounterProperties.DisplayIntValue,
                    MaxScale = 100,
                    MinScale = 100,
                    NumberFormat = "#0\\%"
                }
            };
            stressDescriptor = tmp_description.StressDescriptorEx.Default;
            // Both levels are turned off with a threshold of 0, so session stress counts are
            // displayed but never colored as medium or high.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, (int)eLoadLevel.high);
            ApplyThreshold(stressDescriptor.MidValue, false, 0, (int)eLoadLevel.medium);
            return tmp_description;
        }

        /// <summary>
        /// Builds the hosted-desktop counters: the available-to-published ratio, the published and
        /// available counts, and the application status.
        /// </summary>
        private CounterDescriptorCollection CreateAvdCounters()
        {
            var descriptions = new CounterDescriptorCollection();

            CounterDescriptor tmp_description;
            CounterStressDescriptor tmp_stressDescriptor;

            //#region RDSH

            tmp_stressDescriptor = AddPercentageCounter(descriptions, "AvdAvailablePublishedRatio", eCounterDisplayType.Bar);
            // Mid is enabled at 99 and high at 33, so even a small drop in the ratio raises a
            // warning and a deep drop raises the high level.
            ApplyThreshold(tmp_stressDescriptor.HighValue, true, 33, (int)eLoadLevel.high);
            ApplyThreshold(tmp_stressDescriptor.MidValue, true, 99, (int)eLoadLevel.medium);

            var xxx_AvdPublishedOnCount = AddCountCounter(descriptions, "AvdPublishedOnCount", eCounterDisplayType.Stepped);
            var xxx_AvdAvailableOnCount = AddCountCounter(descriptions, "AvdAvailableOnCount", eCounterDisplayType.Stepped);

            // t) Farm Status
            tmp_description = new CounterDescriptor("ApplicationStatus");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            // This is set together with a fixed MaxScale of 1, as it is in AddScaledCounter
            // whenever a max is supplied.
            tmp_description.PaintStyle.IgnoreMaxInHistory = true;
            // The labeled formatter displays the status value as a label instead of a plain
            // number.
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            descriptions.Add(tmp_description);
            CounterStressDescriptor tmp_stressDescriptor4 = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor4.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor4.HighValue, true, 2, (int)eLoadLevel.high);
            // The mid level is disabled, so this status has a single alert level: high at
            // threshold 2.
            ApplyThreshold(tmp_stressDescriptor4.MidValue, false, 0, (int)eLoadLevel.notGarvidex);

            //#endregion RDSH
            return descriptions;
        }
        /// <summary>
        /// Adds a stepped integer counter that never raises a severity. When min or max is null,
        /// the PaintStyle keeps its default for that bound. IgnoreMaxInHistory is set only when a
        /// max is given.
        /// </summary>
        private void AddScaledCounter(CounterDescriptorCollection descriptions, string name, uint? min = null, uint? max = null)
        {
            CounterDescriptor tmp_description;
            CounterStressDescriptor tmp_stressDescriptor;
            tmp_description = new CounterDescriptor(name);
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            if (min.HasValue)
                tmp_description.PaintStyle.MinScale = min.Value;
            if (max.HasValue)
            {
                tmp_description.PaintStyle.MaxScale = max.Value;
                tmp_description.PaintStyle.IgnoreMaxInHistory = true;
            }
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            tmp_stressDescriptor.HighValue.LoadValue = 0;
            tmp_stressDescriptor.MidValue.LoadValue = 0;
            // Both levels end disabled with load notGarvidex, so the cost counters built here are
            // display-only.
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 0, (int)eLoadLevel.notGarvidex);
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.notGarvidex);

            descriptions.Add(tmp_description);
        }

        /// <summary>
        /// Builds the cloud cost, virtual machine state, health-check and session counters.
        /// </summary>
        private CounterDescriptorCollection CreateAzureCounters()
        {
            var descriptions = new CounterDescriptorCollection();
            // The group holds the same collection instance as descriptions, so counters registered
            // through counterGroup by CreateRankedCounter end up in the returned collection.
            var counterGroup = new AzureCounterGroup { Counters = descriptions };

            // No min or max is passed, so the cost counters keep the default scale bounds.
            AddScaledCounter(descriptions, "AzureTotalComputeCost");
            AddScaledCounter(descriptions, "AzureTotalMachineCost");
            AddScaledCounter(descriptions, "AzureTotalDisksCost");
            AddScaledCounter(descriptions, "AzureTotalDataDisksCost");
            AddScaledCounter(descriptions, "AzureTotalOsDiskCost");
            AddScaledCounter(descriptions, "AzureInterContinentalBandwidthCost");
            AddScaledCounter(descriptions, "AzureInterRegionBandwidthCost");
            AddScaledCounter(descriptions, "AzureGlobalNetworkRoutingBandwidthIngressCost");
            AddScaledCounter(descriptions, "AzureGlobalNetworkRoutingBandwidthEgressCost");
            AddScaledCounter(descriptions, "AzureTotalBandwidthCost");

            CounterDescriptor tmp_description;
            CounterStressDescriptor tmp_stressDescriptor;

            tmp_description = new CounterDescriptor("AzureProvState");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.IgnoreMaxInHistory = true;
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            // Thresholds are set directly here without enabling them, unlike the connection-server
            // counter. Both levels carry load notGarvidex.
            tmp_stressDescriptor.HighValue.Threshold = 3;
            tmp_stressDescriptor.HighValue.LoadValue = (int)eLoadLevel.notGarvidex;
            tmp_stressDescriptor.MidValue.Threshold = 2;
            tmp_stressDescriptor.MidValue.LoadValue = (int)eLoadLevel.notGarvidex;
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AzureBootDiagnosticState");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            // Both levels are disabled and map to medium, so these on/off settings are shown as
            // labels without raising an alert.
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 1, (int)eLoadLevel.medium);
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AzurePowerState");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            // The threshold-calculation factor is set only on this counter. It uses the reversed
            // labeled formatter, and its thresholds (high 1, mid 6) are enabled.
            tmp_description.ValueForThresholdCalculationFactor = 10;
            tmp_description.PaintStyle.IgnoreMaxInHistory = true;
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.HighValue, true, 1, (int)eLoadLevel.high);
            ApplyThreshold(tmp_stressDescriptor.MidValue, true, 6, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AzureWinAutoUpdates");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 1, (int)eLoadLevel.medium);
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AzureAgentProvEnabled");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 1;
            tmp_description.PaintStyle.MinScale = 0;
            tmp_description.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 1, (int)eLoadLevel.medium);
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.medium);
            descriptions.Add(tmp_description);


            tmp_description = new CounterDescriptor("AvdMachineHealthCheckPercentage");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Stepped;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = 100;
            tmp_description.PaintStyle.MinScale = 1;
            tmp_description.PaintStyle.NumberFormat = "#0\\%";
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            // The health-check percentage falls as machines fail, so mid (66) sits above high
            // (33). Both levels are passed as disabled.
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 66, (int)eLoadLevel.medium);
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 33, (int)eLoadLevel.high);
            descriptions.Add(tmp_description);


            // Each ranked counter is registered through counterGroup, and the call returns its
            // stress descriptor so that thresholds can be adjusted afterward, as is done for
            // AvdState and AvdDrainMode.
            var xxx_AvdAgentLastUpdateResult = CreateRankedCounter("AvdAgentLastUpdateResult", ref counterGroup);
            var xxx_AvdDomainJoinedHealthCheckResult = CreateRankedCounter("AvdDomainJoinedHealthCheckResult", ref counterGroup);
            var xxx_AvdSxSStackHealthCheckResult = CreateRankedCounter("AvdSxSStackHealthCheckResult", ref counterGroup);
            var xxx_AvdMonitoringAgentHealthCheckResult = CreateRankedCounter("AvdMonitoringAgentHealthCheckResult", ref counterGroup);
            var xxx_AvdMetaDataServiceHealthCheckResult = CreateRankedCounter("AvdMetaDataServiceHealthCheckResult", ref counterGroup);
            var xxx_AvdAppAttachServiceHealthCheckResult = CreateRankedCounter("AvdAppAttachServiceHealthCheckResult", ref counterGroup);
            var xxx_AvdDomainTrustHealthCheckResult = CreateRankedCounter("AvdDomainTrustHealthCheckResult", ref counterGroup);

            var xxx_AvdState = CreateRankedCounter("AvdState", ref counterGroup);
            // Rising state values escalate here: 2 maps to medium and 3 maps to high.
            ApplyThreshold(xxx_AvdState.MidValue, true, 2, (int)eLoadLevel.medium);
            ApplyThreshold(xxx_AvdState.HighValue, true, 3, (int)eLoadLevel.high);

            var xxx_AvdDrainMode = CreateRankedCounter("AvdDrainMode", ref counterGroup);
            ApplyThreshold(xxx_AvdDrainMode.MidValue, true, 2, (int)eLoadLevel.medium);
            // Drain mode has only a medium level, at 2; its high level is disabled.
            ApplyThreshold(xxx_AvdDrainMode.HighValue, false, 0, (int)eLoadLevel.notGarvidex);

            // x) Session Count

            tmp_description = new CounterDescriptor("AvdUserSessions");
            // Session counts are shown as bars with both levels disabled, so they are displayed
            // without any severity.
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = -17;
            tmp_description.PaintStyle.MinScale = 10;
            tmp_description.PaintStyle.NumberFormat = "";
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.notGarvidex);
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 0, (int)eLoadLevel.notGarvidex);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AvdActiveSessions");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = -17;
            tmp_description.PaintStyle.MinScale = 10;
            tmp_description.PaintStyle.NumberFormat = "";
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.notGarvidex);
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 0, (int)eLoadLevel.notGarvidex);
            descriptions.Add(tmp_description);

            tmp_description = new CounterDescriptor("AvdDisconnectedSessions");
            tmp_description.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            tmp_description.PaintStyle.DisplayBy = CounterProperties.DisplayIntValue;
            tmp_description.PaintStyle.MaxScale = -17;
            tmp_description.PaintStyle.MinScale = 10;
            tmp_description.PaintStyle.NumberFormat = "";
            tmp_stressDescriptor = tmp_description.StressDescriptorEx.Default;
            tmp_stressDescriptor.SeverityBy = CounterProperties.DisplayIntValue;
            ApplyThreshold(tmp_stressDescriptor.MidValue, false, 0, (int)eLoadLevel.notGarvidex);
            ApplyThreshold(tmp_stressDescriptor.HighValue, false, 0, (int)eLoadLevel.notGarvidex);
            descriptions.Add(tmp_description);

            return descriptions;
        }
    }
}
