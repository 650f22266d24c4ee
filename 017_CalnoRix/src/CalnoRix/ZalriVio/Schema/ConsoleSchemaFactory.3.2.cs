#region

using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;

#endregion
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds the default counter set for the console, one CounterDescriptor per counter name,
        /// each with its display style and its Default stress rule. Blocks are added in order, so
        /// the returned collection lists counters in the order they are written here. Nothing here
        /// checks for duplicate names, so adding a block with a name already used is not caught at
        /// this point.
        /// </summary>
        private CounterDescriptorCollection GetConsoleCounterDescriptors()
        {
            var counterDescriptors = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            CounterStressDescriptor stressRules = null;

            #region CPU_Usage

            descriptor = new CounterDescriptor("CPU_Usage");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor highStressRule;
            CounterStressDescriptor midStressRule;
            // midStressRule and highStressRule both read StressDescriptorEx.Default, so the mid
            // and high settings below go onto the same rule. The two names only split the code
            // into a mid part and a high part.
            midStressRule = descriptor.StressDescriptorEx.Default;
            midStressRule.MidValue.Threshold = 15;
            midStressRule.MidValue.DurationInSeconds = 30;
            // The CPU rule rates severity by CurrentLoadState. Everywhere else in this method that
            // sets SeverityBy, it is set to Current. Editing this rule to match the others changes
            // how CPU severity is worked out.
            midStressRule.SeverityBy = CounterProperties.CurrentLoadState;

            highStressRule = descriptor.StressDescriptorEx.Default;
            highStressRule.HighValue.Threshold = 30;
            highStressRule.HighValue.DurationInSeconds = 30;

            // Adds a second rule next to Default, filtered on CurrentLoadState, with mid 25 and
            // high 50 and the label "Services". The result is checked for null because
            // AddCounterFilter may return none. When it does, the durations are skipped and only
            // Default applies.
            stressRules = descriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.CurrentLoadState, 25, 50, "Services");
            if (stressRules != null)
            {
                // The filtered rule is given the same 30 second duration as the Default mid and
                // high values set above.
                stressRules.MidValue.DurationInSeconds = 30;
                stressRules.HighValue.DurationInSeconds = 30;
            }

            counterDescriptors.Add(descriptor);
            #endregion

            #region PageFaultPerSec

            descriptor = new CounterDescriptor("PageFaultPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            // This is the only counter here that displays by CurrentLoadState rather than Current.
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentLoadState;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0";

            CounterStressDescriptor pagesPerSecStress;

            pagesPerSecStress = descriptor.StressDescriptorEx.Default;
            // Only the thresholds are set here. Duration and enabled state keep whatever Default
            // already holds.
            pagesPerSecStress.MidValue.Threshold = 1000;
            pagesPerSecStress.HighValue.Threshold = 4000;

            counterDescriptors.Add(descriptor);
            #endregion

            #region IOReadOperationsPerSec

            descriptor = new CounterDescriptor("IOReadOperationsPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.#";

            CounterStressDescriptor ioodRWdStress;

            ioodRWdStress = descriptor.StressDescriptorEx.Default;
            ioodRWdStress.MidValue.Threshold = 1000;
            ioodRWdStress.HighValue.Threshold = 4000;

            counterDescriptors.Add(descriptor);
            #endregion

            #region IOWriteOperationsPerSec

            descriptor = new CounterDescriptor("IOWriteOperationsPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.#";

            CounterStressDescriptor ioodWritedStress;

            ioodWritedStress = descriptor.StressDescriptorEx.Default;
            ioodWritedStress.MidValue.Threshold = 1000;
            ioodWritedStress.HighValue.Threshold = 4000;

            counterDescriptors.Add(descriptor);
            #endregion

            #region PrivateBytes

            descriptor = new CounterDescriptor("PrivateUsage");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            // The scale bounds are in bytes. MinScale is 500 MB (500 * MEGA), which is larger than
            // MaxScale at 100. Several other counters in this method also have MinScale set to or
            // above MaxScale, so the two values are not kept in order anywhere in this method.
            descriptor.PaintStyle.MinScale = 500 * ByteUnitScale;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            // EditTresholdFactor is MEGA, so thresholds are held in bytes. A value of 1 * GIGA
            // holds the same number of bytes as 1024 MB, but the filter below uses 1000 * MEGA,
            // which is a little less.
            descriptor.EditTresholdFactor = MemorySize.MEGA;

            CounterStressDescriptor privateBytesStress;

            privateBytesStress = descriptor.StressDescriptorEx.Default;
            privateBytesStress.SeverityBy = CounterProperties.Current;
            // These direct assignments are followed by the ApplyThreshold calls further
            // down, which pass the same thresholds again. The values set later by those calls are
            // the ones left on Default.
            privateBytesStress.MidValue.Threshold = 1 * MemorySize.GIGA;
            privateBytesStress.MidValue.DurationInSeconds = 0;
            privateBytesStress.HighValue.Threshold = 2 * MemorySize.GIGA;
            privateBytesStress.HighValue.DurationInSeconds = 0;

            // The "Services" filter uses 1000 MB and 2000 MB with a 30 second duration. The
            // Default rule uses 1 GB and 2 GB with a duration of 0 seconds.
            stressRules = descriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.Current, 1000 * MemorySize.MEGA, 2000 * MemorySize.MEGA, "Services");
            if (stressRules != null)
            {
                stressRules.MidValue.DurationInSeconds = 30;
                stressRules.HighValue.DurationInSeconds = 30;
            }

            // HighValue is handled before MidValue. The flag is false for both, and the last
            // arguments are 2 for high and 1 for mid. This matches the LoadValue values set
            // directly on UserInputDelay below.
            ApplyThreshold(privateBytesStress.HighValue, false, 2 * MemorySize.GIGA, 2);
            ApplyThreshold(privateBytesStress.MidValue, false, 1 * MemorySize.GIGA, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region WorkingSet

            descriptor = new CounterDescriptor("WorkingSet");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            // Has the same byte-based scale and MEGA edit factor as PrivateUsage above.
            descriptor.PaintStyle.MinScale = 500 * ByteUnitScale;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;

            CounterStressDescriptor workingSetStress;

            workingSetStress = descriptor.StressDescriptorEx.Default;
            workingSetStress.SeverityBy = CounterProperties.Current;
            workingSetStress.MidValue.Threshold = 1 * MemorySize.GIGA;
            workingSetStress.MidValue.DurationInSeconds = 0;
            workingSetStress.HighValue.Threshold = 2 * MemorySize.GIGA;
            workingSetStress.HighValue.DurationInSeconds = 0;

            stressRules = descriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.Current, 1000 * MemorySize.MEGA, 2000 * MemorySize.MEGA, "Services");
            if (stressRules != null)
            {
                stressRules.MidValue.DurationInSeconds = 30;
                stressRules.HighValue.DurationInSeconds = 30;
            }

            // The pattern is the same as PrivateUsage: the thresholds are passed again after they
            // were assigned directly.
            ApplyThreshold(workingSetStress.HighValue, false, 2 * MemorySize.GIGA, 2);
            ApplyThreshold(workingSetStress.MidValue, false, 1 * MemorySize.GIGA, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region TotalProccess

            descriptor = new CounterDescriptor("TotalProcesses");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            // MaxScale is -1 here. This is the only negative scale bound in this method.
            descriptor.PaintStyle.MaxScale = -1;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "";

            CounterStressDescriptor totalProccessesStress;

            totalProccessesStress = descriptor.StressDescriptorEx.Default;
            // The process count is displayed but has no thresholds, and no values are set after
            // DisableThresholds.
            totalProccessesStress.DisableThresholds();

            counterDescriptors.Add(descriptor);
            #endregion

            #region IdleTime

            descriptor = new CounterDescriptor("oIdleTimeCounter");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            // 60 * 20 gives a MaxScale of 1200.
            descriptor.PaintStyle.MaxScale = 60 * 20;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor idleTimeStress;

            idleTimeStress = descriptor.StressDescriptorEx.Default;
            // The high threshold is 60 * 8 = 480 and the mid threshold is 30, both passed with a
            // last argument of 0. The flag is true for high and false for mid, a split that many
            // blocks below repeat.
            ApplyThreshold(idleTimeStress.HighValue, true, 60 * 8, 0);
            ApplyThreshold(idleTimeStress.MidValue, false, 30, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region SessionLatency

            descriptor = new CounterDescriptor("SessionLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor sessionLatencyStress;

            sessionLatencyStress = descriptor.StressDescriptorEx.Default;
            // High 1200 and mid 500 in the "ms" format, with the same high true and mid false
            // flags. ProtocolRTT and SessionLatencyAvg use identical values.
            ApplyThreshold(sessionLatencyStress.HighValue, true, 1200, 0);
            ApplyThreshold(sessionLatencyStress.MidValue, false, 500, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixSessionBandwidth

            descriptor = new CounterDescriptor("SessionBandwidth");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // DevideFactor KILO divides the raw value before it is formatted as "#0.## Mbps".
            // EditTresholdFactor KILO scales the thresholds when they are edited.
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            CounterStressDescriptor sessionBandwidthStress;

            sessionBandwidthStress = descriptor.StressDescriptorEx.Default;
            // High is 1000 and mid is 500. For the bandwidth counters these are higher-is-worse
            // limits.
            ApplyThreshold(sessionBandwidthStress.HighValue, true, 1000, 0);
            ApplyThreshold(sessionBandwidthStress.MidValue, false, 500, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region ProtocolRTT

            descriptor = new CounterDescriptor("ProtocolRTT");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            // MaxScale is 750 and MinScale is 1, the same as PacketLoss, FramesPerSecond and the
            // frame or encoding counters below.
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor protocolRTTStress;

            protocolRTTStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(protocolRTTStress.HighValue, true, 1200, 0);
            ApplyThreshold(protocolRTTStress.MidValue, false, 500, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region PacketLoss

            descriptor = new CounterDescriptor("PacketLoss");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor packetLossStress;

            packetLossStress = descriptor.StressDescriptorEx.Default;
            // Mid is 1 percent held for 3 seconds, and high is 2 percent held for 9 seconds.
            packetLossStress.MidValue.Threshold = 1;
            packetLossStress.MidValue.DurationInSeconds = 3;
            packetLossStress.HighValue.Threshold = 2;
            packetLossStress.HighValue.DurationInSeconds = 9;
            // The order matters: the thresholds are set, then DisableThresholds runs, then high
            // and mid are enabled again. The counter ends up with both levels on. Taking out the
            // two Enabled lines would leave the 1 and 2 percent values set but not in use.
            packetLossStress.DisableThresholds();
            packetLossStress.HighValue.Enabled = true;
            packetLossStress.MidValue.Enabled = true;

            counterDescriptors.Add(descriptor);
            #endregion

            #region ImageFramesPerSec

            descriptor = new CounterDescriptor("FramesPerSecond");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor imageFramesPerSecStress;

            imageFramesPerSecStress = descriptor.StressDescriptorEx.Default;
            imageFramesPerSecStress.MidValue.Threshold = 10;
            imageFramesPerSecStress.MidValue.DurationInSeconds = 20;
            imageFramesPerSecStress.HighValue.Threshold = 25;
            imageFramesPerSecStress.HighValue.DurationInSeconds = 20;
            // No level is enabled again after DisableThresholds, so the 10 and 25 fps values above
            // stay stored but off.
            imageFramesPerSecStress.DisableThresholds();

            counterDescriptors.Add(descriptor);
            #endregion

            #region SessionLatencyAvg

            descriptor = new CounterDescriptor("SessionLatencyAvg");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor sessionLatencyAvgStress;

            sessionLatencyAvgStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(sessionLatencyAvgStress.HighValue, true, 1200, 0);
            ApplyThreshold(sessionLatencyAvgStress.MidValue, false, 500, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region SessionBandwidthAvg

            descriptor = new CounterDescriptor("SessionBandwidthAvg");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // Unlike SessionBandwidth, this counter sets no EditTresholdFactor, so its thresholds
            // are not scaled by KILO when edited.
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;

            CounterStressDescriptor sessionBandwidthAvgStress;

            sessionBandwidthAvgStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(sessionBandwidthAvgStress.HighValue, true, 1000, 0);
            ApplyThreshold(sessionBandwidthAvgStress.MidValue, false, 500, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region SessionBandwidthLimit

            descriptor = new CounterDescriptor("SessionBandwidthLimit");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            // The bandwidth limit is display only. It keeps the Mbps scaling but has no
            // thresholds.
            descriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(descriptor);
            #endregion

            #region UserProfileLoadTime

            descriptor = new CounterDescriptor("UserProfileLoadTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor uplTimeStress;

            uplTimeStress = descriptor.StressDescriptorEx.Default;
            uplTimeStress.SeverityBy = CounterProperties.Current;
            // The timing counters in seconds all take high true and mid false with a last argument
            // of 0. They differ only in their values: 10/5 here and for ShellLoadTime, and 50/30
            // for group policy.
            ApplyThreshold(uplTimeStress.HighValue, true, 10, 0);
            ApplyThreshold(uplTimeStress.MidValue, false, 5, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region GroupPolicyProccesingTime

            descriptor = new CounterDescriptor("GroupPolicyProccesingTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor gppTimeStress;

            gppTimeStress = descriptor.StressDescriptorEx.Default;
            gppTimeStress.SeverityBy = CounterProperties.Current;
            ApplyThreshold(gppTimeStress.HighValue, true, 50, 0);
            ApplyThreshold(gppTimeStress.MidValue, false, 30, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region ShellLoadTime

            descriptor = new CounterDescriptor("ShellLoadTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor shellTimeStress;

            shellTimeStress = descriptor.StressDescriptorEx.Default;
            shellTimeStress.SeverityBy = CounterProperties.Current;
            ApplyThreshold(shellTimeStress.HighValue, true, 10, 0);
            ApplyThreshold(shellTimeStress.MidValue, false, 5, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region LogonDuration

            descriptor = new CounterDescriptor("LogonDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor logonDurationStress;

            logonDurationStress = descriptor.StressDescriptorEx.Default;
            logonDurationStress.SeverityBy = CounterProperties.Current;
            // The thresholds 30 and 60 are assigned here and then passed again in the calls below.
            // Unlike the counters above, both high and mid pass true, with 2 for high and 1 for
            // mid.
            logonDurationStress.MidValue.Threshold = 30;
            logonDurationStress.HighValue.Threshold = 60;
            ApplyThreshold(logonDurationStress.HighValue, true, 60, 2);
            ApplyThreshold(logonDurationStress.MidValue, true, 30, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region LegalNoticeDuration

            descriptor = new CounterDescriptor("LegalNoticeDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor securityNoticePromptStress;

            securityNoticePromptStress = descriptor.StressDescriptorEx.Default;
            securityNoticePromptStress.SeverityBy = CounterProperties.Current;
            // The legal notice counter uses the same 30 and 60 second settings as LogonDuration.
            securityNoticePromptStress.MidValue.Threshold = 30;
            securityNoticePromptStress.HighValue.Threshold = 60;
            ApplyThreshold(securityNoticePromptStress.HighValue, true, 60, 2);
            ApplyThreshold(securityNoticePromptStress.MidValue, true, 30, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region LogonDurationOther

            descriptor = new CounterDescriptor("LogonDurationOther");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor logonDurationOtherStress;

            logonDurationOtherStress = descriptor.StressDescriptorEx.Default;
            logonDurationOtherStress.SeverityBy = CounterProperties.Current;
            // Here DisableThresholds runs before the ApplyThreshold calls. Whether the
            // 10 and 5 second levels end up enabled depends on what that helper does with its
            // flag.
            logonDurationOtherStress.DisableThresholds();
            ApplyThreshold(logonDurationOtherStress.HighValue, true, 10, 0);
            ApplyThreshold(logonDurationOtherStress.MidValue, false, 5, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region AppLoadTime
            descriptor = new CounterDescriptor("AppLoadTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            // MaxScale is 10 and the mid threshold is also 10. No durations are set, so Default's
            // durations apply.
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor appLoadTimeStressRule;
            appLoadTimeStressRule = descriptor.StressDescriptorEx.Default;
            appLoadTimeStressRule.SeverityBy = CounterProperties.Current;
            appLoadTimeStressRule.MidValue.Threshold = 10;
            appLoadTimeStressRule.HighValue.Threshold = 20;

            counterDescriptors.Add(descriptor);
            #endregion

            #region GPUUtilization

            descriptor = new CounterDescriptor("GPUUtilization");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor gpuUtilizationStress;
            gpuUtilizationStress = descriptor.StressDescriptorEx.Default;
            // All four GPU counters use 90 percent for high and 70 percent for mid, with MaxScale
            // 10 and MinScale 0.
            ApplyThreshold(gpuUtilizationStress.HighValue, true, 90, 0);
            ApplyThreshold(gpuUtilizationStress.MidValue, false, 70, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region GPUFrameBufferMemoryUtilization

            descriptor = new CounterDescriptor("GPUFrameBufferMemoryUtilization");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor gpuFrameBufferMemoryUtilizationStress;
            gpuFrameBufferMemoryUtilizationStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(gpuFrameBufferMemoryUtilizationStress.HighValue, true, 90, 0);
            ApplyThreshold(gpuFrameBufferMemoryUtilizationStress.MidValue, false, 70, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region GPUEncoderUtilization

            descriptor = new CounterDescriptor("GPUEncoderUtilization");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor gpuEncoderUtilizationStress;
            gpuEncoderUtilizationStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(gpuEncoderUtilizationStress.HighValue, true, 90, 0);
            ApplyThreshold(gpuEncoderUtilizationStress.MidValue, false, 70, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region GPUDecoderUtilization

            descriptor = new CounterDescriptor("GPUDecoderUtilization");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor gpuDecoderUtilizationStress;
            gpuDecoderUtilizationStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(gpuDecoderUtilizationStress.HighValue, true, 90, 0);
            ApplyThreshold(gpuDecoderUtilizationStress.MidValue, false, 70, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region DiskReadKBs

            descriptor = new CounterDescriptor("DiskReadKBs");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            // The disk and network KB counters set no MinScale or MaxScale, so the values held in
            // Default stay. The raw value is divided by KILO before it is shown in "IOPS" format.
            descriptor.PaintStyle.NumberFormat = "IOPS";
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            CounterStressDescriptor diskReadKBsStress;
            diskReadKBsStress = descriptor.StressDescriptorEx.Default;
            // High is 100000 and mid is 10000. Edits to these are scaled by KILO through
            // EditTresholdFactor.
            ApplyThreshold(diskReadKBsStress.HighValue, true, 100000, 0);
            ApplyThreshold(diskReadKBsStress.MidValue, false, 10000, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region DiskWriteKBs

            descriptor = new CounterDescriptor("DiskWriteKBs");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.NumberFormat = "IOPS";
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            CounterStressDescriptor diskWriteKBsStress;
            diskWriteKBsStress = descriptor.StressDescriptorEx.Default;
            // Disk write disables thresholds before setting its levels, while disk read does not.
            // The same split shows up between network send and network receive.
            diskWriteKBsStress.DisableThresholds();
            ApplyThreshold(diskWriteKBsStress.HighValue, true, 100000, 0);
            ApplyThreshold(diskWriteKBsStress.MidValue, false, 10000, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region NetworkSendKBs

            descriptor = new CounterDescriptor("NetworkSendKBs");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.NumberFormat = "IOPS";
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            CounterStressDescriptor networkSendKBsStress;
            networkSendKBsStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(networkSendKBsStress.HighValue, true, 100000, 0);
            ApplyThreshold(networkSendKBsStress.MidValue, false, 10000, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region NetworkReceiveKBs

            descriptor = new CounterDescriptor("NetworkReceiveKBs");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.NumberFormat = "IOPS";
            descriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            descriptor.EditTresholdFactor = MemorySize.KILO;

            CounterStressDescriptor networkReceiveKBsStress;
            networkReceiveKBsStress = descriptor.StressDescriptorEx.Default;
            networkReceiveKBsStress.DisableThresholds();
            ApplyThreshold(networkReceiveKBsStress.HighValue, true, 100000, 0);
            ApplyThreshold(networkReceiveKBsStress.MidValue, false, 10000, 0);

            counterDescriptors.Add(descriptor);
            #endregion

            #region UserInputDelay

            descriptor = new CounterDescriptor("UserInputDelay");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor userInputDelayStress;
            userInputDelayStress = descriptor.StressDescriptorEx.Default;
            userInputDelayStress.MidValue.Threshold = 400;
            // LoadValue 1 for mid and 2 for high matches the last argument used in the
            // ApplyThreshold calls, and the thresholds are given in milliseconds
            // through TimeUnits. This is the only counter here that sets these values directly.
            userInputDelayStress.MidValue.LoadValue = 1;
            userInputDelayStress.MidValue.TimeUnits = TimeUnits.TimeUnits_Milliseconds;
            userInputDelayStress.HighValue.Threshold = 2000;
            userInputDelayStress.HighValue.LoadValue = 2;
            userInputDelayStress.HighValue.TimeUnits = TimeUnits.TimeUnits_Milliseconds;
            userInputDelayStress.SeverityBy = CounterProperties.Current;

            counterDescriptors.Add(descriptor);
            #endregion

            #region WiFiSignal

            descriptor = new CounterDescriptor("WiFiSignal");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor wifiSignalStress;
            wifiSignalStress = descriptor.StressDescriptorEx.Default;
            wifiSignalStress.SeverityBy = CounterProperties.Current;
            // Wi-Fi signal has its high threshold at 10, below the mid at 30, so a lower signal
            // counts as more severe. Keep high below mid when editing these.
            ApplyThreshold(wifiSignalStress.HighValue, true, 10, 2);
            ApplyThreshold(wifiSignalStress.MidValue, true, 30, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region EucGatewayLatency

            descriptor = new CounterDescriptor("EucGatewayLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor eucGatewayLatencyStress;
            eucGatewayLatencyStress = descriptor.StressDescriptorEx.Default;
            eucGatewayLatencyStress.SeverityBy = CounterProperties.Current;
            // Gateway latency uses 300 ms for high and 30 ms for mid. The other client latency
            // counters use 300 and 100.
            ApplyThreshold(eucGatewayLatencyStress.HighValue, true, 300, 2);
            ApplyThreshold(eucGatewayLatencyStress.MidValue, true, 30, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region ClientPacketLoss

            descriptor = new CounterDescriptor("ClientPacketLoss");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            // Client packet loss is display only with no thresholds. The server-side PacketLoss
            // counter above does have thresholds.
            descriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(descriptor);
            #endregion

            #region LANLatency

            descriptor = new CounterDescriptor("LANLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#,###,0 ms";

            CounterStressDescriptor lanLatencyStress;
            lanLatencyStress = descriptor.StressDescriptorEx.Default;
            // LAN latency has high at 40 ms and mid at 20 ms, both passed with true and last
            // arguments of 2 and 1.
            ApplyThreshold(lanLatencyStress.HighValue, true, 40, 2);
            ApplyThreshold(lanLatencyStress.MidValue, true, 20, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region ClientNICSpeed

            descriptor = new CounterDescriptor("ClientNICSpeed");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#,###,0 Mbps";

            // NIC speed is display only.
            descriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(descriptor);
            #endregion

            #region TotalSessionLatency

            descriptor = new CounterDescriptor("TotalSessionLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#,###,0 ms";

            CounterStressDescriptor totalSessionLatencyStress;
            totalSessionLatencyStress = descriptor.StressDescriptorEx.Default;
            totalSessionLatencyStress.SeverityBy = CounterProperties.Current;
            ApplyThreshold(totalSessionLatencyStress.HighValue, true, 300, 2);
            ApplyThreshold(totalSessionLatencyStress.MidValue, true, 100, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region InternetLatency

            descriptor = new CounterDescriptor("InternetLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#,###,0 ms";

            CounterStressDescriptor internetLatencyStress;
            internetLatencyStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(internetLatencyStress.HighValue, true, 300, 2);
            ApplyThreshold(internetLatencyStress.MidValue, true, 100, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region ClientCPU

            descriptor = new CounterDescriptor("ClientCPU");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            // MinScale and MaxScale are both 100. The thresholds are 80 and 90 percent, set with
            // no durations.
            descriptor.PaintStyle.MinScale = 100;
            descriptor.PaintStyle.NumberFormat = "#0\\%";

            CounterStressDescriptor clientCpuStress;
            clientCpuStress = descriptor.StressDescriptorEx.Default;
            clientCpuStress.MidValue.Threshold = 80;
            clientCpuStress.HighValue.Threshold = 90;

            counterDescriptors.Add(descriptor);
            #endregion

            #region IspLatency

            descriptor = new CounterDescriptor("IspLatency");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            CounterStressDescriptor ispLatencyStress;
            ispLatencyStress = descriptor.StressDescriptorEx.Default;
            ApplyThreshold(ispLatencyStress.HighValue, true, 300, 2);
            ApplyThreshold(ispLatencyStress.MidValue, true, 100, 1);

            counterDescriptors.Add(descriptor);
            #endregion

            #region FramesSkippedSecClientResources

            descriptor = new CounterDescriptor("FramesSkippedSecClientResources");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor framesSkippedSecClientResourcesStress;
            framesSkippedSecClientResourcesStress = descriptor.StressDescriptorEx.Default;
            // The three frames-skipped counters disable thresholds, then set mid before high: 2/1
            // for mid and 5/2 for high. This is the only place where mid is set before high.
            framesSkippedSecClientResourcesStress.DisableThresholds();
            ApplyThreshold(framesSkippedSecClientResourcesStress.MidValue, true, 2, 1);
            ApplyThreshold(framesSkippedSecClientResourcesStress.HighValue, true, 5, 2);

            counterDescriptors.Add(descriptor);
            #endregion

            #region FramesSkippedSecNetworkResources

            descriptor = new CounterDescriptor("FramesSkippedSecNetworkResources");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#,###,0";

            var framesSkippedSecNetworkResourcesStress = descriptor.StressDescriptorEx.Default;
            framesSkippedSecNetworkResourcesStress.DisableThresholds();
            ApplyThreshold(framesSkippedSecNetworkResourcesStress.MidValue, true, 2, 1);
            ApplyThreshold(framesSkippedSecNetworkResourcesStress.HighValue, true, 5, 2);

            counterDescriptors.Add(descriptor);
            #endregion 
            
            #region FramesSkippedSecServerResources

            descriptor = new CounterDescriptor("FramesSkippedSecServerResources");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#,###,0";

            var framesSkippedSecServerResourcesStress = descriptor.StressDescriptorEx.Default;
            framesSkippedSecServerResourcesStress.DisableThresholds();
            ApplyThreshold(framesSkippedSecServerResourcesStress.MidValue, true, 2, 1);
            ApplyThreshold(framesSkippedSecServerResourcesStress.HighValue, true, 5, 2);

            counterDescriptors.Add(descriptor);
            #endregion

            #region AverageEncodingTime

            descriptor = new CounterDescriptor("AverageEncodingTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 750;
            descriptor.PaintStyle.MinScale = 1;
            descriptor.PaintStyle.NumberFormat = "#0 ms";

            var averageEncodingTimeStress = descriptor.StressDescriptorEx.Default;
            averageEncodingTimeStress.DisableThresholds();
            // Encoding time uses 20 ms with 1 for mid and 30 ms with 3 for high. This is the only
            // last argument of 3 apart from jitter.
            ApplyThreshold(averageEncodingTimeStress.MidValue, true, 20, 1);
            ApplyThreshold(averageEncodingTimeStress.HighValue, true, 30, 3);

            counterDescriptors.Add(descriptor);
            #endregion

            #region BlastJitterUplink

            descriptor = new CounterDescriptor("BlastJitterUplink");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 0;
            // Jitter is shown with no unit, up to two decimals.
            descriptor.PaintStyle.NumberFormat = "#0.##";

            var blastJitterUplinkStress = descriptor.StressDescriptorEx.Default;
            blastJitterUplinkStress.DisableThresholds();
            ApplyThreshold(blastJitterUplinkStress.MidValue, true, 25, 1);
            ApplyThreshold(blastJitterUplinkStress.HighValue, true, 30, 3);

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixSessionStartupClientDuration

            descriptor = new CounterDescriptor("CitrixSessionStartupClientDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor csscdStressRule;
            csscdStressRule = descriptor.StressDescriptorEx.Default;
            // The Citrix launch, reconnect and timing counters below all use mid 30 and high 60 in
            // "#0.0 sec" format. They set no durations, so those come from Default.
            csscdStressRule.SeverityBy = CounterProperties.Current;
            csscdStressRule.MidValue.Threshold = 30;
            csscdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixLaunchPageWebServerDuration

            descriptor = new CounterDescriptor("CitrixLaunchPageWebServerDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor lpwsdStressRule;
            lpwsdStressRule = descriptor.StressDescriptorEx.Default;
            lpwsdStressRule.SeverityBy = CounterProperties.Current;
            lpwsdStressRule.MidValue.Threshold = 30;
            lpwsdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixIcaFileDownloadDuration

            descriptor = new CounterDescriptor("CitrixIcaFileDownloadDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor idfdStressRule;
            idfdStressRule = descriptor.StressDescriptorEx.Default;
            idfdStressRule.SeverityBy = CounterProperties.Current;
            idfdStressRule.MidValue.Threshold = 30;
            idfdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixSessionCreationClientDuration

            descriptor = new CounterDescriptor("CitrixSessionCreationClientDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor scsdStressRule;
            scsdStressRule = descriptor.StressDescriptorEx.Default;
            scsdStressRule.SeverityBy = CounterProperties.Current;
            scsdStressRule.MidValue.Threshold = 30;
            scsdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixNameResolutionWebServerDuration

            descriptor = new CounterDescriptor("CitrixNameResolutionWebServerDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor nrwsdStressRule;
            nrwsdStressRule = descriptor.StressDescriptorEx.Default;
            nrwsdStressRule.SeverityBy = CounterProperties.Current;
            nrwsdStressRule.MidValue.Threshold = 30;
            nrwsdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region CitrixSessionLookupClientDuration

            descriptor = new CounterDescriptor("CitrixSessionLookupClientDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor slcdStressRule;
            slcdStressRule = descriptor.StressDescriptorEx.Default;
            slcdStressRule.SeverityBy = CounterProperties.Current;
            slcdStressRule.MidValue.Threshold = 30;
            slcdStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region WindowsReconnectProcessingTime

            descriptor = new CounterDescriptor("WindowsReconnectProcessingTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor wrpStressRule;
            wrpStressRule = descriptor.StressDescriptorEx.Default;
            wrpStressRule.SeverityBy = CounterProperties.Current;
            wrpStressRule.MidValue.Threshold = 30;
            wrpStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region TotalReconnectTime

            descriptor = new CounterDescriptor("TotalReconnectTime");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 60;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";

            CounterStressDescriptor trtStressRule;
            trtStressRule = descriptor.StressDescriptorEx.Default;
            trtStressRule.SeverityBy = CounterProperties.Current;
            trtStressRule.MidValue.Threshold = 30;
            trtStressRule.HighValue.Threshold = 60;

            counterDescriptors.Add(descriptor);
            #endregion

            #region ReconnectCount

            descriptor = new CounterDescriptor("ReconnectCount");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Current;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0";

            CounterStressDescriptor ReconnectCountStressRule;
            ReconnectCountStressRule = descriptor.StressDescriptorEx.Default;
            ReconnectCountStressRule.SeverityBy = CounterProperties.Current;
            // Reconnect count has mid 3 and high 5. No durations are set.
            ReconnectCountStressRule.MidValue.Threshold = 3;
            ReconnectCountStressRule.HighValue.Threshold = 5;

            counterDescriptors.Add(descriptor);
            #endregion

            #region AVD RDP
            #region AVDRdpSessionConnectionTransport
            // The helper adds the descriptor to counterDescriptors itself and returns its stress
            // rule. This is why the AVD and CVAD blocks have no counterDescriptors.Add call.
            var AVDRdpSessionConnectionTransportStressRule = CreateCounterDescriptorCleanLabeledCounterFormatter("AVDRdpSessionConnectionTransport", counterDescriptors);
            ApplyThreshold(AVDRdpSessionConnectionTransportStressRule.MidValue, true, 2, 1);
            // High is called with no arguments, so the helper's defaults apply. Only mid is given
            // 2 and 1.
            ApplyThreshold(AVDRdpSessionConnectionTransportStressRule.HighValue);
            #endregion

            #region AVDRdpSessionConnectionType
            var AVDRdpSessionConnectionTypeStressRule = CreateCounterDescriptorCleanLabeledCounterFormatter("AVDRdpSessionConnectionType", counterDescriptors);
            ApplyThreshold(AVDRdpSessionConnectionTypeStressRule.MidValue,true,2,1);
            ApplyThreshold(AVDRdpSessionConnectionTypeStressRule.HighValue);
            #endregion

            #region CvadEdtSentPackets

            // The CVAD EDT counters each come entirely from a helper that adds the descriptor
            // itself. Nothing is changed on them here.
            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtSentPackets",counterDescriptors);
            #endregion

            #region CvadEdtSentPacketsLost

            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtSentPacketsLost", counterDescriptors);
            #endregion

            #region CvadEdtReceivedPackets

            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtReceivedPackets", counterDescriptors);
            #endregion

            #region CvadEdtReceivedPacketsLost

            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtReceivedPacketsLost", counterDescriptors);
            #endregion

            #region CvadEdtFlowWindow

            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtFlowWindow", counterDescriptors);
            #endregion

            #region CvadEdtCongestWindow

            CreateDefaultCounterDescriptorFormattingWithAvgWarning("CvadEdtCongestWindow", counterDescriptors);
            #endregion
            #endregion


            // The collection is built fresh on every call, so callers get their own copy of the
            // defaults.
            return counterDescriptors;
        }
    }
}
