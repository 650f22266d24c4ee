/*
 * Builds the paint and severity settings for load-balancer, service-group, appliance and SDK
 * counters, and serves the preset lists for console tables. Each counter builder fills a new
 * CounterDescriptorCollection with one CounterDescriptor per named counter. For each one it sets
 * the paint style, then takes the StressDescriptorEx.Default entry and sets its thresholds through
 * ApplyThreshold or DisableThresholds. None of the builders store their result in a field. The
 * three static preset methods work on table names: one picks a list of preset names from a switch,
 * and the other two read the static mDefaultPresets map, keyed first by table name and then by
 * preset name.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Common;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Schema
{
	/// <summary>
	/// Creates schema for the console.
	/// </summary>
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		#region Counters descriptors

		#region NETSCALER

		/// <summary>
		/// Builds the per-service load-balancer counters. Every counter here colours by its raw
		/// Value, and all of them call ApplyThreshold with false and 0, passing 2 to
		/// the high row and 1 to the mid row.
		/// </summary>
		private CounterDescriptorCollection GetLBCounterDescriptors()
		{
			// Six counters are built here, each in the same pattern: create by name, set the paint
			// style, alias the default stress descriptor, set SeverityBy, apply the high and mid
			// rows, then Add.
			CounterDescriptorCollection lbCounterDescriptor = new CounterDescriptorCollection();
			// Reassigned with a new CounterDescriptor at the top of each block, so no setting from
			// one counter carries into the next; a new block must start with new as well.
			CounterDescriptor counterDescriptor = null;

			counterDescriptor = new CounterDescriptor("LBServiceBytesIn");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			// .NET custom format: '#0' keeps at least one integer digit and '.##' up to two
			// decimals. So 3.5 shows as "3.5 Mbps", 7 as "7 Mbps" and 0.004 as "0 Mbps". The
			// suffix is literal text and does no scaling itself.
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			// Scaling is left to DevideFactor, set to MemorySize.MEGA. Both byte counters in this
			// method set the format and the factor, while the rate and connection counters below
			// set neither.
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			// The stress settings are made on the Default entry of StressDescriptorEx; the local
			// name only shortens the lines that follow.
			CounterStressDescriptor lbsbipsd = counterDescriptor.StressDescriptorEx.Default;
			lbsbipsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbsbipsd.HighValue, false, 0, 2);
			ApplyThreshold(lbsbipsd.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			// Same settings as LBServiceBytesIn; only the counter name and the local alias differ.
			counterDescriptor = new CounterDescriptor("LBServiceBytesOut");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lbsbopssd = counterDescriptor.StressDescriptorEx.Default;
			lbsbopssd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbsbopssd.HighValue, false, 0, 2);
			ApplyThreshold(lbsbopssd.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			// The request and response rates set no NumberFormat or DevideFactor, unlike the byte
			// counters above.
			counterDescriptor = new CounterDescriptor("RequestsRate");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lbwrrcsd = counterDescriptor.StressDescriptorEx.Default;
			lbwrrcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbwrrcsd.HighValue, false, 0, 2);
			ApplyThreshold(lbwrrcsd.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			// Mirrors RequestsRate line for line apart from the name.
			counterDescriptor = new CounterDescriptor("ResponseRate");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lbwrrcsd2 = counterDescriptor.StressDescriptorEx.Default;
			lbwrrcsd2.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbwrrcsd2.HighValue, false, 0, 2);
			ApplyThreshold(lbwrrcsd2.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			// Only the two connection counters in this method use NumberProgressBar; the four rate
			// counters above stay Number.
			counterDescriptor = new CounterDescriptor("LBServiceServerConnections");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lbssccsd = counterDescriptor.StressDescriptorEx.Default;
			lbssccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbssccsd.HighValue, false, 0, 2);
			ApplyThreshold(lbssccsd.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("LBServiceClientConnections");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lbscccsd = counterDescriptor.StressDescriptorEx.Default;
			lbscccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lbscccsd.HighValue, false, 0, 2);
			ApplyThreshold(lbscccsd.MidValue, false, 0, 1);
			lbCounterDescriptor.Add(counterDescriptor);

			// The collection is created in this call and kept in no field here, so each call gets
			// its own instance.
			return lbCounterDescriptor;
		}

		/// <summary>
		/// Builds the six service-group counters: a services-up percentage, a service total, two
		/// byte rates and two connection counts. They follow the same create, configure and add
		/// pattern as the per-service list.
		/// </summary>
		private CounterDescriptorCollection GetSGCounterDescriptors()
		{
			CounterDescriptorCollection sgCounterDescriptor = new CounterDescriptorCollection();
			CounterDescriptor counterDescriptor = null;

			counterDescriptor = new CounterDescriptor("ServicesUpTotal");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			// The C# literal "#0\\%" becomes #0\% in the format, an escaped percent sign. The
			// value prints as is with a % suffix, so 87 shows as "87%", whereas an unescaped %
			// would multiply by 100 and show "8700%".
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor sgsucsd = counterDescriptor.StressDescriptorEx.Default;
			sgsucsd.SeverityBy = CounterProperties.Value;
			// The only counter in this method with true and non-zero limits: 50 on the high row
			// and 100 on the mid row. This is the same pair the up-percentage counters in
			// GetCounterDescriptors use. Every other counter here passes false and 0.
			ApplyThreshold(sgsucsd.HighValue, true, 50, 2);
			ApplyThreshold(sgsucsd.MidValue, true, 100, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			// TotalServices gets a progress bar but no % format, and plain false and 0 thresholds,
			// so nothing here sets it up as a percentage even though it sits next to one.
			counterDescriptor = new CounterDescriptor("TotalServices");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor sgscsd = counterDescriptor.StressDescriptorEx.Default;
			sgscsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(sgscsd.HighValue, false, 0, 2);
			ApplyThreshold(sgscsd.MidValue, false, 0, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			// The group byte rates copy the per-service byte settings exactly; if either the Mbps
			// format or the MemorySize.MEGA factor changes, keep the two together.
			counterDescriptor = new CounterDescriptor("LBServiceGroupBytesIn");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor sgibcsd = counterDescriptor.StressDescriptorEx.Default;
			sgibcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(sgibcsd.HighValue, false, 0, 2);
			ApplyThreshold(sgibcsd.MidValue, false, 0, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("LBServiceGroupBytesOut");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor sgobcsd = counterDescriptor.StressDescriptorEx.Default;
			sgobcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(sgobcsd.HighValue, false, 0, 2);
			ApplyThreshold(sgobcsd.MidValue, false, 0, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			// These connection names lack the LBService prefix used in GetLBCounterDescriptors, so
			// the two lists carry different names for their server and client connection counters.
			counterDescriptor = new CounterDescriptor("ServerConnections");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor sgsccsd = counterDescriptor.StressDescriptorEx.Default;
			sgsccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(sgsccsd.HighValue, false, 0, 2);
			ApplyThreshold(sgsccsd.MidValue, false, 0, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("ClientConnections");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor sgccsd = counterDescriptor.StressDescriptorEx.Default;
			sgccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(sgccsd.HighValue, false, 0, 2);
			ApplyThreshold(sgccsd.MidValue, false, 0, 1);
			sgCounterDescriptor.Add(counterDescriptor);

			return sgCounterDescriptor;
		}

		/// <summary>
		/// Builds the appliance-wide list of thirteen counters: six byte rates (inbound and
		/// outbound for the appliance totals, its load balancing and its gateway), three
		/// percentages, three user or session counts and one hit rate.
		/// </summary>
		private CounterDescriptorCollection GetCounterDescriptors()
		{
			CounterDescriptorCollection lsCounterDescriptor = new CounterDescriptorCollection();
			CounterDescriptor counterDescriptor = null;

			// NetScaler
			counterDescriptor = new CounterDescriptor("NetScalerTotalBytesInsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lstbipsd = counterDescriptor.StressDescriptorEx.Default;
			lstbipsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lstbipsd.HighValue, false, 0, 2);
			ApplyThreshold(lstbipsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// Identical to the inbound total apart from the name and alias.
			counterDescriptor = new CounterDescriptor("NetScalerTotalBytesOutsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lstbopsd = counterDescriptor.StressDescriptorEx.Default;
			lstbopsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lstbopsd.HighValue, false, 0, 2);
			ApplyThreshold(lstbopsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// Formatted with the escaped % suffix like the two up-percentages below, but its
			// threshold pair runs the other way: 99 on the high row and 1 on the mid row, against
			// 50 high and 100 mid for the up-percentages.
			counterDescriptor = new CounterDescriptor("NetScalerApplianceswithUnsavedConfig");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor lscsd = counterDescriptor.StressDescriptorEx.Default;
			lscsd.SeverityBy = CounterProperties.Value;
			// Only the percentage counters in this method pass true to
			// ApplyThreshold. All byte-rate, hit-rate and count counters pass false
			// with 0.
			ApplyThreshold(lscsd.HighValue, true, 99, 2);
			ApplyThreshold(lscsd.MidValue, true, 1, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// The up-percentage pair puts 50 on HighValue and 100 on MidValue. ServicesUpTotal
			// uses the same two numbers, so a change meant for every up-percentage has to be made
			// in three places.
			counterDescriptor = new CounterDescriptor("NetScalerPercentageofLBsUp");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor lspolbudcsd = counterDescriptor.StressDescriptorEx.Default;
			lspolbudcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lspolbudcsd.HighValue, true, 50, 2);
			ApplyThreshold(lspolbudcsd.MidValue, true, 100, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("NetScalerPercentageofGWsUp");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
			CounterStressDescriptor lspogwbudcsd = counterDescriptor.StressDescriptorEx.Default;
			lspogwbudcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lspogwbudcsd.HighValue, true, 50, 2);
			ApplyThreshold(lspogwbudcsd.MidValue, true, 100, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// From here down to the SSL users counter, each session or user count is a progress
			// bar with no format string and false and 0 thresholds.
			counterDescriptor = new CounterDescriptor("NetScalerTotalHDXSessions");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lsurhdxsccsd = counterDescriptor.StressDescriptorEx.Default;
			lsurhdxsccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsurhdxsccsd.HighValue, false, 0, 2);
			ApplyThreshold(lsurhdxsccsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("NetScalerTotalLBUsersConnections");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lsurlbccsd = counterDescriptor.StressDescriptorEx.Default;
			lsurlbccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsurlbccsd.HighValue, false, 0, 2);
			ApplyThreshold(lsurlbccsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("NetScalerTotalSSLUsers");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.NumberProgressBar;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lsutctsccsd = counterDescriptor.StressDescriptorEx.Default;
			lsutctsccsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsutctsccsd.HighValue, false, 0, 2);
			ApplyThreshold(lsutctsccsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// The load-balancing byte rates repeat the Mbps format and MEGA factor of the
			// appliance totals above.
			counterDescriptor = new CounterDescriptor("NetScalerLBBytesInsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lsbipsd = counterDescriptor.StressDescriptorEx.Default;
			lsbipsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsbipsd.HighValue, false, 0, 2);
			ApplyThreshold(lsbipsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("NetScalerLBBytesOutsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lsbopsd = counterDescriptor.StressDescriptorEx.Default;
			lsbopsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsbopsd.HighValue, false, 0, 2);
			ApplyThreshold(lsbopsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// The hit rate is a plain Number with no format string or divide factor. It is the
			// only rate in this method without the Mbps pair.
			counterDescriptor = new CounterDescriptor("NetScalerLBTotalHitRate");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			CounterStressDescriptor lshrcsd = counterDescriptor.StressDescriptorEx.Default;
			lshrcsd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lshrcsd.HighValue, false, 0, 2);
			ApplyThreshold(lshrcsd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			// The gateway byte rates close the list, configured the same as the other four
			// byte-rate counters in this method.
			counterDescriptor = new CounterDescriptor("NetScalerGatewayTotalBytesInsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lsotbipssd = counterDescriptor.StressDescriptorEx.Default;
			lsotbipssd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsotbipssd.HighValue, false, 0, 2);
			ApplyThreshold(lsotbipssd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);

			counterDescriptor = new CounterDescriptor("NetScalerGatewayTotalBytesOutsec");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
			counterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
			CounterStressDescriptor lsotbopssd = counterDescriptor.StressDescriptorEx.Default;
			lsotbopssd.SeverityBy = CounterProperties.Value;
			ApplyThreshold(lsotbopssd.HighValue, false, 0, 2);
			ApplyThreshold(lsotbopssd.MidValue, false, 0, 1);
			lsCounterDescriptor.Add(counterDescriptor);
			// Like the other builders, this returns a collection made in this call and kept in no
			// field.
			return lsCounterDescriptor;
		}


		#endregion

		#region XDSDK

		/// <summary>
		/// Builds a one-counter list for the SDK logon duration. It is the only counter in this
		/// document whose thresholds are switched off rather than set.
		/// </summary>
		private CounterDescriptorCollection GetXdSdkCounterDescriptors()
		{
			CounterDescriptorCollection xdsdkCounterDescriptor = new CounterDescriptorCollection();
			CounterDescriptor counterDescriptor = null;

			// XDSDK
			counterDescriptor = new CounterDescriptor("xdInstanceLogOnDuration");
			counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
			counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Value;
			counterDescriptor.PaintStyle.MaxScale = -17L;
			counterDescriptor.PaintStyle.MinScale = (uint)0;
			// SeverityBy is still set to Value even though thresholds are disabled on the next
			// line, and ApplyThreshold is not called for this counter.
			CounterStressDescriptor sdkxtakbdcsd = counterDescriptor.StressDescriptorEx.Default;
			sdkxtakbdcsd.SeverityBy = CounterProperties.Value;
			// DisableThresholds takes the place of the pair of ApplyThreshold calls used
			// everywhere else, so neither HighValue nor MidValue is configured for this counter.
			sdkxtakbdcsd.DisableThresholds();
			xdsdkCounterDescriptor.Add(counterDescriptor);
			return xdsdkCounterDescriptor;
		}
		#endregion

		#endregion

		#region Console Presets

		/// <summary>
		/// Single console presets, related to particular object type. List of presets for composition of presets tables in console view
		/// </summary>
		public static List<string> GetDefaultPresetsNames(string tableName)
		{
			// Every result starts with DefaultPresetName and then CustomPresetName from this
			// initializer. A table name that matches no case, or "GPUs", returns just those two. A
			// new list is built on every call, so a caller can change it without touching any
			// shared list.
			List<string> lvDefaultPresets = new List<string>() { DefaultPresetName, CustomPresetName };
			// The switch compares exact, case-sensitive strings. "LogicalDisks" and
			// "ProcessGroups" are written without a space while "Datastores on Hosts" keeps its
			// spaces, so callers must pass the same spelling.
			switch (tableName)
			{
				#region Computers

				case "Computers":
					// Entries mix named constants with string literals. Literals such as "CPU
					// Score" and "CVAD Brokers" also appear in other tables' lists, so renaming a
					// preset means editing each occurrence.
					lvDefaultPresets.AddMany(new List<string>()
					{
						CitrixXenAppPresetName,
						"Citrix XenDesktop",
						GeneralPurposeServersName,
						DesktopsName,
						VirtualMachinesName,
						DetailedViewCPUName,
						DetailedViewMemoryName,
						DetailedViewIOName,
						VMwareHorizonView,
						"CVAD Brokers",
						Presets_XD_CloudConnectors,
						Presets_XD_VDA_Desktop,
						Presets_XD_VDA_Server,
						Presets_XD_VDA_Default,
						"AWS Default",
						Presets_AWS_Info,
						Presets_AWS_Networking,
						Presets_AWS_Performance,
						"AWS Detailed Cost",
						DetailedViewGPUName,
						Presets_Computers_Scores,
						Presets_Machine_Scores,
						"CPU Score",
						"RAM Score",
						"Disk Score",
						"Network Score",
						Presets_UX_Score,
						Nutanix_AHV_VMs,
						Presets_HorizonMachines,
						"Horizon Connection Servers",
						Presets_Machine_HorizonRDSSerevers,
						Presets_Azure_Machine,
						Presets_XD_PVS_Device,
						Presets_AVD_Machines,
						Presets_AVD_Machines_No_Agent
					});
					break;

				#endregion

				#region Sessions

				// Presets_UX_Score here is the same constant that appears in the Computers list.
				case "Sessions":
					lvDefaultPresets.AddMany(new List<string>()
					{
						Presets_XD_Sessions,
						Presets_Sessions_Scores,
						Presets_UX_Score,
						Preset_Resource_Consumption_Score,
						Presets_Session_Details,
						Presets_VMware_View,
						"Citrix XenDesktop",
						Presets_Detailed_Lifecycle,
						Presets_HorizonSessions,
						Presets_ClientMetrics,
						Presets_AVD_User_Session
					});
					break;

				#endregion

				#region Folders

				// Five entries here repeat ones from the Computers list, four of them as string
				// literals, so the two lists must be kept in step by hand.
				case "Folders":
					lvDefaultPresets.AddMany(new List<string>()
					{
						Presets_XD_Site,
						Presets_XD_DG,
						"CVAD Brokers",
						Presets_XD_CloudConnectors,
						Presets_XD_CitrixDataCollectionHealth,
						"AWS Default",
						"AWS Detailed Cost",
						Presets_Folder_vSphereCluster,
						Presets_Folder_Hypervisors_Default,
						Nutanix_AHV_Clusters,
						Vsan_Cluster,
						"LDC Default",
						Presets_HorizonPods,
						"Horizon Connection Servers",
						Presets_HorizonDesktopPoolsFolder,
						Presets_HorizonEnvironments,
						Presets_EUCEnvironments,
						Presets_Folder_HorizonRDSPools,
						Presets_Folder_HorizonFarms,
						Presets_Azure_Subscription,
						Presets_Azure_Resource_Group,
						Preset_Cloud_Connections
					});
					break;

				#endregion

				#region Hosts

				case "Hosts":
					lvDefaultPresets.AddMany(new List<string>()
					{
						Presets_Host_HyperV,
						Presets_Host_vSphere,
						Presets_Host_XenServer,
						Presets_Host_Detailed_Info,
						Presets_Host_Hosts_Scores,
						"CPU Score",
						"RAM Score",
						"Disk Score",
						"Network Score",
						Nutanix_AHV
					});
					break;

				#endregion

				#region Datastores

				case "Datastores":
					lvDefaultPresets.AddMany(new List<string>()
					{
						"IOPS Detailed View",
						"Latency Detailed View",
						"Detailed Datastore Info",
						Vsan_Health,
						"vSAN Performance"
					});
					break;

				#endregion

				#region Datastores on Hosts

				// Differs from the Datastores case only in the fourth entry, Vsan_Host_Network in
				// place of Vsan_Health; the four literals are the same.
				case "Datastores on Hosts":
					lvDefaultPresets.AddMany(new List<string>()
					{
						"IOPS Detailed View",
						"Latency Detailed View",
						"Detailed Datastore Info",
						Vsan_Host_Network,
						"vSAN Performance"
					});
					break;

				#endregion

				#region vDisks

				case "vDisks":
					lvDefaultPresets.AddMany(new List<string>()
					{
						"Detailed Activity",
						Presets_VDisk_Info,
						Presets_VDisk_XenServer_Default,
						Presets_VDisk_HyperV_Default,
						Nutanix_AHV_Default,
						Presets_Azure_Disk
					});
					break;

				#endregion

				#region Logical Disks

				// "Detailed Activity" opens both this list and the vDisks list.
				case "LogicalDisks":
					lvDefaultPresets.AddMany(new List<string>()
					{
						"Detailed Activity",
						Presets_LogicalDisk_Info,
						Presets_NetworkDrives_Info
					});
					break;

				#endregion

				#region Process Groups

				case "ProcessGroups":
					lvDefaultPresets.AddMany(new List<string>()
					{
						XenDesktopApplications,
						Presets_Applications_HorizonApplications,
						Presets_AVD_Remote_App
					});
					break;

				#endregion

				#region GPU

				// GPUs has a case but adds nothing, so it returns the same two names as an unknown
				// table.
				case "GPUs":
					break;

				#endregion
			}

			return lvDefaultPresets;
		}

		/// <summary>
		/// Console presets, related to single object type
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		public static KeyedConfigurationCollection<ViewPresetConfiguration> GetDefaultPresetsForTable(string tableName)
		{
			// A new collection is returned even when the table is unknown, so callers get an empty
			// collection rather than null.
			KeyedConfigurationCollection<ViewPresetConfiguration> lolOut = new KeyedConfigurationCollection<ViewPresetConfiguration>();

			Dictionary<string, ViewPresetConfiguration> dic = null;
			// mDefaultPresets maps a table name to a dictionary of that table's presets keyed by
			// preset name; GetDefaultPresets below reads the same two levels.
			if (mDefaultPresets.TryGetValue(tableName, out dic) == true)
			{
				// Items are added in dic.Values order, which Dictionary does not define, so
				// callers should not rely on preset order here.
				foreach (ViewPresetConfiguration vpc in dic.Values)
				{
					lolOut.Add(vpc);
				}
			}
			return lolOut;
		}

		/// <summary>
		/// Console presets, related to single object type, and a specific preset name
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		public static ViewPresetConfiguration GetDefaultPresets(string tableName, string presetName)
		{
			// Stays null when either the table or the preset name is missing, so callers must
			// check the result before use.
			ViewPresetConfiguration vpc = null;

			Dictionary<string, ViewPresetConfiguration> dic = null;
			if (mDefaultPresets.TryGetValue(tableName, out dic) == true)
			{
				// On a miss TryGetValue sets vpc to null, so the null default holds. A null
				// presetName makes Dictionary.TryGetValue throw ArgumentNullException.
				dic.TryGetValue(presetName, out vpc);
			}
			return vpc;
		}

		#endregion
	}
}
