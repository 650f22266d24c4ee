using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds the full list of counter descriptors the console shows. Every call returns a new
        /// collection, and the counters appear in the order they are added here. The single `item`
        /// variable is reused for each counter, so each one must be fully configured before its
        /// `result.Add`, and configured again from a new `CounterDescriptor`, never carried over
        /// from the one before.
        /// </summary>
        CounterDescriptorCollection CreateCounterDescriptors()
        {
            // Every counter added below uses `Percent` display by `Percentage` unless noted
            // otherwise.
            var result = new CounterDescriptorCollection();
            CounterDescriptor item = null;
            // Most counters use a `MaxScale` of -17 together with `MinScale` 0. Those with a fixed
            // range use 100, 40, 20 or 15 instead.
            item = new CounterDescriptor("xdComputers");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            // `DisableThresholds` runs first, and the two `ApplyThreshold` calls then set the high
            // and mid slots again. If the disable call were moved below them, it would run last on
            // this descriptor.
            CounterStressDescriptor stress = item.StressDescriptorEx.Default;
            stress.DisableThresholds();
            // In the calls in this file, the last argument is usually 2 for `HighValue` and 1 for
            // `MidValue`. That matches the `LoadValue` of 2 and 1 given directly to the percent
            // counters near the end. A few calls pass 0 instead.
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);

            result.Add(item);

            item = new CounterDescriptor("xdUnmanagedComputers");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            // The thresholds are disabled with nothing applied afterwards, so this counter never
            // gets a threshold set here.
            item.StressDescriptorEx.Default.DisableThresholds();
            result.Add(item);
            item = new CounterDescriptor("FolderxdUserSessions");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;
            item.PaintStyle.NumberFormat = "";
            // Unlike most counters, this one does not set `SeverityBy` before applying its
            // thresholds, so that property keeps its default. Several of the desktop counters
            // below do the same.
            CounterStressDescriptor susers = item.StressDescriptorEx.Default;
            ApplyThreshold(susers.HighValue, false, 0, 2);
            ApplyThreshold(susers.MidValue, false, 0, 1);
            result.Add(item);


            item = new CounterDescriptor("xdAverageLogonDuration");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 60;
            // For example, 45 prints as "45 sec". The `0` placeholder keeps a digit when the value
            // is zero, so 0 prints as "0 sec". The scale starts at 60 rather than 0.
            item.PaintStyle.NumberFormat = "#0 sec";

            CounterStressDescriptor login = item.StressDescriptorEx.Default;
            login.SeverityBy = CounterProperties.Percentage;
            // Both slots of the logon-duration counter get `true`, with 60 for high and 30 for
            // mid.
            ApplyThreshold(login.HighValue, true, 60, 2);
            ApplyThreshold(login.MidValue, true, 30, 1);
            result.Add(item);

            item = new CounterDescriptor("xdFailedMachines");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressAverageLogin = item.StressDescriptorEx.Default;
            stressAverageLogin.SeverityBy = CounterProperties.Percentage;
            // The high and mid values are 90 and 80, with `false`.
            ApplyThreshold(stressAverageLogin.HighValue, false, 90, 2);
            ApplyThreshold(stressAverageLogin.MidValue, false, 80, 1);
            result.Add(item);

            item = new CounterDescriptor("xdMachinesAvailable");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 0;
            // The backslash makes `%` a literal character in a .NET custom format, so the value is
            // not multiplied by 100. For example, 42 prints as "42%", while without the escape it
            // would print as "4200%". This format expects the value to already lie in 0–100, which
            // matches `MaxScale` 100.
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressAvalMach = item.StressDescriptorEx.Default;
            stressAvalMach.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressAvalMach.HighValue, false, 0, 2);
            ApplyThreshold(stressAvalMach.MidValue, false, 0, 1);
            result.Add(item);

            // Add the 'User Connection Failures' counter
            item = new CounterDescriptor("xdUserConnectionFailuresPerHour");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressCouFail5 = item.StressDescriptorEx.Default;
            stressCouFail5.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressCouFail5.HighValue, false, 0, 2);
            // Only the mid slot gets `true` and a value of 1; the high slot is passed `false` and
            // 0.
            ApplyThreshold(stressCouFail5.MidValue, true, 1, 1);
            result.Add(item);


            item = new CounterDescriptor("AvgSessionPerComputer");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressAvgSession = item.StressDescriptorEx.Default;
            stressAvgSession.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressAvgSession.HighValue, false, 0, 2);
            ApplyThreshold(stressAvgSession.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("MinSessionPerComputer");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressMinSession = item.StressDescriptorEx.Default;
            stressMinSession.SeverityBy = CounterProperties.Percentage;
            // `SeverityBy` is set before `DisableThresholds`, so the severity property stays
            // assigned even though both slots are off.
            stressMinSession.DisableThresholds();

            result.Add(item);

            item = new CounterDescriptor("MaxSessionPerComputer");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            item.StressDescriptorEx.Default.DisableThresholds();
            result.Add(item);


            item = new CounterDescriptor("xdDesktopsAvailable");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressAvalDesk = item.StressDescriptorEx.Default;
            ApplyThreshold(stressAvalDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressAvalDesk.MidValue, false, 0, 1);
            result.Add(item);

            // This counter is configured the same way as `xdDesktopsAvailable` above.
            item = new CounterDescriptor("xdTotalDesktops");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressTotalDesk = item.StressDescriptorEx.Default;
            ApplyThreshold(stressTotalDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressTotalDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdPercentageofDesktopsAvailable");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 0;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressPercentDesk = item.StressDescriptorEx.Default;
            stressPercentDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressPercentDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressPercentDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdDesktopsDisconnected");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressDiscDesk = item.StressDescriptorEx.Default;
            stressDiscDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressDiscDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressDiscDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdDesktopsInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressInuseDesk = item.StressDescriptorEx.Default;
            stressInuseDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressInuseDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressInuseDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdDesktopsNeverRegistered");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressNeverDesk = item.StressDescriptorEx.Default;
            stressNeverDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressNeverDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressNeverDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdDesktopsPreparing");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressPrepDesk = item.StressDescriptorEx.Default;
            stressPrepDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressPrepDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressPrepDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("xdDesktopsUnregistered");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;
            CounterStressDescriptor stressUnregDesk = item.StressDescriptorEx.Default;
            stressUnregDesk.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressUnregDesk.HighValue, false, 0, 2);
            ApplyThreshold(stressUnregDesk.MidValue, false, 0, 1);
            result.Add(item);

            item = new CounterDescriptor("XDFolderPublishedInstancesInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 40;
            item.PaintStyle.MinScale = 1;

            CounterStressDescriptor stressAppInstances = item.StressDescriptorEx.Default;
            stressAppInstances.SeverityBy = CounterProperties.Percentage;
            // Only the mid slot is kept active here. It is set directly to threshold 1 with load
            // 0, and the high slot is switched off. `XDFolderPublishedAppsInUse` and
            // `xdPublishedApplications` repeat this pattern.
            stressAppInstances.MidValue.Threshold = 1;
            stressAppInstances.MidValue.LoadValue = 0;
            stressAppInstances.HighValue.Enabled = false;

            result.Add(item);


            item = new CounterDescriptor("XDFolderDesktopInstancesInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 40;
            item.PaintStyle.MinScale = 1;

            CounterStressDescriptor stressDesktopInstance = item.StressDescriptorEx.Default;

            stressDesktopInstance.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressDesktopInstance.HighValue, false, 0, 2);
            // The mid slot uses 0 as its last argument here, not the 1 most mid calls pass.
            ApplyThreshold(stressDesktopInstance.MidValue, true, 1, 0);
            result.Add(item);


            item = new CounterDescriptor("XDFolderPublishedAppsInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 15;
            item.PaintStyle.MinScale = 1;

            CounterStressDescriptor stresspubapp = item.StressDescriptorEx.Default;
            stresspubapp.SeverityBy = CounterProperties.Percentage;
            stresspubapp.MidValue.Threshold = 1;
            stresspubapp.MidValue.LoadValue = 0;
            stresspubapp.HighValue.Enabled = false;
            result.Add(item);


            item = new CounterDescriptor("xdPublishedApplications");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 20;
            item.PaintStyle.MinScale = 1;

            CounterStressDescriptor stressPublishedapp = item.StressDescriptorEx.Default;
            stressPublishedapp.SeverityBy = CounterProperties.Percentage;
            stressPublishedapp.MidValue.Threshold = 1;
            stressPublishedapp.MidValue.LoadValue = 0;
            stressPublishedapp.HighValue.Enabled = false;
            result.Add(item);

            // This is the only counter shown with `DisplayType` set to `Numeric`; every other one
            // uses `Percent`. Its mid threshold is 100 and its high threshold is 1, each with load
            // 0.
            item = new CounterDescriptor("XDFolderInUsePublishedRatio");
            item.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressInuseRatio = item.StressDescriptorEx.Default;
            stressInuseRatio.SeverityBy = CounterProperties.Percentage;
            stressInuseRatio.MidValue.Threshold = 100;
            stressInuseRatio.MidValue.LoadValue = 0;
            stressInuseRatio.HighValue.Threshold = 1;
            stressInuseRatio.HighValue.LoadValue = 0;
            result.Add(item);

            item = new CounterDescriptor("CVADConnectionFailures15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressCtxConFaiRatio = item.StressDescriptorEx.Default;
            stressCtxConFaiRatio.SeverityBy = CounterProperties.Percentage;
            // For this counter both slots get `true`, with values 25 and 5. The
            // registration-failure counter below uses the same 25 and 5 but passes `false`.
            ApplyThreshold(stressCtxConFaiRatio.HighValue, true, 25, 2);
            ApplyThreshold(stressCtxConFaiRatio.MidValue, true, 5, 1);
            result.Add(item);

            item = new CounterDescriptor("CVADActiveRegistrationIncidentsCount");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressCntRegInc = item.StressDescriptorEx.Default;
            stressCntRegInc.SeverityBy = CounterProperties.Percentage;
            // The high and mid values are 10 and 3 for the incident count.
            ApplyThreshold(stressCntRegInc.HighValue, false, 10, 2);
            ApplyThreshold(stressCntRegInc.MidValue, false, 3, 1);
            result.Add(item);

            item = new CounterDescriptor("CVADRegistrationFailures15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stressCtxConRegL = item.StressDescriptorEx.Default;
            stressCtxConRegL.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressCtxConRegL.HighValue, false, 25, 2);
            ApplyThreshold(stressCtxConRegL.MidValue, false, 5, 1);
            result.Add(item);

            item = new CounterDescriptor("CVADImpactedVdaPercent15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 1;

            CounterStressDescriptor stressImpactSesionPct = item.StressDescriptorEx.Default;
            stressImpactSesionPct.SeverityBy = CounterProperties.Percentage;
            // The high and mid values are 50 and 20 on a 1–100 scale. This counter has no
            // `NumberFormat`, so it does not get the "%" suffix the launch-rate counters use.
            ApplyThreshold(stressImpactSesionPct.HighValue, false, 50, 2);
            ApplyThreshold(stressImpactSesionPct.MidValue, false, 20, 1);
            result.Add(item);

            item = new CounterDescriptor("CVADLaunchAttemptsFailureRate5min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressLaunchFailRate = item.StressDescriptorEx.Default;
            stressLaunchFailRate.SeverityBy = CounterProperties.Percentage;
            // Unlike the 15-minute counterpart below, both slots here pass 0 as the last argument,
            // instead of 2 and 1.
            ApplyThreshold(stressLaunchFailRate.HighValue, true, 20, 0);
            ApplyThreshold(stressLaunchFailRate.MidValue, true, 10, 0);
            result.Add(item);

            item = new CounterDescriptor("CVADLaunchAttemptsFailureRate15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor stressLaunchFailRateL = item.StressDescriptorEx.Default;
            stressLaunchFailRateL.SeverityBy = CounterProperties.Percentage;
            ApplyThreshold(stressLaunchFailRateL.HighValue, true, 20, 2);
            ApplyThreshold(stressLaunchFailRateL.MidValue, true, 10, 1);

            result.Add(item);

            item = new CounterDescriptor("CVADSuccessfulLaunchAttempts5min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchSuccessRateAttemps = item.StressDescriptorEx.Default;
            stresLaunchSuccessRateAttemps.SeverityBy = CounterProperties.Percentage;
            stresLaunchSuccessRateAttemps.DisableThresholds();

            result.Add(item);


            item = new CounterDescriptor("CVADSuccessfulLaunchAttempts15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchSuccessRateAttempsL = item.StressDescriptorEx.Default;
            stresLaunchSuccessRateAttempsL.SeverityBy = CounterProperties.Percentage;
            stresLaunchSuccessRateAttempsL.DisableThresholds();
            result.Add(item);


            item = new CounterDescriptor("CVADFailedLaunchAttempts5min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchErrorsAttempsL = item.StressDescriptorEx.Default;
            stresLaunchErrorsAttempsL.SeverityBy = CounterProperties.Percentage;
            // The mid slot is switched off before the high slot is applied, so only `HighValue` is
            // configured for this counter. The 15-minute version below does the same, but passes 2
            // where this one passes 0.
            stresLaunchErrorsAttempsL.MidValue.Enabled = false;
            ApplyThreshold(stresLaunchErrorsAttempsL.HighValue, true, 1, 0);
            result.Add(item);

            item = new CounterDescriptor("CVADFailedLaunchAttempts15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchErrorsAttempsL1 = item.StressDescriptorEx.Default;
            stresLaunchErrorsAttempsL1.SeverityBy = CounterProperties.Percentage;
            stresLaunchErrorsAttempsL1.MidValue.Enabled = false;
            ApplyThreshold(stresLaunchErrorsAttempsL1.HighValue, true, 1, 2);
            result.Add(item);

            item = new CounterDescriptor("CVADLaunchAttempts5min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchErrorsAttempsL2 = item.StressDescriptorEx.Default;
            stresLaunchErrorsAttempsL2.SeverityBy = CounterProperties.Percentage;
            stresLaunchErrorsAttempsL2.DisableThresholds();
            result.Add(item);


            item = new CounterDescriptor("CVADLaunchAttempts15min");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;

            CounterStressDescriptor stresLaunchErrorsAttempsL3 = item.StressDescriptorEx.Default;
            stresLaunchErrorsAttempsL3.SeverityBy = CounterProperties.Percentage;
            stresLaunchErrorsAttempsL3.DisableThresholds();
            result.Add(item);

            // The `hz` and `Hz` counters set only `MinScale`, so `MaxScale` keeps whatever default
            // `CounterDescriptor` gives it. "#,###,0" groups thousands: 12345 prints as "12,345"
            // and 0 prints as "0".
            item = new CounterDescriptor("hzMachineCount");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";

            // All thresholds are off, so this counter is shown without a warning or critical
            // state.
            CounterStressDescriptor hzCounterMachCount = item.StressDescriptorEx.Default;
            hzCounterMachCount.SeverityBy = CounterProperties.Percentage;
            hzCounterMachCount.DisableThresholds();
            result.Add(item);

            item = new CounterDescriptor("HzTotalUserSessions");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor hzCounterMachSessCount = item.StressDescriptorEx.Default;
            hzCounterMachSessCount.SeverityBy = CounterProperties.Percentage;
            hzCounterMachSessCount.DisableThresholds();
            result.Add(item);

            item = new CounterDescriptor("HzDisconnectedSessions");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";
            CounterStressDescriptor hzCounterMachSessDisCount = item.StressDescriptorEx.Default;
            hzCounterMachSessDisCount.SeverityBy = CounterProperties.Percentage;
            hzCounterMachSessDisCount.DisableThresholds();
            result.Add(item);

            item = new CounterDescriptor("HzAvailableMachines");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor hzCounterMachSAC = item.StressDescriptorEx.Default;
            hzCounterMachSAC.SeverityBy = CounterProperties.Percentage;
            hzCounterMachSAC.DisableThresholds();
            result.Add(item);


            item = new CounterDescriptor("HzMachinesInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor hzCounterMachInu = item.StressDescriptorEx.Default;
            hzCounterMachInu.SeverityBy = CounterProperties.Percentage;
            hzCounterMachInu.DisableThresholds();
            result.Add(item);


            item = new CounterDescriptor("HzProblematicMachines");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";

            CounterStressDescriptor hzCounterProMac = item.StressDescriptorEx.Default;
            hzCounterProMac.SeverityBy = CounterProperties.Percentage;
            hzCounterProMac.DisableThresholds();
            result.Add(item);

            item = new CounterDescriptor("HZPreparingMachines");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";
            CounterStressDescriptor hzCounterProPreMac = item.StressDescriptorEx.Default;
            hzCounterProPreMac.SeverityBy = CounterProperties.Percentage;
            hzCounterProPreMac.DisableThresholds();
            result.Add(item);


            // This block sets `MinScale`, `NumberFormat` and `SeverityBy` twice. The later
            // assignments win, so the counter ends up with `MinScale` 0 and the "#0\\%" format,
            // not 1 and "#,###,0". Deleting the second group would bring the grouped-number format
            // back.
            item = new CounterDescriptor("HZPreparingMachinesPercent");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";
            // This is repeated by `hzCounterProPreMacPer.SeverityBy` below, because both reach the
            // same `Default` descriptor. Either line alone gives the same result.
            item.StressDescriptorEx.Default.SeverityBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 0;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor hzCounterProPreMacPer = item.StressDescriptorEx.Default;
            hzCounterProPreMacPer.SeverityBy = CounterProperties.Percentage;
            // The mid and high slots are set field by field instead of through `ApplyThreshold`,
            // so each gets a `DurationInSeconds` of 60. With the values as given, mid is at 10
            // with load 1 and high at 50 with load 2.
            hzCounterProPreMacPer.MidValue.Threshold = 10;
            hzCounterProPreMacPer.MidValue.LoadValue = 1;
            hzCounterProPreMacPer.MidValue.DurationInSeconds = 60;
            // `default(TimeUnits)` is the enum's zero member, whatever that member is named.
            hzCounterProPreMacPer.MidValue.TimeUnits = default(TimeUnits);
            hzCounterProPreMacPer.MidValue.Enabled = true;
            hzCounterProPreMacPer.HighValue.Threshold = 50;
            hzCounterProPreMacPer.HighValue.LoadValue = 2;
            hzCounterProPreMacPer.HighValue.DurationInSeconds = 60;
            hzCounterProPreMacPer.HighValue.TimeUnits = default(TimeUnits);
            hzCounterProPreMacPer.HighValue.Enabled = true;
            result.Add(item);

            item = new CounterDescriptor("HzAvailableMachinesPercent");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 0;
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor hzCounterMachSACPer = item.StressDescriptorEx.Default;
            hzCounterMachSACPer.SeverityBy = CounterProperties.Percentage;
            // Here the mid threshold (99) is higher than the high threshold (50), the reverse of
            // the preparing-percent counter above. Unlike that counter, no `DurationInSeconds` is
            // set, so the descriptor's default duration stays in place.
            hzCounterMachSACPer.MidValue.Threshold = 99;
            hzCounterMachSACPer.MidValue.LoadValue = 1;
            hzCounterMachSACPer.MidValue.TimeUnits = default(TimeUnits);
            hzCounterMachSACPer.MidValue.Enabled = true;
            hzCounterMachSACPer.HighValue.Threshold = 50;
            hzCounterMachSACPer.HighValue.LoadValue = 2;
            hzCounterMachSACPer.HighValue.TimeUnits = default(TimeUnits);
            hzCounterMachSACPer.HighValue.Enabled = true;
            result.Add(item);

            item = new CounterDescriptor("HzHealthStatus");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 0;
            // Only this counter sets a named formatter. It is passed alongside the scale and
            // number settings rather than through `NumberFormat`.
            item.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            CounterStressDescriptor hzCounterMachHeal = item.StressDescriptorEx.Default;
            hzCounterMachHeal.SeverityBy = CounterProperties.Percentage;
            // The mid slot is applied before the high slot here, the reverse of the other
            // counters. Because the two slots are separate objects, the order does not change the
            // result. The values are 2 and 3, both with `true`.
            ApplyThreshold(hzCounterMachHeal.MidValue, true, 2, 1);
            ApplyThreshold(hzCounterMachHeal.HighValue, true, 3, 2);

            result.Add(item);

            // `MaxScale` is -17 with `MinScale` 1, the same pairing as the `XDFolder` counters use
            // with their own `MaxScale` values.
            item = new CounterDescriptor("HzAppsCount");
            item.PaintStyle.DisplayType = eCounterDisplayType.Percent;
            item.PaintStyle.DisplayBy = CounterProperties.Percentage;
            item.PaintStyle.MaxScale = -17;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "#,###,0";
            CounterStressDescriptor hzCounterPKg = item.StressDescriptorEx.Default;
            hzCounterPKg.SeverityBy = CounterProperties.Percentage;
            hzCounterPKg.DisableThresholds();
            result.Add(item);
            // Returns every descriptor added above. The collection is never empty.
            return result;

        }
    }
}
