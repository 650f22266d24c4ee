/*
 * Builds the column descriptors for a console view and returns them as one
 * CounterDescriptorCollection. The columns fall into three regions: desktop and machine objects,
 * launch, connection and registration events, and quick status counters. Each column is one block
 * with the same steps: construct a CounterDescriptor from a counter name, set its PaintStyle
 * (display type, scale and sometimes a number or formatter name), take its
 * StressDescriptorEx.Default, set SeverityBy in most blocks, and then configure thresholds before
 * adding it to the collection. Thresholds are set in one of three ways: DisableThresholds,
 * ApplyThreshold on each level, or direct assignment to Threshold, LoadValue and Enabled.
 */
using ZalriVio.Common.Enums;
using System;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Customized Citrix ZalriVio Console
    /// </summary>
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Takes no input and adds 46 descriptors: 23 in the objects region, 12 in the events
        /// region and 11 in the quick status region. The locals dsc and stress are reused by every
        /// block. So a new block must reassign stress from its own dsc before it touches
        /// thresholds, or the settings land on the previous column's stress descriptor.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection Console()
        {
            // A new collection is created on each call, so each caller gets its own set of
            // descriptors and this method keeps no state between calls.
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection columns = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();

            #region XenDesktop Objects

            // Each block starts by replacing dsc with a new descriptor. The string is the counter
            // name, and it is the only thing that tells the columns apart.
            CalnoRix.ZalriVio.Client.CounterDescriptor dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdComputers");

            // Most bar chart columns in the first two regions use a 0 to 100 scale. The exceptions
            // are noted at their own blocks.
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            // stress is bound to this descriptor's Default stress object. Every later block that
            // reuses the variable assigns it again right after creating its descriptor.
            CalnoRix.ZalriVio.Client.CounterStressDescriptor stress = dsc.StressDescriptorEx.Default;
            // ApplyThreshold runs after DisableThresholds, so whatever it sets is applied on top
            // of the disabled state. Swapping the order would let DisableThresholds act last on
            // both levels.
            stress.DisableThresholds();
            // In most ApplyThreshold calls the last argument is 2 when the level is HighValue and
            // 1 when it is MidValue. The blocks that break this pairing are easy to spot by
            // comparison.
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            // Disables thresholds and sets nothing else on the stress descriptor. SeverityBy is
            // left at whatever the new descriptor starts with.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdUnmanagedComputers");

            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            // The call goes through dsc directly, and stress is not reassigned in this block. So
            // stress still refers to the xdComputers stress descriptor at this point, and any
            // stress.X line added to this block would change that earlier column.
            dsc.StressDescriptorEx.Default.DisableThresholds();
            columns.Add(dsc);

            // Compared with its neighbours, this column neither sets SeverityBy nor calls
            // DisableThresholds, and only applies the two levels with zero thresholds.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("FolderxdUserSessions");

            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            dsc.PaintStyle.NumberFormat = "";
            stress = dsc.StressDescriptorEx.Default;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            // Unlike the other columns, this scale does not start at zero. MinScale is 60 and
            // MaxScale is 100, so the bar covers a span of 40.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdAverageLogonDuration");

            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 60;
            // Read as a .NET custom numeric format, "#0 sec" rounds to a whole number and appends
            // the text. For example, 75.6 shows as "76 sec".
            dsc.PaintStyle.NumberFormat = "#0 sec";
            stress = dsc.StressDescriptorEx.Default;
            // SeverityBy is set to EventValue here and in most columns below. Columns that skip
            // this line keep the descriptor's starting value.
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // Thresholds of 60 and 30 are passed with true as the second argument. Most columns in
            // this region pass false.
            ApplyThreshold(stress.HighValue, true, 60, 2);
            ApplyThreshold(stress.MidValue, true, 30, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdFailedMachines");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The high level gets 90 and the mid level gets 80, both with false. These are the
            // only non-zero thresholds among the computer columns.
            ApplyThreshold(stress.HighValue, false, 90, 2);
            ApplyThreshold(stress.MidValue, false, 80, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdMachinesAvailable");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            // The C# literal "#0\\%" holds the format #0\%. In .NET custom numeric formats the
            // backslash makes the percent sign literal, so 42 shows as "42%" and is not multiplied
            // by 100 into "4200%".
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdUserConnectionFailuresPerHour");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            // The two levels differ here. The high level gets false and 0, and the mid level gets
            // true and 1.
            ApplyThreshold(stress.MidValue, true, 1, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("AvgSessionPerComputer");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("MinSessionPerComputer");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // SeverityBy is set, but DisableThresholds follows and no level is configured
            // afterwards. The column therefore keeps the severity source with its thresholds
            // turned off.
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("MaxSessionPerComputer");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            // As in the xdUnmanagedComputers block, stress is not reassigned here. It still refers
            // to MinSessionPerComputer's stress descriptor until the next block assigns it again.
            dsc.StressDescriptorEx.Default.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsAvailable");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdTotalDesktops");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            // This uses the same literal-percent format and zero-threshold pattern as
            // xdMachinesAvailable.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdPercentageofDesktopsAvailable");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);


            columns.Add(dsc);

            // The four columns from here through xdDesktopsUnregistered share the same
            // configuration: EventValue severity with zero thresholds at both levels.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsDisconnected");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsInUse");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsNeverRegistered");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsPreparing");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdDesktopsUnregistered");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            ApplyThreshold(stress.MidValue, false, 0, 1);
            columns.Add(dsc);

            // The XDFolder in-use columns and xdPublishedApplications start their scales at 1
            // instead of 0 and use smaller maxima: 40 here, 15 and 20 further down.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("XDFolderPublishedInstancesInUse");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 40;
            dsc.PaintStyle.MinScale = 1;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The same three-line pattern is used for XDFolderPublishedAppsInUse and
            // xdPublishedApplications. It sets only a mid level at threshold 1 with load 0 and
            // turns the high level off, without calling ApplyThreshold.
            stress.MidValue.Threshold = 1;
            stress.MidValue.LoadValue = 0;
            stress.HighValue.Enabled = false;
            columns.Add(dsc);

            // This block has the same 1 to 40 scale as the published-instances column, but
            // configures its levels through ApplyThreshold.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("XDFolderDesktopInstancesInUse");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 40;
            dsc.PaintStyle.MinScale = 1;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 0, 2);
            // This is the only XDFolder column that uses ApplyThreshold for both levels. Its mid
            // call passes 0 as the last argument, where most columns pass 1.
            ApplyThreshold(stress.MidValue, true, 1, 0);
            columns.Add(dsc);


            // The maximum scale is 15 here. Thresholds use the same mid-only pattern described at
            // XDFolderPublishedInstancesInUse.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("XDFolderPublishedAppsInUse");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 15;
            dsc.PaintStyle.MinScale = 1;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.MidValue.Threshold = 1;
            stress.MidValue.LoadValue = 0;
            stress.HighValue.Enabled = false;
            columns.Add(dsc);

            // The maximum scale is 20 here. Otherwise this block matches the
            // XDFolderPublishedAppsInUse block.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("xdPublishedApplications");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 20;
            dsc.PaintStyle.MinScale = 1;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.MidValue.Threshold = 1;
            stress.MidValue.LoadValue = 0;
            stress.HighValue.Enabled = false;
            columns.Add(dsc);

            // This ratio column uses the literal-percent format on a 1 to 100 scale.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("XDFolderInUsePublishedRatio");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The mid threshold is 100 and the high threshold is 1, both with LoadValue 0. Enabled
            // is not assigned on either level, so both keep the descriptor's starting state.
            stress.MidValue.Threshold = 100;
            stress.MidValue.LoadValue = 0;
            stress.HighValue.Threshold = 1;
            stress.HighValue.LoadValue = 0;
            columns.Add(dsc);

            #endregion


            #region CVAD Events

            // The events region follows the same block shape. All of its columns set SeverityBy to
            // EventValue on a 0 or 1 to 100 bar chart.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADConnectionFailures15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The high level gets 25 and the mid level gets 5, both with true.
            // CVADRegistrationFailures15min below passes the same numbers with false.
            ApplyThreshold(stress.HighValue, true, 25, 2);
            ApplyThreshold(stress.MidValue, true, 5, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADActiveRegistrationIncidentsCount");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The high level gets 10 and the mid level gets 3, both with false. These are the
            // smallest thresholds in the events region that still set both levels.
            ApplyThreshold(stress.HighValue, false, 10, 2);
            ApplyThreshold(stress.MidValue, false, 3, 1);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADRegistrationFailures15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 25, 2);
            ApplyThreshold(stress.MidValue, false, 5, 1);
            columns.Add(dsc);

            // The scale starts at 1. The thresholds are 50 for the high level and 20 for the mid
            // level, with false.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADImpactedVdaPercent15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 1;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, false, 50, 2);
            ApplyThreshold(stress.MidValue, false, 20, 1);
            columns.Add(dsc);

            // The 5 minute failure rate passes 0 as the last argument on both levels. The 15
            // minute block below passes the same thresholds, 20 and 10, with 2 and 1.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttemptsFailureRate5min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, true, 20, 0);
            ApplyThreshold(stress.MidValue, true, 10, 0);
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttemptsFailureRate15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            ApplyThreshold(stress.HighValue, true, 20, 2);
            ApplyThreshold(stress.MidValue, true, 10, 1);
            columns.Add(dsc);

            // The successful launch counters here and the launch attempt counters further down all
            // keep EventValue severity but disable their thresholds.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADSuccessfulLaunchAttempts5min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADSuccessfulLaunchAttempts15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);


            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADFailedLaunchAttempts5min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The mid level is switched off first, and only the high level is then set through
            // ApplyThreshold. The 15 minute block below differs only in the last argument, 2
            // instead of 0.
            stress.MidValue.Enabled = false;
            ApplyThreshold(stress.HighValue, true, 1, 0);
            columns.Add(dsc);

            // This block matches the 5 minute failed-launch block except for the last
            // ApplyThreshold argument.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADFailedLaunchAttempts15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.MidValue.Enabled = false;
            ApplyThreshold(stress.HighValue, true, 1, 2);
            columns.Add(dsc);

            // The total launch attempt counters use the same disabled-threshold setup as the
            // successful launch counters.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttempts5min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttempts15min");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.BarChart;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            #endregion
            #region CVAD Quick Status Counters


            // The quick status counters switch to Text display. Most of them set only MinScale and
            // leave MaxScale at the descriptor's starting value.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("hzMachineCount");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            // Read as a .NET custom numeric format, "#,###,0" groups digits by thousands and
            // always shows at least one digit. For example, 1234567 shows as "1,234,567" and 0
            // shows as "0".
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            // This and the next five counters repeat the hzMachineCount setup unchanged: Text
            // display, grouped whole numbers and disabled thresholds.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzTotalUserSessions");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzDisconnectedSessions");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);


            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzAvailableMachines");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzMachinesInUse");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzProblematicMachines");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HZPreparingMachines");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);

            // This block assigns some properties twice. MinScale becomes 0 and NumberFormat
            // becomes "#0\%" through the later lines, which replace the 1 and "#,###,0" set just
            // above.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HZPreparingMachinesPercent");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            // SeverityBy is set once through dsc and again through stress below. Both lines reach
            // the same Default object, so the second assignment repeats the first.
            dsc.StressDescriptorEx.Default.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The mid level is set at 10 and the high level at 50. Each gets a load from ItemLoad,
            // a 60 second duration and TimeUnits None, and each is enabled directly without
            // ApplyThreshold.
            stress.MidValue.Threshold = 10;
            stress.MidValue.LoadValue = (int)global::ZalriVio.Common.Enums.ItemLoad.Medium;
            stress.MidValue.DurationInSeconds = 60;
            stress.MidValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.None;
            stress.MidValue.Enabled = true;
            stress.HighValue.Threshold = 50;
            stress.HighValue.LoadValue = (int)global::ZalriVio.Common.Enums.ItemLoad.High;
            stress.HighValue.DurationInSeconds = 60;
            stress.HighValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.None;
            stress.HighValue.Enabled = true;
            columns.Add(dsc);

            // This block uses the same direct level assignments as the preparing percentage, but
            // with thresholds of 99 for the mid level and 50 for the high level. DurationInSeconds
            // is not assigned on either level.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzAvailableMachinesPercent");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            dsc.PaintStyle.NumberFormat = "#0\\%";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.MidValue.Threshold = 99;
            stress.MidValue.LoadValue = (int)global::ZalriVio.Common.Enums.ItemLoad.Medium;
            stress.MidValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.None;
            stress.MidValue.Enabled = true;
            stress.HighValue.Threshold = 50;
            stress.HighValue.LoadValue = (int)global::ZalriVio.Common.Enums.ItemLoad.High;
            stress.HighValue.TimeUnits = global::ZalriVio.Common.Enums.TimeUnits.None;
            stress.HighValue.Enabled = true;
            columns.Add(dsc);

            // This column uses a named formatter in place of a NumberFormat. It is the only column
            // in this method that sets FormatterName.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzHealthStatus");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 0;
            dsc.PaintStyle.FormatterName = CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            // The mid level is set before the high level here, the reverse of every other column.
            // The two calls touch different levels, so the order only matters if ApplyThreshold
            // reads the other level.
            ApplyThreshold(stress.MidValue, true, 2, 1);
            ApplyThreshold(stress.HighValue, true, 3, 2);
            columns.Add(dsc);

            // The last column is a Text display counter with a 1 to 100 scale, grouped number
            // format and disabled thresholds.
            dsc = new CalnoRix.ZalriVio.Client.CounterDescriptor("HzAppsCount");
            dsc.PaintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.Text;
            dsc.PaintStyle.MaxScale = 100;
            dsc.PaintStyle.MinScale = 1;
            dsc.PaintStyle.NumberFormat = "#,###,0";
            stress = dsc.StressDescriptorEx.Default;
            stress.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.EventValue;
            stress.DisableThresholds();
            columns.Add(dsc);
            #endregion




            // The returned collection holds the descriptors in the order of their Add calls above.
            return columns;
        }
    }
}
