/*
 * Builds the counter descriptor collections for Azure Virtual Desktop workspaces, application
 * groups, session state, host pools and disk state. Each Build method starts a new collection and
 * adds descriptors in a fixed order. Descriptors are either built inline or through the static Add
 * helpers. Every helper creates a descriptor with its paint style, adds it to the collection, sets
 * the default stress descriptor's SeverityBy to DisplayName and returns that stress descriptor, so
 * the caller can then override its MidValue and HighValue thresholds.
 */
using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema {
	///<summary>Provides the schemas for various monitored objects/counters.</summary>
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory {
		/// <summary>
		/// Returns a new collection on every call, so callers get no shared state. Descriptors
		/// appear in the order of the Add calls below. Count counters keep the cleared thresholds
		/// that AddCountCounter applies unless a threshold is set on them later.
		/// </summary>
		private CounterDescriptorCollection BuildAvdWorkspaceCounters() {
			CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();

			// AvdAvailableMachinePercentage
			CounterStressDescriptor desc = AddPercentageCounter(counterDescriptors, "AvdAvailableMachinePercentage", eCounterDisplayType.Numeric);
			// The availability percentage puts its mid level at 99 and its high level at 33. The
			// service-limit pairs below run the other way, with mid 90 under high 95.
			// BuildAvdHostPoolCounters repeats this 99/33 pair for the same counter name, so
			// change both together.
			ApplyThreshold(desc.MidValue, true, 99, 1);
			ApplyThreshold(desc.HighValue, true, 33, 2);

			// AvdWorkspaceServiceLimit
			desc = AddPercentageCounter(counterDescriptors, "AvdWorkspaceServiceLimit", eCounterDisplayType.Percentage);
			// Displayed as Percentage on a 0 to 100 scale with a literal percent sign, with mid at
			// 90 and high at 95, the same values used for the application group and host pool
			// service limits.
			ApplyThreshold(desc.MidValue, true, 90, 1);
			ApplyThreshold(desc.HighValue, true, 95, 2);

			// AvdActiveSessionCount
			AddCountCounter(counterDescriptors, "AvdActiveSessionCount", eCounterDisplayType.Numeric);

			// AvdApplicationGroupCount
			AddCountCounter(counterDescriptors, "AvdApplicationGroupCount", eCounterDisplayType.Percentage);

			// Azure cost counters
			AddCurrencyCounter(counterDescriptors, "AzureTotalComputeCost");
			// Each cost counter uses Rate display with the currency formatter, and
			// AddCurrencyCounter calls ApplyThreshold with false, 0, 0 on both levels; the same
			// five names are repeated in BuildAvdHostPoolCounters.
			AddCurrencyCounter(counterDescriptors, "AvdMachineCost");
			AddCurrencyCounter(counterDescriptors, "AvdTotalDiskCost");
			AddCurrencyCounter(counterDescriptors, "AvdOsDiskCost");
			AddCurrencyCounter(counterDescriptors, "AvdDataDiskCost");

			// AvdWorkspaceDisconnectedSessions
			desc = AddCountCounter(counterDescriptors, "AvdWorkspaceDisconnectedSessions", eCounterDisplayType.Numeric);

			// AvdHostPoolCount
			desc = AddCountCounter(counterDescriptors, "AvdHostPoolCount", eCounterDisplayType.Percentage);

			// AvdMachines
			var stressDescriptor = AddCountCounter(counterDescriptors, "AvdMachines", eCounterDisplayType.Percentage);

			// AvdWorkspaceServerOsMachines
			desc = AddCountCounter(counterDescriptors, "AvdWorkspaceServerOsMachines", eCounterDisplayType.Percentage);

			// AvdWorkspaceDesktopOsMachines
			desc = AddCountCounter(counterDescriptors, "AvdWorkspaceDesktopOsMachines", eCounterDisplayType.Percentage);

			// AvdRemoteAppCount
			desc = AddCountCounter(counterDescriptors, "AvdRemoteAppCount", eCounterDisplayType.Percentage);

			// AvdWorkspaceUnavailableMachines
			desc = AddCountCounter(counterDescriptors, "AvdWorkspaceUnavailableMachines", eCounterDisplayType.Percentage);

			// AvdUserSessionCount
			AddCountCounter(counterDescriptors, "AvdUserSessionCount", eCounterDisplayType.Numeric);

			// RemoteAppSessions
			desc = AddCountCounter(counterDescriptors, "RemoteAppSessionsCount", eCounterDisplayType.Percentage);

			// DesktopSessions
			AddCountCounter(counterDescriptors, "DesktopSessionsCount", eCounterDisplayType.Percentage);
			// The collection holds every descriptor added above, including the count counters
			// whose returned stress descriptors were stored but not changed.
			return counterDescriptors;
		}

		/// <summary>
		/// Builds the service-limit descriptor inline with the same paint style
		/// AddPercentageCounter would give it, so a value of 92 prints as "92%" and falls between
		/// the mid level of 90 and the high level of 95.
		/// </summary>
		private CounterDescriptorCollection BuildApplicationGroupCounters() {
			var counterDescriptors = new CounterDescriptorCollection();

			// AvdApplicationGroupServiceLimitPercentage
			var desc = new CounterDescriptor("AvdApplicationGroupServiceLimitPercentage") {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Percentage,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 100,
					MinScale = 0,
					NumberFormat = "#0\\%"
				}
			};

			// Thresholds are set on the default stress descriptor taken from StressDescriptorEx,
			// the same object the Add helpers return.
			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			ApplyThreshold(stressDescriptor.MidValue, true, 90, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 95, 2);
			// Added after its thresholds are set, whereas the helpers add first and configure
			// afterwards; both orders leave the collection holding this descriptor.
			counterDescriptors.Add(desc);

			// AvdMsixApps
			var stressDesc = AddCountCounter(counterDescriptors, "AvdMsixApps", eCounterDisplayType.Percentage);

			// AvdRemoteApps
			stressDesc = AddCountCounter(counterDescriptors, "AvdRemoteApps", eCounterDisplayType.Percentage);
			return counterDescriptors;
		}

		/// <summary>
		/// Holds a single state descriptor on a 0 to 1 scale with IgnoreMaxInHistory and the clean
		/// labeled formatter, matching the disk and provisioning state counters in
		/// BuildDiskStateCounters.
		/// </summary>
		private CounterDescriptorCollection BuildSessionStateCounters() {
			CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();

			// AvdSessionState
			var desc = new CounterDescriptor("AvdSessionState") {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Percentage,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 1,
					MinScale = 0,
					IgnoreMaxInHistory = true,
					FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter
				}
			};
			
			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			// Mid level at 2 and high level at 3, the same levels BuildDiskStateCounters writes
			// directly for AzureDiskState and AzureProvisioningState.
			ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 3, 2);
			counterDescriptors.Add(desc);
			return counterDescriptors;
		}

		/// <summary>
		/// Mirrors BuildAvdWorkspaceCounters for host pools. It adds an agent-upgrade percentage, a
		/// used-sessions percentage and a public network access counter with thresholds, plus
		/// machine-state count counters.
		/// </summary>
		private CounterDescriptorCollection BuildAvdHostPoolCounters() {
			CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();

			// AvdAvailableMachinePercentage
			CounterStressDescriptor desc = AddPercentageCounter(counterDescriptors, "AvdAvailableMachinePercentage", eCounterDisplayType.Numeric);
			ApplyThreshold(desc.MidValue, true, 99, 1);
			ApplyThreshold(desc.HighValue, true, 33, 2);

			// AvdMachinesWithSuccessfulAgentUpgradePercentage
			CounterStressDescriptor stressDescriptor = AddPercentageCounter(counterDescriptors, "AvdMachinesWithSuccessfulAgentUpgradePercentage", eCounterDisplayType.Percentage);
			// Agent upgrade success uses the same 99/33 mid and high pair as the availability
			// percentage above.
			ApplyThreshold(stressDescriptor.MidValue, true, 99, 1);
			ApplyThreshold(stressDescriptor.HighValue, true, 33, 2);

			// AvdHostPoolServiceLimitPercentage
			desc = AddPercentageCounter(counterDescriptors, "AvdHostPoolServiceLimitPercentage", eCounterDisplayType.Percentage);
			ApplyThreshold(desc.MidValue, true, 90, 1);
			ApplyThreshold(desc.HighValue, true, 95, 2);

			// AvdUsedSessionsPercentage
			desc = AddPercentageCounter(counterDescriptors, "AvdUsedSessionsPercentage", eCounterDisplayType.Percentage);
			ApplyThreshold(desc.MidValue, true, 90, 1);
			ApplyThreshold(desc.HighValue, true, 95, 2);

			// AvdHostPoolPublicNetworkAccess
			desc = AddCountCounter(counterDescriptors, "AvdHostPoolPublicNetworkAccess", eCounterDisplayType.Percentage);
			// AddCountCounter has already called ApplyThreshold with false, 0, 0 on both levels.
			// Here the mid level is overwritten with true, 2, 1 and the high level is applied
			// again with false, 0, 0.
			ApplyThreshold(desc.MidValue, true, 2, 1);
			ApplyThreshold(desc.HighValue, false, 0, 0);

			// AvdActiveSessions
			AddCountCounter(counterDescriptors, "AvdActiveSessions", eCounterDisplayType.Numeric);

			// AvdAvailableMachines
			AddCountCounter(counterDescriptors, "AvdAvailableMachines", eCounterDisplayType.Percentage);

			// Azure cost counters
			AddCurrencyCounter(counterDescriptors, "AzureTotalComputeCost");
			AddCurrencyCounter(counterDescriptors, "AvdMachineCost");
			AddCurrencyCounter(counterDescriptors, "AvdTotalDiskCost");
			AddCurrencyCounter(counterDescriptors, "AvdOsDiskCost");
			AddCurrencyCounter(counterDescriptors, "AvdDataDiskCost");

			// AvdDisconnectedSessions
			desc = AddCountCounter(counterDescriptors, "AvdDisconnectedSessions", eCounterDisplayType.Numeric);

			// AvdMachines
			desc = AddCountCounter(counterDescriptors, "AvdMachines", eCounterDisplayType.Percentage);

			// AvdDesktopMachines
			desc = AddCountCounter(counterDescriptors, "AvdDesktopMachines", eCounterDisplayType.Percentage);

			// AvdServerMachines
			desc = AddCountCounter(counterDescriptors, "AvdServerMachines", eCounterDisplayType.Percentage);

			// AzureStoppedMachines
			desc = AddCountCounter(counterDescriptors, "AzureStoppedMachines", eCounterDisplayType.Percentage);

			// AvdUnavailableMachines
			desc = AddCountCounter(counterDescriptors, "AvdUnavailableMachines", eCounterDisplayType.Percentage);

			// AvdMachinesUpgrading
			desc = AddCountCounter(counterDescriptors, "AvdMachinesUpgrading", eCounterDisplayType.Percentage);

			// AvdMachinesInUse
			desc = AddCountCounter(counterDescriptors, "AvdMachinesInUse", eCounterDisplayType.Percentage);

			// AvdApplicationGroupCount
			desc = AddCountCounter(counterDescriptors, "AvdApplicationGroupCount", eCounterDisplayType.Percentage);

			// AvdRemoteAppsCount
			desc = AddCountCounter(counterDescriptors, "AvdRemoteAppsCount", eCounterDisplayType.Percentage);

			// AvdUserSessions
			AddCountCounter(counterDescriptors, "AvdUserSessions", eCounterDisplayType.Numeric);

			// RemoteAppSessionsCount
			desc = AddCountCounter(counterDescriptors, "RemoteAppSessionsCount", eCounterDisplayType.Percentage);

			// DesktopSessionsCount
			desc = AddCountCounter(counterDescriptors, "DesktopSessionsCount", eCounterDisplayType.Percentage);
			return counterDescriptors;
		}

		/// <summary>
		/// Creates a 0 to 1 scale Percentage descriptor and calls DisableThresholds on its default
		/// stress descriptor. It returns nothing, so callers cannot add thresholds afterwards.
		/// </summary>
		private static void AddLatencyCounter(CounterDescriptorCollection counterDescriptors, string counterName, bool inMilliseconds) {
			var desc = new CounterDescriptor(counterName) {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Percentage,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 1,
					MinScale = 0
				}
			};
			if (inMilliseconds) {
				// Only set when the flag is true; under this .NET custom format a value of 0.25
				// prints as "0.250 sec".
				desc.PaintStyle.NumberFormat = "#0.000 sec";
			}
			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			stressDescriptor.DisableThresholds();
			counterDescriptors.Add(desc);
		}

		/// <summary>
		/// Sets a fixed 0 to 100 scale for any display type and leaves thresholds to the caller
		/// through the returned stress descriptor. The escaped "\\%" in the format makes the
		/// percent sign literal instead of multiplying by 100, so 87.4 prints as "87%".
		/// </summary>
		private static CounterStressDescriptor AddPercentageCounter(CounterDescriptorCollection counterDescriptors, string counterName, eCounterDisplayType displayType) {
			var desc = new CounterDescriptor(counterName) {
				PaintStyle = {
					DisplayType = displayType,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 100,
					MinScale = 0,
					NumberFormat = "#0\\%"
				}
			};
			counterDescriptors.Add(desc);
			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			return stressDescriptor;
		}

		/// <summary>
		/// Defaults to Percentage display. The scale depends on the display type, and both
		/// threshold levels end up set with false, 0, 0, which callers may overwrite as the host
		/// pool public network access counter does.
		/// </summary>
		private static CounterStressDescriptor AddCountCounter(CounterDescriptorCollection counterDescriptors, string counterName, eCounterDisplayType displayType = eCounterDisplayType.Percentage) {
			var desc = new CounterDescriptor(counterName) {
				PaintStyle = {
					DisplayType = displayType,
					DisplayBy = CounterProperties.DisplayName
				}
			};
			// Numeric count counters get MinScale 10 and MaxScale -17. Every other display type
			// gets a 0 to 1 scale with IgnoreMaxInHistory set.
			if (displayType == eCounterDisplayType.Numeric) {
				desc.PaintStyle.MinScale = 10;
				desc.PaintStyle.MaxScale = -17;
			}
			else {
                desc.PaintStyle.MinScale = 0;
                desc.PaintStyle.MaxScale = 1;
                desc.PaintStyle.IgnoreMaxInHistory=true;
            }

			counterDescriptors.Add(desc);

			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			// HighValue is applied before MidValue, with identical arguments on both.
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			return stressDescriptor;
		}

		/// <summary>
		/// Uses Rate display with the currency formatter and sets no scale, so only the formatter
		/// decides how cost values print. Both levels are set with false, 0, 0.
		/// </summary>
		private static CounterStressDescriptor AddCurrencyCounter(CounterDescriptorCollection counterDescriptors, string counterName) {
			var desc = new CounterDescriptor(counterName) {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Rate,
					DisplayBy = CounterProperties.DisplayName,
					FormatterName = CounterFormmaterName.CurrencyCounterFormatter
				}
			};
			counterDescriptors.Add(desc);

			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 0);
			return stressDescriptor;
		}

		/// <summary>
		/// Adds the total disk cost counter first, then three state descriptors that share a 0 to 1
		/// scale and the clean labeled formatter but differ in IgnoreMaxInHistory and thresholds.
		/// </summary>
		private CounterDescriptorCollection BuildDiskStateCounters() {
			CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();
			// Both trailing arguments are passed as null.
			AddScaledCounter(counterDescriptors, "AzureTotalDiskCost", null, null);
			CounterDescriptor desc = new CounterDescriptor("AzureDiskState") {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Percentage,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 1,
					MinScale = 0,
					IgnoreMaxInHistory = true,
					FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter
				}
			};
			var stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			// Writes Threshold and LoadValue directly instead of calling ApplyThreshold: high at 3
			// and mid at 2, each with LoadValue 0.
			stressDescriptor.HighValue.Threshold = 3;
			stressDescriptor.HighValue.LoadValue = 0;
			stressDescriptor.MidValue.Threshold = 2;
			stressDescriptor.MidValue.LoadValue = 0;
			counterDescriptors.Add(desc);

			// AzureEncryptionState
			desc = new CounterDescriptor("AzureEncryptionState") {
				PaintStyle = {
					DisplayType = eCounterDisplayType.Percentage,
					DisplayBy = CounterProperties.DisplayName,
					MaxScale = 1,
					MinScale = 0,
					FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter,
				}
			};

			stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			// Unlike the disk and provisioning states, the encryption state sets no
			// IgnoreMaxInHistory. ApplyThreshold is called with false on both levels, with 1, 1
			// for high and 0, 1 for mid.
			ApplyThreshold(stressDescriptor.HighValue, false, 1, 1);
			ApplyThreshold(stressDescriptor.MidValue, false, 0, 1);
			counterDescriptors.Add(desc);

			// AzureProvisioningState
			desc = new CounterDescriptor("AzureProvisioningState")
				{
					PaintStyle =
						{
							DisplayType = eCounterDisplayType.Percentage,
							DisplayBy = CounterProperties.DisplayName,
							MaxScale = 1,
							MinScale = 0,
							IgnoreMaxInHistory=true,
							FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter,
						}
				};

			stressDescriptor = desc.StressDescriptorEx.Default;
			stressDescriptor.SeverityBy = CounterProperties.DisplayName;
			// Same direct assignments as AzureDiskState: high 3 and mid 2, both with LoadValue 0.
			stressDescriptor.HighValue.Threshold = 3;
			stressDescriptor.HighValue.LoadValue = 0;
			stressDescriptor.MidValue.Threshold = 2;
			stressDescriptor.MidValue.LoadValue = 0;
			counterDescriptors.Add(desc);
			return counterDescriptors;
		}
	}
}
