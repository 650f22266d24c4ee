/*
 * Builds two collections of counter descriptors. The first holds Azure, virtual desktop, budget
 * and provisioning counters, and the second holds a small set of cloud machine counters. Each
 * method creates a fresh collection, adds descriptors in the order written and returns it. Simple
 * counters go through the class helpers AddScaledCounter and AddCurrencyCounter. The rest are
 * built inline: a descriptor is created by name, its PaintStyle gets display type, scale and
 * number format, and the Default entry of its StressDescriptorEx gets high and mid thresholds,
 * mostly through ApplyThreshold, before the descriptor is added. Neither method reads or writes
 * fields, so each call yields a newly created collection.
 */
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.TraceProvider;

namespace CalnoRix.ZalriVio.Schema
{
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Fills one collection with every counter this method defines; the sequence of helper
		/// calls and Add calls below is the sequence in which descriptors are added, so moving a
		/// block changes where its descriptor lands.
		/// </summary>
		private CounterDescriptorCollection BuildAzureCounters()
		{
			// Created per call and handed to every helper below, which all add to this same
			// instance.
			CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
			// The first group of names is passed to AddScaledCounter with both trailing arguments
			// null, leaving any scale choice to that helper rather than to this method.
			AddScaledCounter(counterDescriptorCollection, "AzureMachines", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureRunningMachines", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureStoppedMachines", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalComputeCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AvdMachineCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AvdTotalDiskCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AvdOsDiskCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AvdDataDiskCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalNetworkCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalSnapshotCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalMachineCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalScaleSetCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalDiskCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalSnapshotCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalStorageAccountCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureDisks", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzTotalAnnualCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureResourceGroups", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureSubscriptions", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalRequests", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiFailRequest", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiCollectionTime", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureFailedCollectionTime", null, null);
			// Bandwidth cost counters use the same null-argument form as the compute, disk and
			// request counters above.
			AddScaledCounter(counterDescriptorCollection, "AZInterContinentalBandwidthCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZInterRegionBandwidthCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZGlobalNetworkRoutingBandwidthIngressCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZGlobalNetworkRoutingBandwidthEgressCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZTotalBandwidthCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalRequests", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiFailRequest", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiCollectionTime", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureFailedCollectionTime", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureTotalRequests", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiFailRequest", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureApiCollectionTime", null, null);
			AddScaledCounter(counterDescriptorCollection, "AzureFailedCollectionTime", null, null);
			// Last-month and forecast cost counters follow, still with both trailing arguments
			// null.
			AddScaledCounter(counterDescriptorCollection, "AZComputeCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZNetworkCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZSnapshotCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZMachineCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZScaleSetCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZDiskCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZStorageAccountsCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZCostLastMonth", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZLastMonthStoppedMachinesCost", null, null);
			AddScaledCounter(counterDescriptorCollection, "AZForecastCost", null, null);
			// These five counters pass (uint)0 and (uint)1 instead of null; the casts give the
			// literals uint type, and the same two parameters also accept null in the calls above.
			AddScaledCounter(counterDescriptorCollection, "AvdWorkspaceCount", (uint)0, (uint)1);
			AddScaledCounter(counterDescriptorCollection, "AvdApplicationGroupCount", (uint)0, (uint)1);
			AddScaledCounter(counterDescriptorCollection, "AvdRemoteAppCount", (uint)0, (uint)1);
			AddScaledCounter(counterDescriptorCollection, "AvdHostPoolCount", (uint)0, (uint)1);
			AddScaledCounter(counterDescriptorCollection, "AvdMachines", (uint)0, (uint)1);
			// From here each counter is built inline in the same steps: create it by name, set
			// PaintStyle, set the Default stress descriptor, then Add, so every setting is in
			// place before the descriptor enters the collection.
			CounterDescriptor counterDescriptor = new CounterDescriptor("AvdUserSessionCount");
			CounterDescriptor counterDescriptor2 = counterDescriptor;
			// Text display with DisplayName labels and an empty NumberFormat;
			// AvdActiveSessionCount below repeats these settings exactly, and MaxScale -17 is
			// shared with several other counters in this method.
			counterDescriptor2.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counterDescriptor2.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor2.PaintStyle.MaxScale = -17L;
			counterDescriptor2.PaintStyle.MinScale = 10u;
			counterDescriptor2.PaintStyle.NumberFormat = "";
			// The @ prefix is needed because default is a C# keyword; later blocks use default2,
			// default3 and so on for the same role.
			CounterStressDescriptor @default = counterDescriptor2.StressDescriptorEx.Default;
			@default.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// Both levels get state false, threshold 0 and last argument 0; this all-zero triple
			// recurs for other counters here that set no numeric levels.
			ApplyThreshold(@default.HighValue, state: false, 0uL, 0);
			ApplyThreshold(@default.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AvdActiveSessionCount");
			CounterDescriptor counterDescriptor3 = counterDescriptor;
			counterDescriptor3.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counterDescriptor3.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor3.PaintStyle.MaxScale = -17L;
			counterDescriptor3.PaintStyle.MinScale = 10u;
			counterDescriptor3.PaintStyle.NumberFormat = "";
			CounterStressDescriptor default2 = counterDescriptor3.StressDescriptorEx.Default;
			default2.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default2.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default2.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Percentage of available machines, shown as text like the two session counts, but
			// unlike them its thresholds are passed with state true.
			counterDescriptor = new CounterDescriptor("AvdAvailableMachinePercentage");
			CounterDescriptor counterDescriptor4 = counterDescriptor;
			counterDescriptor4.PaintStyle.DisplayType = eCounterDisplayType.Text;
			counterDescriptor4.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor4.PaintStyle.MaxScale = -17L;
			counterDescriptor4.PaintStyle.MinScale = 10u;
			// If read as a .NET custom numeric format, the backslash escapes the percent sign so
			// it prints literally: a value of 42 shows as 42% instead of being multiplied by 100
			// into 4200%.
			counterDescriptor4.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default3 = counterDescriptor4.StressDescriptorEx.Default;
			default3.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// Mid is set before high here, and the high threshold 33 sits below the mid threshold
			// 99, the reverse of counters such as AzRateLimitUsagePercentage where high 95 is
			// above mid 90; the last argument is 1 for mid and 2 for high.
			ApplyThreshold(default3.MidValue, state: true, 99uL, 1);
			ApplyThreshold(default3.HighValue, state: true, 33uL, 2);
			counterDescriptorCollection.Add(counterDescriptor);
			// Capacity counter with bar display, MaxScale -15, MinScale 50 and the Bytes number
			// format name.
			counterDescriptor = new CounterDescriptor("AzureTotalDiskCapacity");
			CounterDescriptor counterDescriptor5 = counterDescriptor;
			counterDescriptor5.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor5.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor5.PaintStyle.MaxScale = -15L;
			counterDescriptor5.PaintStyle.MinScale = 50u;
			counterDescriptor5.PaintStyle.NumberFormat = "Bytes";
			// EditTresholdFactor is set to MemorySize.MEGA on this counter and on no other counter
			// in this file.
			counterDescriptor5.EditTresholdFactor = MemorySize.MEGA;
			CounterStressDescriptor default4 = counterDescriptor5.StressDescriptorEx.Default;
			// The only counter here whose severity is keyed on SimpleDisplayName, and
			// DisableThresholds takes the place of the ApplyThreshold calls used elsewhere.
			default4.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.SimpleDisplayName;
			default4.DisableThresholds();
			counterDescriptorCollection.Add(counterDescriptor);
			// Status counter on a 0 to 1 scale with IgnoreMaxInHistory and the
			// CleanLabeledCounterFormatter instead of a NumberFormat; AzureProvState and
			// AzBudgetState below share this layout.
			counterDescriptor = new CounterDescriptor("AzStatus");
			CounterDescriptor counterDescriptor6 = counterDescriptor;
			counterDescriptor6.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor6.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor6.PaintStyle.MaxScale = 1L;
			counterDescriptor6.PaintStyle.MinScale = 0u;
			counterDescriptor6.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor6.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			CounterStressDescriptor default5 = counterDescriptor6.StressDescriptorEx.Default;
			default5.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// Thresholds are written straight onto the levels rather than through ApplyThreshold,
			// so no state flag is passed: high at 2 and mid at 1, both with LoadValue 0.
			default5.HighValue.Threshold = 2uL;
			default5.HighValue.LoadValue = 0;
			default5.MidValue.Threshold = 1uL;
			default5.MidValue.LoadValue = 0;
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AzureProvState");
			CounterDescriptor counterDescriptor7 = counterDescriptor;
			counterDescriptor7.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor7.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor7.PaintStyle.MaxScale = 1L;
			counterDescriptor7.PaintStyle.MinScale = 0u;
			counterDescriptor7.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor7.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			CounterStressDescriptor default6 = counterDescriptor7.StressDescriptorEx.Default;
			default6.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// Same direct form as AzStatus, each level one higher: high at 3 and mid at 2,
			// LoadValue 0 on both.
			default6.HighValue.Threshold = 3uL;
			default6.HighValue.LoadValue = 0;
			default6.MidValue.Threshold = 2uL;
			default6.MidValue.LoadValue = 0;
			counterDescriptorCollection.Add(counterDescriptor);
			// Usage percentage on a fixed 0 to 100 scale; IgnoreMaxInHistory is set here and on
			// the other fixed-scale status and percentage counters, but not on the four
			// stressed-session counters further down.
			counterDescriptor = new CounterDescriptor("AzRateLimitUsagePercentage");
			CounterDescriptor counterDescriptor8 = counterDescriptor;
			counterDescriptor8.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor8.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor8.PaintStyle.MaxScale = 100L;
			counterDescriptor8.PaintStyle.MinScale = 0u;
			counterDescriptor8.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor8.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default7 = counterDescriptor8.StressDescriptorEx.Default;
			default7.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// High 95 sits above mid 90, and the last argument is again 2 for high and 1 for mid.
			ApplyThreshold(default7.HighValue, state: true, 95uL, 2);
			ApplyThreshold(default7.MidValue, state: true, 90uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Retry count on a 0 to 100 bar with an empty number format; high is set at 20 and mid
			// at 10.
			counterDescriptor = new CounterDescriptor("AzRetriesPastHour");
			CounterDescriptor counterDescriptor9 = counterDescriptor;
			counterDescriptor9.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor9.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor9.PaintStyle.MaxScale = 100L;
			counterDescriptor9.PaintStyle.MinScale = 0u;
			counterDescriptor9.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor9.PaintStyle.NumberFormat = "";
			CounterStressDescriptor default8 = counterDescriptor9.StressDescriptorEx.Default;
			default8.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default8.HighValue, state: true, 20uL, 2);
			ApplyThreshold(default8.MidValue, state: true, 10uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Logon duration with MaxScale -17 and MinScale 60; under .NET custom formatting "#0
			// sec" rounds to whole units, so 45.6 shows as "46 sec".
			counterDescriptor = new CounterDescriptor("AvdAverageLogonDuration");
			CounterDescriptor counterDescriptor10 = counterDescriptor;
			counterDescriptor10.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor10.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor10.PaintStyle.MaxScale = -17L;
			counterDescriptor10.PaintStyle.MinScale = 60u;
			counterDescriptor10.PaintStyle.NumberFormat = "#0 sec";
			CounterStressDescriptor default9 = counterDescriptor10.StressDescriptorEx.Default;
			default9.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// High 60 sits above mid 30 on this counter.
			ApplyThreshold(default9.HighValue, state: true, 60uL, 2);
			ApplyThreshold(default9.MidValue, state: true, 30uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Variance percentage laid out like the rate-limit counter, with the 0 to 100 range
			// cut at 33 for mid and 66 for high.
			counterDescriptor = new CounterDescriptor("AzureAipVariancePercentage");
			CounterDescriptor counterDescriptor11 = counterDescriptor;
			counterDescriptor11.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor11.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor11.PaintStyle.MaxScale = 100L;
			counterDescriptor11.PaintStyle.MinScale = 0u;
			counterDescriptor11.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor11.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default10 = counterDescriptor11.StressDescriptorEx.Default;
			default10.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default10.HighValue, state: true, 66uL, 2);
			ApplyThreshold(default10.MidValue, state: true, 33uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// AddCurrencyCounter returns a CounterStressDescriptor for each name it is given; the
			// AvdTotalDiskCost result is not stored, the other three go into default11 to
			// default13.
			CounterStressDescriptor default11 = AddCurrencyCounter(counterDescriptorCollection, "AvdMachineCost");
			AddCurrencyCounter(counterDescriptorCollection, "AvdTotalDiskCost");
			CounterStressDescriptor default12 = AddCurrencyCounter(counterDescriptorCollection, "AvdOsDiskCost");
			CounterStressDescriptor default13 = AddCurrencyCounter(counterDescriptorCollection, "AvdDataDiskCost");
			// First of four stressed-session counters built identically: bar display with MaxScale
			// and MinScale both 100, percentage format, and SeverityBy left as the descriptor sets
			// it.
			counterDescriptor = new CounterDescriptor("AvdLowStressedSessions");
			CounterDescriptor counterDescriptor12 = counterDescriptor;
			counterDescriptor12.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor12.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor12.PaintStyle.MaxScale = 100L;
			counterDescriptor12.PaintStyle.MinScale = 100u;
			counterDescriptor12.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default14 = counterDescriptor12.StressDescriptorEx.Default;
			// State false and threshold 0, yet the last argument stays 2 for high and 1 for mid,
			// unlike the all-zero triple used for the session counts.
			ApplyThreshold(default14.HighValue, state: false, 0uL, 2);
			ApplyThreshold(default14.MidValue, state: false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AvdMedStressedSessions");
			CounterDescriptor counterDescriptor13 = counterDescriptor;
			counterDescriptor13.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor13.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor13.PaintStyle.MaxScale = 100L;
			counterDescriptor13.PaintStyle.MinScale = 100u;
			counterDescriptor13.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default15 = counterDescriptor13.StressDescriptorEx.Default;
			ApplyThreshold(default15.HighValue, state: false, 0uL, 2);
			ApplyThreshold(default15.MidValue, state: false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AvdHighStressedSessions");
			CounterDescriptor counterDescriptor14 = counterDescriptor;
			counterDescriptor14.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor14.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor14.PaintStyle.MaxScale = 100L;
			counterDescriptor14.PaintStyle.MinScale = 100u;
			counterDescriptor14.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default16 = counterDescriptor14.StressDescriptorEx.Default;
			ApplyThreshold(default16.HighValue, state: false, 0uL, 2);
			ApplyThreshold(default16.MidValue, state: false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("AvdCriticalStressedSessions");
			CounterDescriptor counterDescriptor15 = counterDescriptor;
			counterDescriptor15.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor15.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor15.PaintStyle.MaxScale = 100L;
			counterDescriptor15.PaintStyle.MinScale = 100u;
			counterDescriptor15.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default17 = counterDescriptor15.StressDescriptorEx.Default;
			ApplyThreshold(default17.HighValue, state: false, 0uL, 2);
			ApplyThreshold(default17.MidValue, state: false, 0uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Budget state copies the AzStatus layout, but its thresholds go through
			// ApplyThreshold instead of direct assignment.
			counterDescriptor = new CounterDescriptor("AzBudgetState");
			CounterDescriptor counterDescriptor16 = counterDescriptor;
			counterDescriptor16.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor16.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor16.PaintStyle.MaxScale = 1L;
			counterDescriptor16.PaintStyle.MinScale = 0u;
			counterDescriptor16.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor16.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
			CounterStressDescriptor default18 = counterDescriptor16.StressDescriptorEx.Default;
			default18.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			// Only the mid level gets state true, at threshold 2 with last argument 0; the high
			// level gets the all-zero triple.
			ApplyThreshold(default18.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default18.MidValue, state: true, 2uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Budget count with MaxScale -17, MinScale 0, an empty format and both levels in the
			// all-zero form.
			counterDescriptor = new CounterDescriptor("AzBudgetCount");
			CounterDescriptor counterDescriptor17 = counterDescriptor;
			counterDescriptor17.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor17.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor17.PaintStyle.MaxScale = -17L;
			counterDescriptor17.PaintStyle.MinScale = 0u;
			counterDescriptor17.PaintStyle.NumberFormat = "";
			CounterStressDescriptor default19 = counterDescriptor17.StressDescriptorEx.Default;
			default19.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default19.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default19.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Percent remaining sets high at 5, below mid at 10, the same inverted order as
			// AvdAvailableMachinePercentage.
			counterDescriptor = new CounterDescriptor("AzBudgetPercentRemaining");
			CounterDescriptor counterDescriptor18 = counterDescriptor;
			counterDescriptor18.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor18.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor18.PaintStyle.MaxScale = 100L;
			counterDescriptor18.PaintStyle.MinScale = 0u;
			counterDescriptor18.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor18.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default20 = counterDescriptor18.StressDescriptorEx.Default;
			default20.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default20.HighValue, state: true, 5uL, 2);
			ApplyThreshold(default20.MidValue, state: true, 10uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Days to expiration, formatted by "#0 days" so 12 shows as "12 days"; high 5 sits
			// below mid 30, again inverted.
			counterDescriptor = new CounterDescriptor("AzBudgetDaysToExpiration");
			CounterDescriptor counterDescriptor19 = counterDescriptor;
			counterDescriptor19.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor19.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor19.PaintStyle.MaxScale = -17L;
			counterDescriptor19.PaintStyle.MinScale = 0u;
			counterDescriptor19.PaintStyle.NumberFormat = "#0 days";
			CounterStressDescriptor default21 = counterDescriptor19.StressDescriptorEx.Default;
			default21.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default21.HighValue, state: true, 5uL, 2);
			ApplyThreshold(default21.MidValue, state: true, 30uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Percentage on a fixed 0 to 100 scale whose two levels both take the all-zero triple.
			counterDescriptor = new CounterDescriptor("AzBudgetPercentOfSubscriptions");
			CounterDescriptor counterDescriptor20 = counterDescriptor;
			counterDescriptor20.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor20.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor20.PaintStyle.MaxScale = 100L;
			counterDescriptor20.PaintStyle.MinScale = 0u;
			counterDescriptor20.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor20.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default22 = counterDescriptor20.StressDescriptorEx.Default;
			default22.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default22.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default22.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// Laid out like AzRateLimitUsagePercentage, with high at 95 but mid at 85 instead of
			// 90.
			counterDescriptor = new CounterDescriptor("CitrixProvisioningLimit");
			CounterDescriptor counterDescriptor21 = counterDescriptor;
			counterDescriptor21.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor21.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			counterDescriptor21.PaintStyle.MaxScale = 100L;
			counterDescriptor21.PaintStyle.MinScale = 0u;
			counterDescriptor21.PaintStyle.IgnoreMaxInHistory = true;
			counterDescriptor21.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor default23 = counterDescriptor21.StressDescriptorEx.Default;
			default23.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			ApplyThreshold(default23.HighValue, state: true, 95uL, 2);
			ApplyThreshold(default23.MidValue, state: true, 85uL, 1);
			counterDescriptorCollection.Add(counterDescriptor);
			// Returns the filled collection; the method keeps no reference to it.
			return counterDescriptorCollection;
		}

		/// <summary>
		/// Builds a separate collection of four machine counters, each by the same steps: name, bar
		/// display keyed on DisplayName, LoadValue 0 on both stress levels, both levels given state
		/// false and threshold 0, then Add.
		/// </summary>
		private CounterDescriptorCollection BuildCloudCounters()
		{
			CounterDescriptorCollection counterDescriptorCollection = new CounterDescriptorCollection();
			// One variable is reassigned to a new descriptor for each of the four counters.
			CounterDescriptor counterDescriptor = null;
			counterDescriptor = new CounterDescriptor("CloudMachines");
			// MaxScale, MinScale and NumberFormat are never set in this method, so these counters
			// keep whatever values CounterDescriptor starts with.
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			CounterStressDescriptor @default = counterDescriptor.StressDescriptorEx.Default;
			@default.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			@default.HighValue.LoadValue = 0;
			@default.MidValue.LoadValue = 0;
			ApplyThreshold(@default.HighValue, state: false, 0uL, 0);
			ApplyThreshold(@default.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("CloudRunningMachines");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			CounterStressDescriptor default2 = counterDescriptor.StressDescriptorEx.Default;
			default2.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			default2.HighValue.LoadValue = 0;
			default2.MidValue.LoadValue = 0;
			ApplyThreshold(default2.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default2.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			counterDescriptor = new CounterDescriptor("CloudStoppedMachines");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			CounterStressDescriptor default3 = counterDescriptor.StressDescriptorEx.Default;
			default3.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			default3.HighValue.LoadValue = 0;
			default3.MidValue.LoadValue = 0;
			ApplyThreshold(default3.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default3.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// The fourth counter takes exactly the settings of the three cloud machine counters
			// before it.
			counterDescriptor = new CounterDescriptor("AwsEc2Instances");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
			counterDescriptor.PaintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			CounterStressDescriptor default4 = counterDescriptor.StressDescriptorEx.Default;
			default4.SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.DisplayName;
			default4.HighValue.LoadValue = 0;
			default4.MidValue.LoadValue = 0;
			ApplyThreshold(default4.HighValue, state: false, 0uL, 0);
			ApplyThreshold(default4.MidValue, state: false, 0uL, 0);
			counterDescriptorCollection.Add(counterDescriptor);
			// The returned collection holds these four descriptors in the order added.
			return counterDescriptorCollection;
		}
	}
}
