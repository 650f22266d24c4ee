/*
 * Builds the counter descriptor collections for two counter groups, one private method per group,
 * each returning a new CounterDescriptorCollection filled in a fixed order. Every counter follows
 * the same recipe: create a descriptor by name, set its paint style (row display driven by Col2, a
 * scale range, and sometimes a number format or a named formatter), then take that counter's
 * default stress descriptor, point severity at Col2 too, set or switch off its mid and high
 * thresholds, and add it. The locals counter and stress are reassigned for each block, so each
 * block must fetch stress from the counter it has just created. Each call creates fresh
 * descriptors.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Builds the 19 main-group descriptors; they sit in the returned collection in the order
		/// the Add calls run here, and every one uses CounterRow display with both DisplayBy and
		/// SeverityBy set to Col2.
		/// </summary>
		private CounterDescriptorCollection BuildMainCounterSchema()
		{
			var counters = new CounterDescriptorCollection();

			// Session count on a 0 to 5 scale, with its thresholds switched off through
			// DisableThresholds instead of per-level ApplyThreshold calls.
			var counter =new  CounterDescriptor("xduserSessions");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 5;
			counter.PaintStyle.MinScale = 0;

			// stress has to be read from the counter just constructed; reading it before the new
			// CounterDescriptor line would reconfigure the previous counter's stress descriptor
			// instead.
			var stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("xdAvarageLogonDuration");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 60;
			// With "#0 sec" the value is rounded to a whole number and followed by a literal "
			// sec", so 12.6 prints as "13 sec" and 0 as "0 sec".
			counter.PaintStyle.NumberFormat = "#0 sec";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Thresholds ascend from mid (30) to high (60), and the last argument is 1 for mid and
			// 2 for high, the pairing most graded counters in this method use.
			ApplyThreshold(stress.HighValue, true, 60, 2);
			ApplyThreshold(stress.MidValue, true, 30, 1);
			counters.Add(counter);
			
			counter = new CounterDescriptor("ServerLoad");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Only the high threshold is set, directly on the property; the mid level and both
			// enabled flags keep whatever the default stress descriptor starts with.
			stress.HighValue.Threshold =10000;
			counters.Add(counter);

			counter = new CounterDescriptor("XDApplicationInstancesInUse");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 20;
			counter.PaintStyle.MinScale = 1;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.HighValue, false, 0, 2); //Not enabled
			ApplyThreshold(stress.MidValue, true, 0, 1); //by Default - Enabled
			counters.Add(counter);

			counter = new CounterDescriptor("XDPublishedApplicationInUse");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 7;
			counter.PaintStyle.MinScale = 1;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Unlike its neighbours, this counter sets mid to 0 and turns high off through the
			// properties themselves rather than through ApplyThreshold.
			stress.MidValue.Threshold = 0;
			stress.HighValue.Enabled = false;
			counters.Add(counter);

			counter = new CounterDescriptor("XDPublishedApplicationsCount");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 10;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.HighValue, false, 0, 2);
			ApplyThreshold(stress.MidValue, true, 0, 1);
			counters.Add(counter);

			counter = new CounterDescriptor("XDInUsePublishedRatio");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 1;
			// The backslash escapes the percent sign, so .NET formatting prints it literally
			// instead of multiplying by 100: a value of 42 shows as "42%", not "4200%".
			counter.PaintStyle.NumberFormat = "#0\\%";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// The only counter in this file that sets ErrStressLevel; all others leave it at the
			// stress descriptor's default.
			stress.ErrStressLevel = CounterErrorStressLevel.Error;
			// Both levels pass 0 as the last argument, and mid (100) sits above high (0), the
			// reverse of the ascending 10 and 20 used by the failure-rate counters that follow.
			ApplyThreshold(stress.HighValue, true, 0,0);
			ApplyThreshold(stress.MidValue, true, 100,0);
			counters.Add(counter);
			
			counter = new CounterDescriptor("CVADLaunchAttemptsFailureRate5min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 1;
			counter.PaintStyle.NumberFormat = "#0\\%";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// The 5min rate passes 0 as the last argument at both levels, while the 15min twin
			// below uses the same 10 and 20 thresholds but passes 1 and 2.
			ApplyThreshold(stress.HighValue, true, 20,0);
			ApplyThreshold(stress.MidValue, true, 10,0);
			counters.Add(counter);

			counter = new CounterDescriptor("CVADLaunchAttemptsFailureRate15min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 1;
			counter.PaintStyle.NumberFormat = "#0\\%";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.HighValue, true, 20,2);
			ApplyThreshold(stress.MidValue, true, 10,1);
			counters.Add(counter);

			// Among the launch counters, the successful and total attempt counts carry no
			// thresholds; only the failed counts and the failure rates are graded.
			counter = new CounterDescriptor("CVADSuccessfulLaunchAttempts5min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("CVADSuccessfulLaunchAttempts15min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("CVADFailedLaunchAttempts5min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Mid is switched off directly, leaving one high threshold at 1; the 15min twin below
			// differs only in passing 2 instead of 0 as the last argument.
			stress.MidValue.Enabled = false;
			ApplyThreshold(stress.HighValue, true, 1,0);
			counters.Add(counter);

			counter = new CounterDescriptor("CVADFailedLaunchAttempts15min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.MidValue.Enabled = false;
			ApplyThreshold(stress.HighValue, true, 1,2);
			counters.Add(counter);

			counter = new CounterDescriptor("CVADLaunchAttempts5min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("CVADLaunchAttempts15min");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			// No MaxScale is set here, so the upper scale stays at the paint style's default;
			// thresholds ascend from 1 (mid) to 4 (high).
			counter = new CounterDescriptor("CVADBlackHoleConsecutiveFailedAttemptsCount");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MinScale = 0;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.HighValue, true, 4,2);
			ApplyThreshold(stress.MidValue, true, 1,1);
			counters.Add(counter);

			counter = new CounterDescriptor("hzUserSessions");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MinScale = 1;
			// "#,###,0" groups digits in threes with the current culture's separator, so 1234567
			// prints as "1,234,567" in an English culture, and the final 0 makes zero print as
			// "0".
			counter.PaintStyle.NumberFormat = "#,###,0";
			
			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("hzServerLoadPreference");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 5;
			counter.PaintStyle.MinScale = 0;
			// A named formatter is used in place of a NumberFormat; the thresholds 4 and 5 sit at
			// the top of the 0 to 5 scale.
			counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.MidValue, true, 4,1);
			ApplyThreshold(stress.HighValue, true, 5,2);
			counters.Add(counter);

			counter = new CounterDescriptor("hzRdsServerHealth");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.MidValue, true, 2,1);
			// Same 2 and 3 thresholds with last arguments 1 and 2 as the other health counters
			// that use CleanLabeledCounterFormatter.
			ApplyThreshold(stress.HighValue, true, 3,2);
			counters.Add(counter);
			
			return counters;
		}

		/// <summary>
		/// Builds the 10 broker-group descriptors with the same recipe as the main builder, again
		/// creating a new collection on each call.
		/// </summary>
		private CounterDescriptorCollection BuildBrokerCounterSchema()
		{
			var counters = new CounterDescriptorCollection();

			var counter = new CounterDescriptor("xdRegisteredDesktops");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 0;

			var stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Registered desktop count is informational only: no thresholds and no number format.
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("xdBrokerHealth");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.NumberFormat = "#0\\%";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Mid (95) sits above high (89), set directly on the properties so the enabled flags
			// keep their defaults; the hypervisor counter below uses 99 and 95 in the same
			// descending way.
			stress.MidValue.Threshold = 95;
			stress.HighValue.Threshold = 89;
			counters.Add(counter);
			
			counter = new CounterDescriptor("xdHypervisorConnectionsAvailable");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.NumberFormat = "#0\\%";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.MidValue.Threshold = 99;
			stress.HighValue.Threshold = 95;
			counters.Add(counter);
			
			
			counter = new CounterDescriptor("HzTotalConnections");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 100;
			counter.PaintStyle.MinScale = 0;
			// Same digit grouping as hzUserSessions; this counter is shown but never graded, since
			// its thresholds are disabled.
			counter.PaintStyle.NumberFormat = "#,###,0";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);
			
			counter = new CounterDescriptor("HzMaxConnectionCount");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			// No MaxScale is set, so the upper scale keeps the paint style's default.
			counter.PaintStyle.MinScale = 1;
			counter.PaintStyle.NumberFormat = "#,###,0";

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			counter = new CounterDescriptor("HzConnectionServerCount");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = -17;
			counter.PaintStyle.MinScale = 1;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			stress.DisableThresholds();
			counters.Add(counter);

			
			counter = new CounterDescriptor("HzServerHealthStatus");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 1;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// The 2 and 3 thresholds with last arguments 1 and 2 match hzRdsServerHealth and
			// HzSubscriptionLicenseHealth.
			ApplyThreshold(stress.MidValue, true, 2,1);
			ApplyThreshold(stress.HighValue, true, 3,2);
			counters.Add(counter);

			counter = new CounterDescriptor("hzConnectionServerLicenseHealth");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 0;
			counter.PaintStyle.MinScale = 0;
			// The two counters using ReveresedCleanLabeledCounterFormatter, this one and the
			// certificate counter, both switch mid off with false, 0, 0 and grade only at a high
			// threshold of 1 with last argument 1.
			counter.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.MidValue, false,0,0);
			ApplyThreshold(stress.HighValue, true,1,1);
			counters.Add(counter);

			counter = new CounterDescriptor("HzSubscriptionLicenseHealth");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 0;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			// Uses CleanLabeledCounterFormatter rather than the reversed one, so it keeps the 2
			// and 3 threshold pair instead of the single high threshold of its licence neighbour.
			ApplyThreshold(stress.MidValue, true,2,1);
			ApplyThreshold(stress.HighValue, true,3,2);
			counters.Add(counter);
			
			counter = new CounterDescriptor("hzConnectionServerCertificateValid");
			counter.PaintStyle.DisplayType = eCounterDisplayType.CounterRow;
			counter.PaintStyle.DisplayBy = CounterProperties.Col2;
			counter.PaintStyle.MaxScale = 0;
			counter.PaintStyle.MinScale = 0;
			counter.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;

			stress = counter.StressDescriptorEx.Default;
			stress.SeverityBy = CounterProperties.Col2;
			ApplyThreshold(stress.MidValue, false,0,0);
			// Same high-only setup as the licence health counter, paired with the same reversed
			// formatter.
			ApplyThreshold(stress.HighValue, true,1,1);
			counters.Add(counter);
			

			// The collection is returned only after every descriptor has been configured and
			// added.
			return counters;
		}
	}
}
