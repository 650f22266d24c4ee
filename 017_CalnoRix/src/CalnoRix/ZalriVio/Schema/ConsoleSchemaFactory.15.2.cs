/*
 * Builds two fixed sets of counter descriptors and returns each as a new
 * CounterDescriptorCollection. Every counter follows the same sequence: construct a descriptor
 * from a name string, set its PaintStyle (display type, display-by property, scale bounds, and
 * optionally a number format or formatter name), take its StressDescriptorEx.Default, set
 * SeverityBy, then either call DisableThresholds or configure the MidValue and HighValue levels,
 * and finally Add it. The two methods share no state. Each call constructs fresh descriptor
 * objects, so nothing built by one call is reused by another. Descriptors enter each collection in
 * the order they are written.
 */
namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds nineteen descriptors: the xd session counters, then the CVAD launch counters,
        /// then three hz counters. The collection is returned only after the last Add, so an
        /// exception part way through leaves the caller with no collection rather than a partial
        /// one.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection CreateSessionCounterDescriptors()
        {
            // The collection is created inside each call, so a caller can change the returned
            // collection without affecting what later calls produce.
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection counterDescriptorCollection = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();
            // One local is reused for every counter. Each block assigns a new descriptor to it
            // before configuring it, so any setting meant for a counter must sit between that
            // counter's constructor call and its Add.
            CalnoRix.ZalriVio.Client.CounterDescriptor counterDescriptor = null;

            // The same display setup (Number, by Value) and SeverityBy Value appear in every block
            // of both methods. Changing how all counters display means editing each block.
            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("xduserSessions");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // MaxScale is a long and MinScale a uint. For this counter the scale runs from 0 to 5.
            counterDescriptor.PaintStyle.MaxScale = (long)5L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // This local is declared at its first use. Each later block reassigns it from that
            // block's own descriptor, so it never keeps pointing at an earlier counter's stress
            // settings.
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // SeverityBy is set before the thresholds are disabled. Every block that calls
            // DisableThresholds uses this same order.
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("xdAvarageLogonDuration");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // The MaxScale of -17 recurs on many counters in both methods, so searching for it
            // finds every counter that shares this scale setting. MinScale here is 60.
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 60u;
            // If read as a .NET custom numeric format, "#0" forces at least one digit and " sec"
            // is copied literally, so a value of 45 shows as "45 sec" and 0 shows as "0 sec".
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // High receives 60UL with final argument 2, and Mid below receives 30UL with final
            // argument 1. For this counter the value passed for High is therefore larger than the
            // one passed for Mid.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 60UL, 2);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 30UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("ServerLoad");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // This counter assigns a single stress field, HighValue.Threshold, to 10000. It makes
            // no ApplyThreshold call and never touches MidValue, so everything else stays as
            // Default had it.
            counterStressDescriptor.HighValue.Threshold = 10000;

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("XDApplicationInstancesInUse");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // The scale runs from 1 to 20. A MinScale of 1 is used here and on several other
            // counters, while the rest start at 0.
            counterDescriptor.PaintStyle.MaxScale = (long)20L;
            counterDescriptor.PaintStyle.MinScale = 1u;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // High gets false with 0UL, and Mid gets true with 0UL. XDPublishedApplicationsCount
            // below makes exactly the same two calls, so the two counters end with identical
            // stress settings.
            ApplyThreshold(counterStressDescriptor.HighValue, false, 0UL, 2);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 0UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("XDPublishedApplicationInUse");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)7L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Both changes are direct assignments: Mid's Threshold becomes 0 and High's Enabled
            // becomes false. No ApplyThreshold call is made, so every other field of both levels
            // keeps its Default value.
            counterStressDescriptor.MidValue.Threshold = (ulong)0L;
            counterStressDescriptor.HighValue.Enabled = false;

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("XDPublishedApplicationsCount");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)10L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // These are the same two ApplyThreshold calls as for XDApplicationInstancesInUse. Keep
            // both counters in step if one is changed.
            ApplyThreshold(counterStressDescriptor.HighValue, false, 0UL, 2);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 0UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("XDInUsePublishedRatio");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            // In C# source, "\\%" yields a backslash then %, so the stored string is #0\%. As a
            // .NET custom format, the backslash escapes %, which is then printed literally instead
            // of scaling the value by 100. A value of 42 therefore shows as "42%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // This is the only counter in either method that assigns ErrStressLevel, setting it to
            // None. All other counters leave it as their Default stress descriptor provides.
            counterStressDescriptor.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.None;
            // High gets 0UL and Mid gets 100UL, both with final argument 0. For this counter the
            // value passed for Mid is therefore the larger one, the reverse of counters such as
            // xdAvarageLogonDuration.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 0UL, 0);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 100UL, 0);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttemptsFailureRate5min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // The 5min failure rate passes 20UL and 10UL with final argument 0 on both levels. The
            // 15min counter below passes the same 20UL and 10UL but with 2 and 1, so the pair
            // differs only in that last argument.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 20UL, 0);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 10UL, 0);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttemptsFailureRate15min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Same threshold numbers as the 5min failure rate above. If those numbers change, both
            // counters need the same edit.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 20UL, 2);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 10UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADSuccessfulLaunchAttempts5min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            // The 5min and 15min success counts share one setup: the common MaxScale, MinScale 0,
            // and disabled thresholds.
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADSuccessfulLaunchAttempts15min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADFailedLaunchAttempts5min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Mid is switched off by assigning Enabled directly, and only High goes through
            // ApplyThreshold, with 1UL and 0. The 15min counter below repeats this but passes 2 as
            // the final argument.
            counterStressDescriptor.MidValue.Enabled = false;
            ApplyThreshold(counterStressDescriptor.HighValue, true, 1UL, 0);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADFailedLaunchAttempts15min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.MidValue.Enabled = false;
            // Mirrors the 5min failed-attempts counter except for the final argument, the same
            // split as between the two failure-rate counters.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 1UL, 2);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttempts5min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            // Like the success counts, the total launch attempts for both windows have their
            // thresholds disabled.
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADLaunchAttempts15min");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("CVADBlackHoleConsecutiveFailedAttemptsCount");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // No MaxScale is assigned here, so this counter keeps whatever MaxScale its
            // constructor leaves. The same is true of hzUserSessions and HzMaxConnectionCount.
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // High gets 4UL with final argument 2, and Mid gets 1UL with final argument 1.
            ApplyThreshold(counterStressDescriptor.HighValue, true, 4UL, 2);
            ApplyThreshold(counterStressDescriptor.MidValue, true, 1UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("hzUserSessions");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MinScale = 1u;
            // If used as a .NET custom format, the commas between digit placeholders enable group
            // separators, so 1234567 shows as "1,234,567" under a culture that groups with commas.
            // The trailing 0 placeholder makes zero show as "0" rather than an empty string.
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("hzServerLoadPreference");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)5L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // This counter names a formatter through FormatterName instead of setting
            // NumberFormat, and its scale runs 0 to 5.
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // In this and the next hz block, Mid is configured before High, the reverse order of
            // the earlier blocks. Mid gets 4UL with 1, and High gets 5UL with 2.
            ApplyThreshold(counterStressDescriptor.MidValue, true, 4UL, 1);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 5UL, 2);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("hzRdsServerHealth");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // Same formatter as hzServerLoadPreference, but using the common MaxScale value
            // instead of 5.
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;

            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Mid gets 2UL with 1, and High gets 3UL with 2. HzServerHealthStatus and
            // HzSubscriptionLicenseHealth in the broker method make the same pair of calls.
            ApplyThreshold(counterStressDescriptor.MidValue, true, 2UL, 1);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 3UL, 2);

            counterDescriptorCollection.Add(counterDescriptor);
            return counterDescriptorCollection;
        }

        /// <summary>
        /// Builds ten descriptors covering desktops, broker and hypervisor counters, and hz
        /// connection, license and certificate counters. It follows the same construct, style,
        /// stress and Add sequence as the session method and likewise returns a new collection per
        /// call.
        /// </summary>
        private CalnoRix.ZalriVio.Client.CounterDescriptorCollection CreateBrokerCounterDescriptors()
        {
            CalnoRix.ZalriVio.Client.CounterDescriptorCollection counterDescriptorCollection = new CalnoRix.ZalriVio.Client.CounterDescriptorCollection();
            CalnoRix.ZalriVio.Client.CounterDescriptor counterDescriptor = null;
            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("xdRegisteredDesktops");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 0u;

            // The stress local is declared here at the first counter, then reassigned from each
            // later descriptor's Default, as in the session method.
            CalnoRix.ZalriVio.Client.CounterStressDescriptor counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("xdBrokerHealth");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Mid is 95 and High is 89, so High's value lies below Mid's on this percentage
            // counter scaled 0 to 100. Both are direct Threshold assignments, leaving the other
            // level fields untouched.
            counterStressDescriptor.MidValue.Threshold = (ulong)95L;
            counterStressDescriptor.HighValue.Threshold = (ulong)89L;

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("xdHypervisorConnectionsAvailable");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Same layout as xdBrokerHealth, including the escaped percent format and 0 to 100
            // scale.
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.MidValue.Threshold = (ulong)99L;
            // The thresholds are set by direct assignment rather than through ApplyThreshold, so only
            // Threshold changes and the rest of each level stays as Default left it.
            counterStressDescriptor.HighValue.Threshold = (ulong)95L;

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("HzTotalConnections");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)100L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // Total connections are scaled 0 to 100 but use the grouped number format rather than
            // a percent sign, and have no thresholds.
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("HzMaxConnectionCount");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Same pattern as hzUserSessions: MinScale 1 with no MaxScale assigned, the grouped
            // format, and disabled thresholds.
            counterDescriptor.PaintStyle.MinScale = 1u;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();
            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("HzConnectionServerCount");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Uses the common MaxScale with MinScale 1, and thresholds are disabled.
            counterDescriptor.PaintStyle.MaxScale = (long)-17L;
            counterDescriptor.PaintStyle.MinScale = 1u;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterStressDescriptor.DisableThresholds();

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("HzServerHealthStatus");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // The scale bounds are 0 and 1. The stress calls below are the same Mid 2UL/1 and High
            // 3UL/2 pair used by hzRdsServerHealth and HzSubscriptionLicenseHealth.
            counterDescriptor.PaintStyle.MaxScale = (long)1L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(counterStressDescriptor.MidValue, true, 2UL, 1);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 3UL, 2);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("hzConnectionServerLicenseHealth");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)0L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // Uses the ReveresedCleanLabeledCounterFormatter name rather than
            // CleanLabeledCounterFormatter. hzConnectionServerCertificateValid at the end of this
            // method uses the same formatter and scale.
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // Mid gets false with 0UL and 0, and High gets true with 1UL and 1. The final argument
            // for High here is 1, not the 2 passed by the other health counters.
            ApplyThreshold(counterStressDescriptor.MidValue, false, 0UL, 0);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 1UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("HzSubscriptionLicenseHealth");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            // MaxScale and MinScale are both 0, with the non-reversed formatter and the same
            // stress pair as HzServerHealthStatus.
            counterDescriptor.PaintStyle.MaxScale = (long)0L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.CleanLabeledCounterFormatter;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(counterStressDescriptor.MidValue, true, 2UL, 1);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 3UL, 2);

            counterDescriptorCollection.Add(counterDescriptor);

            counterDescriptor = new global::CalnoRix.ZalriVio.Client.CounterDescriptor("hzConnectionServerCertificateValid");
            counterDescriptor.PaintStyle.DisplayType = global::CalnoRix.ZalriVio.eCounterDisplayType.Number;
            counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            counterDescriptor.PaintStyle.MaxScale = (long)0L;
            counterDescriptor.PaintStyle.MinScale = 0u;
            // Configured identically to hzConnectionServerLicenseHealth: same scale, formatter and
            // stress calls. Changing one without the other makes the two counters diverge.
            counterDescriptor.PaintStyle.FormatterName = global::CalnoRix.ZalriVio.Client.CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;
            counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            counterStressDescriptor.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(counterStressDescriptor.MidValue, false, 0UL, 0);
            ApplyThreshold(counterStressDescriptor.HighValue, true, 1UL, 1);

            counterDescriptorCollection.Add(counterDescriptor);
            // Returned only after the tenth Add, with counters in the order they were built.
            return counterDescriptorCollection;
        }
    }
}
