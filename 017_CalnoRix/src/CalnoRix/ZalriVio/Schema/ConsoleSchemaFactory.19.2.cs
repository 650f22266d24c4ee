using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client;

using paClient.Core;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {

        /// <summary>
        /// Builds a new descriptor collection on every call, covering machine, session, broker,
        /// farm, pool, connector and cloud data-collection counters. Entries are added in the order
        /// of the blocks below, and the caller gets back the list that was filled here.
        /// </summary>
        private CounterDescriptorCollection CloudConnectorsCounterDescriptorCollection()
            {
            CounterDescriptorCollection list = new CounterDescriptorCollection();
            // One variable is reused for every counter. Each block must assign a new
            // CounterDescriptor before touching PaintStyle or the stress levels. Otherwise the
            // edits land on the descriptor already added by the previous block, and that counter's
            // settings change silently.
            CounterDescriptor counterDescriptor = null;

            #region // CloudConnectorsCounterDescriptorCollection

            #region Machines
            counterDescriptor = new CounterDescriptor(CounterNames.Machines);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            // Several count counters in this method share this same negative MaxScale. Keep it
            // identical to theirs if this block is copied or edited.
            counterDescriptor.PaintStyle.MaxScale = -17;
            // The level variable is declared here and reassigned in every later block. Each block
            // has to point it at its own descriptor's StressDescriptorEx.Default first. Skipping
            // that step would apply the new thresholds to the previous counter.
            CounterStressDescriptor level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Thresholds are turned off, so this count is only displayed and never rated.
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region VMCount
            counterDescriptor = new CounterDescriptor(CounterNames.VmCount);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Throughout this method the mid level uses LoadValue 1 and the high level uses
            // LoadValue 2. Keep that pairing when adding levels, unless a block below sets it
            // differently on purpose.
            level.MidValue.LoadValue = 1;
            level.MidValue.Threshold = 1;
            level.HighValue.LoadValue = 2;
            level.HighValue.Threshold = 2;
            list.Add(counterDescriptor);
            #endregion

            #region xdDeliveryGroups
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopDeliveryGroups);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.LoadValue = 1;
            level.MidValue.Threshold = 1;
            level.HighValue.LoadValue = 2;
            level.HighValue.Threshold = 2;
            list.Add(counterDescriptor);
            #endregion

            #region xdHealthyBrokers
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopHealthyBrokers);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            // The backslash escapes the percent sign, so .NET prints it as a literal and does not
            // multiply by 100. For example, a value of 87 shows as "87%", not "8700%". The counter
            // must therefore already hold a 0 to 100 value, which matches MinScale 0 and MaxScale
            // 100.
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.LoadValue = 1;
            // Mid and high share the threshold 99. They are told apart only by LoadValue and by
            // ReversedLogic, which is set on the high level alone.
            level.MidValue.Threshold = 99;
            level.HighValue.LoadValue = 2;
            level.HighValue.Threshold = 99;
            // ReversedLogic is set only on HighValue. The mid level keeps the default comparison
            // even though it uses the same threshold.
            level.HighValue.ReversedLogic = true;
            list.Add(counterDescriptor);
            #endregion

            #region UserSessions
            counterDescriptor = new CounterDescriptor(CounterNames.UserSessions);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region Logon time
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopAverageLogonDuration);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 60;
            // The value is formatted as whole seconds. For example, 42.6 shows as "43 sec". The
            // scale runs from 0 to 60, and the high threshold sits at the top of that scale.
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Only Threshold is set on these levels. LoadValue and Enabled keep whatever the
            // stress descriptor holds by default, unlike the blocks that set LoadValue 1 and 2
            // explicitly.
            level.MidValue.Threshold = 30;
            level.HighValue.Threshold = 60;
            list.Add(counterDescriptor);
            #endregion

            #region xdDeliveryGroupsAvailable
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopDeliveryGroupsAvailable);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.LoadValue = 1;
            // The threshold and reversed-logic settings are the same as the healthy brokers block.
            // Change both blocks together if the two percentages should stay rated alike.
            level.MidValue.Threshold = 99;
            level.HighValue.LoadValue = 2;
            level.HighValue.Threshold = 99;
            level.HighValue.ReversedLogic = true;
            list.Add(counterDescriptor);
            #endregion

            #region xdFailedMachines

            // No DisplayBy, MinScale or MaxScale is set here, so this counter keeps the
            // descriptor's default scale and display source.
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopFailedMachines);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Only the mid level is used for this counter. Because the high level is switched off,
            // the counter can reach the mid rating but never the high one.
            level.MidValue.Threshold = 1;
            level.HighValue.Enabled = false;
            list.Add(counterDescriptor);

            #endregion

            #region User connection failures

            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopFailuredUserConnection);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            // This is a literal percent sign, as in the other percentage counters. The value is
            // shown as given: 5 displays as "5%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.LoadValue = 1;
            level.MidValue.Threshold = 1;
            // The high level is reversed and has threshold 0, while the mid level has threshold 1
            // with the normal comparison.
            level.HighValue.ReversedLogic = true;
            level.HighValue.Threshold = 0;
            level.HighValue.LoadValue = 2;
            list.Add(counterDescriptor);

            #endregion

            #region AvgSessionPerComputer

            // The three per-computer session counters set only the display type. Their scale and
            // display source stay at the defaults, and their thresholds are disabled.
            counterDescriptor = new CounterDescriptor(CounterNames.AvgSessionPerComputer);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;

            level = counterDescriptor.StressDescriptorEx.Default;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            #endregion

            #region MinSessionPerComputer

            counterDescriptor = new CounterDescriptor(CounterNames.MinSessionPerComputer);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;

            level = counterDescriptor.StressDescriptorEx.Default;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            #endregion

            #region MaxSessionPerComputer

            counterDescriptor = new CounterDescriptor(CounterNames.MaxSessionPerComputer);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;

            level = counterDescriptor.StressDescriptorEx.Default;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            #endregion MaxSessionPerComputer

            #region HzFarms
            // MinScale is 1 here, while the plain count counters above start at 0.
            counterDescriptor = new CounterDescriptor(CounterNames.HzFarms);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = -17;
            // The commas between the digit placeholders make .NET insert group separators. For
            // example, 12345 shows as "12,345" with the current culture's separator.
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region HzAvailableFarms
            counterDescriptor = new CounterDescriptor(CounterNames.HzAvailableFarms);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region HzAvailableFarmsPercent
            // This block and the desktop pools percent block use the same settings. Keep the two
            // blocks in step.
            counterDescriptor = new CounterDescriptor(CounterNames.HzAvailableFarmsPercent);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // The mid level is at 99 and the high level at 33, both with no time units. The two
            // levels use different cut-offs, unlike the 99/99 percentage blocks above, which
            // separate their levels with ReversedLogic instead.
            level.MidValue.Threshold = 99;
            level.MidValue.LoadValue = 1;
            // TimeUnits.Without is set explicitly on both levels so that neither one relies on the
            // descriptor's default time units.
            level.MidValue.TimeUnits = TimeUnits.Without;
            // Enabled is set to true explicitly on both levels, rather than relying on the
            // defaults.
            level.MidValue.Enabled = true;
            level.HighValue.Threshold = 33;
            level.HighValue.LoadValue = 2;
            level.HighValue.TimeUnits = TimeUnits.Without;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);
            #endregion

            #region HzDesktopPools
            counterDescriptor = new CounterDescriptor(CounterNames.HzDesktopPools);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region HzAvailableDesktopPools
            counterDescriptor = new CounterDescriptor(CounterNames.HzAvailableDesktopPools);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);
            #endregion

            #region HzAvailableDesktopPoolsPercent
            counterDescriptor = new CounterDescriptor(CounterNames.HzAvailableDesktopPoolsPercent);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.Threshold = 99;
            level.MidValue.LoadValue = 1;
            level.MidValue.TimeUnits = TimeUnits.Without;
            level.MidValue.Enabled = true;
            level.HighValue.Threshold = 33;
            level.HighValue.LoadValue = 2;
            level.HighValue.TimeUnits = TimeUnits.Without;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);
            #endregion

            #region UMP
            counterDescriptor = new CounterDescriptor(CounterNames.CUDCLastCollectionDuration);
            // This is the only counter in the method that uses the Percentage display type. All
            // the others use CleanValue.
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            // The labeled formatter shows the state with its label rather than as a raw number.
            // The scale runs from 1 to 2.
            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionState);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Only the high level is active here, and its threshold 2 equals MaxScale. The mid
            // level is switched off, so this counter can reach only the high rating.
            level.MidValue.Enabled = false;
            level.HighValue.Threshold = 2;
            level.HighValue.LoadValue = 2;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);

            // Each ...Time counter uses three decimals followed by "sec". For example, 1.23456
            // shows as "1.235 sec". The matching ...Requests counter uses the same scale but no
            // number format.
            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionTotalTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            // The data-collection counters all use a 0 to 1 scale, even though their values are
            // times and counts.
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            // This is one of the two retry counters in the cloud block that are rated. The mid
            // level is at 5 and the high level at 10.
            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionRetryCount);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.MidValue.Threshold = 5;
            level.MidValue.LoadValue = 1;
            level.MidValue.Enabled = true;
            level.HighValue.Threshold = 10;
            level.HighValue.LoadValue = 2;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionRetryCountLastHour);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // The last-hour retry count uses twice the thresholds of the plain retry count: mid at
            // 10 and high at 20.
            level.MidValue.Threshold = 10;
            level.MidValue.LoadValue = 1;
            level.MidValue.Enabled = true;
            level.HighValue.Threshold = 20;
            level.HighValue.LoadValue = 2;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationInstancesTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationInstancesRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionCatalogsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionCatalogsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionCloudConnectorsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionCloudConnectorsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionDeliveryGroupsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionDeliveryGroupsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionMachinesTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionMachinesRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionResourceLocationsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionResourceLocationsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionSessionsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionSessionsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionConnectionFailureLogsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionConnectionFailureLogsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionConnectionsTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0.000 sec";
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionConnectionsRequests);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            // The throttling-error counters are only displayed and have no thresholds, the same as
            // the request counters.
            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionMachinesThrottlingErrors);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionSessionsThrottlingErrors);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationsThrottlingErrors);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.CVADDataCollectionApplicationInstancesThrottlingErrors);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            // The remaining cloud counters are added by name through a helper instead of through
            // individual blocks. Each name string must match a counter name exactly.
            AddLatencyCounter(list, @"CVADDataCollectionFullReloadTime", true);
            // The trailing true is passed only for the ...Time names. The ...Requests names use
            // the helper's default for that parameter.
            AddLatencyCounter(list, @"CVADDataCollectionIncrementalReloadTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionApplicationsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionApplicationsIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionApplicationsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionApplicationsIncrementalTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionApplicationInstancesFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionApplicationInstancesIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionApplicationInstancesFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionApplicationInstancesIncrementalTime", true);
            // Catalogs, cloud connectors, delivery groups and resource locations get only Full
            // entries here. The other groups get both Full and Incremental entries.
            AddLatencyCounter(list, @"CVADDataCollectionCatalogsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionCatalogsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionCloudConnectorsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionCloudConnectorsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionDeliveryGroupsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionDeliveryGroupsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionMachinesFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionMachinesIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionMachinesFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionMachinesIncrementalTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionResourceLocationsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionResourceLocationsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionSessionsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionSessionsIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionSessionsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionSessionsIncrementalTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionConnectionFailureLogsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionConnectionFailureLogsIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionConnectionFailureLogsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionConnectionFailureLogsIncrementalTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionConnectionsFullRequests");
            AddLatencyCounter(list, @"CVADDataCollectionConnectionsIncrementalRequests");
            AddLatencyCounter(list, @"CVADDataCollectionConnectionsFullTime", true);
            AddLatencyCounter(list, @"CVADDataCollectionConnectionsIncrementalTime", true);
            #endregion

            #region Cloud Connector
            counterDescriptor = new CounterDescriptor(CounterNames.ConnectorCount);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            // MinScale and MaxScale are both 0 for the connector count, and its thresholds are
            // disabled.
            counterDescriptor.PaintStyle.MaxScale = 0;
            // Thresholds are disabled directly on the descriptor's default level, without going
            // through the level variable or setting SeverityBy.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            list.Add(counterDescriptor);

            // "PaintStyle = { ... }" is a nested object initializer. It sets members on the
            // existing PaintStyle instance and does not replace that instance. MinScale is 1,
            // while most percentage counters in this method start at 0.
            counterDescriptor = new CounterDescriptor(CounterNames.ConnectedCloudConnectors)
            {
                PaintStyle = { DisplayType = eCounterDisplayType.CleanValue, DisplayBy = CounterProperties.AbsoluteValue, MaxScale = 100, MinScale = 1, NumberFormat = "#0\\%" }
            };
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // The mid level is at 99 and the high level at 50, both with no time units. The high
            // cut-off here is 50, compared with 33 for the farm and pool percentages.
            level.MidValue.Threshold = 99;
            level.MidValue.LoadValue = 1;
            level.MidValue.TimeUnits = TimeUnits.Without;
            level.MidValue.Enabled = true;
            level.HighValue.Threshold = 50;
            level.HighValue.LoadValue = 2;
            level.HighValue.TimeUnits = TimeUnits.Without;
            level.HighValue.Enabled = true;
            list.Add(counterDescriptor);
            #endregion

            #region VDA

            // The VDA timing counters are display-only. They use the same negative MaxScale as the
            // count counters above.
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopTotalTime);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopTimeSinceNonCached);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = -17;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            level.DisableThresholds();
            list.Add(counterDescriptor);

            // This is a 0 or 1 flag, shown with the labeled formatter on a 0 to 1 scale.
            counterDescriptor = new CounterDescriptor(CounterNames.xenDesktopIsLastCycleFromCache);
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CleanValue;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.AbsoluteValue;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.MaxScale = 1;
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            level = counterDescriptor.StressDescriptorEx.Default;
            level.SeverityBy = CounterProperties.AbsoluteValue;
            // Both levels use threshold 1. Mid has LoadValue 0 and high has LoadValue 1, unlike
            // the 1 and 2 pairing used elsewhere in this method. Only the high level is reversed.
            level.MidValue.Threshold = 1;
            level.MidValue.LoadValue = 0;
            level.HighValue.Threshold = 1;
            level.HighValue.LoadValue = 1;
            level.HighValue.ReversedLogic = true;
            list.Add(counterDescriptor);
            #endregion

            #endregion // CloudConnectorsCounterDescriptorCollection

            // The list holds every descriptor added above, in the order they were added, including
            // the ones added through the helper.
            return list;
        }
    }
}
