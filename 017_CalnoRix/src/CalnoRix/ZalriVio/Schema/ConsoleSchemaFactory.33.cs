/*
 * Builds the column layout for each console table preset, with one private static builder per
 * table: Computers, Sessions, Citrix Licenses, Processes, ProcessGroups and Accounts. Each builder
 * creates a TableLayoutDescriptor named after the preset and chooses a column list by matching the
 * preset name. It adds those columns in list order, then passes the descriptor to
 * ApplyTableColumns with a table name and a preset name before returning it. An unrecognised name
 * throws before any column is added. Matching is exact and case-sensitive, against either a
 * constant or a string literal.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
	/// <summary>
	/// Factory for console preset schemas
	/// </summary>
	public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
	{
		/// <summary>
		/// Selects the Computers columns for a preset. Every case either assigns columnList or
		/// throws, so the loop below only runs after a match.
		/// </summary>
		private static TableLayoutDescriptor BuildComputersLayout(string presetName)
		{
			TableLayoutDescriptor presetSchema = new TableLayoutDescriptor(presetName);
			List<string> columnList = null;
			switch (presetName) {
				case DefaultPresetName:
					columnList = GetComputerDetailColumns();
					break;
				case CitrixXenAppPresetName:
					columnList = XenAppServerColumns();
					break;
				case "Citrix XenDesktop":
					columnList = XenDesktopMachineColumns();
					break;
				case GeneralPurposeServersName:
					columnList = HyperVMachineColumns();
					break;
				case DesktopsName:
					columnList = PhysicalHostColumns();
					break;
				case VirtualMachinesName:
					columnList = VirtualMachineColumns();
					break;
				case DetailedViewCPUName:
					columnList = HostCpuColumns();
					break;
				case DetailedViewMemoryName:
					columnList = ServerHostColumns();
					break;
				case DetailedViewIOName:
					columnList = GetDefaultColumnNames();
					break;
				case DetailedViewGPUName:
					columnList = GpuColumns();
					break;
				case VMwareHorizonView:
					columnList = VirtualDesktopMachineColumns();
					break;
				case "CVAD Brokers":
					columnList = SiteServiceHealthColumns();
					break;
				case Presets_XD_VDA_Desktop:
					columnList = MachineAllocationColumns();
					break;
				case Presets_XD_VDA_Server:
					columnList = MachineStatusColumns();
					break;
				case Presets_XD_VDA_Default:
					columnList = MachineBlackholeColumns();
					break;
				case Presets_XD_CloudConnectors:
					columnList = CloudConnectorColumns();
					break;
				// Both score presets fall through to the same list, so "Computers" scores and
				// "Machine" scores presets get identical columns.
				case Presets_Computers_Scores:
				case Presets_Machine_Scores:
					columnList = HostScoreColumns();
					break;
				case Nutanix_AHV_VMs:
					columnList = VirtualMachineDiskIoColumns();
					break;
				// Literal cases such as this one must match the caller's text exactly. For
				// example, "aws default" reaches the default branch and throws.
				case "AWS Default":
					columnList = AwsInstanceSummaryColumns();
					break;
				case Presets_AWS_Info:
					columnList = AwsInstanceDetailColumns();
					break;
				case Presets_AWS_Networking:
					columnList = AwsNetworkColumns();
					break;
				case Presets_AWS_Performance:
					columnList = AwsInstanceStatusColumns();
					break;
				case "AWS Detailed Cost":
					columnList = AwsInstancePriceColumns();
					break;
				case "CPU Score":
					columnList = HostFullColumns();
					break;
				case "RAM Score":
					columnList = HostMemoryColumns();
					break;
				case "Disk Score":
					columnList = HostDiskColumns();
					break;
				case "Network Score":
					columnList = HostNetworkColumns();
					break;
				case Presets_UX_Score:
					columnList = HostUserExperienceColumns();
					break;
				case Presets_AVD_Machines:
					columnList = GetAvdSessionHostColumns();
					break;
				case Presets_AVD_Machines_No_Agent:
					columnList = GetAvdSessionHostSummaryColumns();
					break;
				case Presets_AVD_Remote_App:
					columnList = GetAvdApplicationColumns();
					break;
				case Presets_Azure_Machine:
					columnList = AzureVirtualMachineColumns();
					break;
				case Presets_HorizonMachines:
					columnList = HorizonDesktopVmColumns();
					break;
				case Presets_Machine_HorizonRDSSerevers:
					columnList = GetRdsServerColumns();
					break;
				case "Horizon Connection Servers":
					columnList = HorizonConnectionServerColumns();
					break;
				case Presets_XD_PVS_Device:
					columnList = GetPvsTargetColumns();
					break;
				// A plain Exception carrying the rejected name. Nothing here catches it, so the
				// caller of the builder receives it.
				default:
					throw new Exception($"There is no such preset with the name '{presetName}'");
			}

			// Columns are added in the order the list returns them. Reordering a column getter's
			// list therefore reorders this layout.
			foreach (string columnName in columnList) {
				presetSchema.AddColumn(columnName);
			}

			// The table name and the caller's preset name are passed, so the settings applied
			// follow the chosen preset.
			ApplyTableColumns("Computers", presetName, presetSchema);
			return presetSchema;
		}

		/// <summary>
		/// Sessions has its own switch. Names also used for Computers, such as "Citrix XenDesktop"
		/// and Presets_UX_Score, pick different lists here.
		/// </summary>
		private static TableLayoutDescriptor BuildSessionsLayout(string presetName)
		{
			List<string> columnList = null;
			var tableLayout = new TableLayoutDescriptor(presetName);

			switch (presetName) {
				case DefaultPresetName:
					columnList = UserSessionDetailColumns();
					break;
				case Presets_XD_Sessions:
					columnList = SessionLogonTimingColumns();
					break;
				case "Citrix XenDesktop":
					columnList = GetSessionPerformanceColumns();
					break;
				case Presets_Session_Details:
					columnList = GetConnectionTimingColumns();
					break;
				case Presets_VMware_View:
					columnList = GetSessionResourceColumns();
					break;
				case Presets_Detailed_Lifecycle:
					columnList = GetSessionLoadTimeColumns();
					break;
				case Presets_Sessions_Scores:
					columnList = GetUserScoreColumns();
					break;
				case Presets_UX_Score:
					columnList = GetSessionUxDetailColumns();
					break;
				case Preset_Resource_Consumption_Score:
					columnList = GetSessionResourceUsageColumns();
					break;
				case Presets_HorizonSessions:
					columnList = HorizonSessionColumns();
					break;
				case Presets_ClientMetrics:
					columnList = ClientNetworkColumns();
					break;
				case Presets_AVD_User_Session:
					columnList = AvdSessionColumns();
					break;
				default:
					// Same rejection as in the Computers builder, so an unknown Sessions preset
					// fails before the descriptor is filled.
					throw new Exception($"There is no such preset with the name '{presetName}'");
			}

			foreach (string columnName in columnList) {
				tableLayout.AddColumn(columnName);
			}

			ApplyTableColumns("Sessions", presetName, tableLayout);
			return tableLayout;
		}

		/// <summary>
		/// Citrix Licenses accepts only the default preset. Any other name throws.
		/// </summary>
		private static TableLayoutDescriptor BuildCitrixLicensesLayout(string presetName)
		{
			var tableLayout = new TableLayoutDescriptor(presetName);

			List<string> columnList = null;
			if (presetName == DefaultPresetName)
				columnList = LicenseUsageColumns();
			else
				throw new Exception($"There is no such preset with the name '{presetName}'");

			foreach (string columnName in columnList) {
				tableLayout.AddColumn(columnName);
			}

			// DefaultPresetName is passed here, which equals presetName because only the default
			// name gets past the check above.
			ApplyTableColumns("Citrix Licenses", DefaultPresetName, tableLayout);
			return tableLayout;
		}

		/// <summary>
		/// Processes accepts four presets, each mapping to a different column getter.
		/// </summary>
		private static TableLayoutDescriptor BuildProcessesLayout(string presetName)
		{
			var tableLayout = new TableLayoutDescriptor(presetName);

			List<string> columnList = null;
			switch (presetName) {
				case DefaultPresetName:
					columnList = GetProcessDetailColumns();
					break;
				case "Resource Consumption":
					columnList = GetProcessSummaryColumns();
					break;
				case Presets_Process_Details:
					columnList = GetProcessExecutableColumns();
					break;
				case Presets_Process_GPU_Info:
					columnList = GetProcessGpuColumns();
					break;
				default:
					throw new Exception($"There is no such preset with the name '{presetName}'");
			}

			foreach (string columnName in columnList) {
				tableLayout.AddColumn(columnName);
			}

			// DefaultPresetName is passed whichever of the four presets was matched. Unlike the
			// Computers and Sessions builders, ApplyTableColumns therefore gets the same preset
			// name for every Processes layout.
			ApplyTableColumns("Processes", DefaultPresetName, tableLayout);
			return tableLayout;
		}

		/// <summary>
		/// The default preset is handled by the if before the switch is reached, so the switch only
		/// sees the other names.
		/// </summary>
		private static TableLayoutDescriptor BuildProcessGroupsLayout(string presetName)
		{
			var tableLayout = new TableLayoutDescriptor(presetName);

			List<string> columnList = null;
			if (presetName == DefaultPresetName)
				columnList = ApplicationInstanceColumns();
			else
				switch (presetName) {
					case XenDesktopApplications:
						columnList = PublishedApplicationColumns();
						break;
					case Presets_Applications_HorizonApplications:
						columnList = GetPublishedAppColumns();
						break;
					// This uses the same GetAvdApplicationColumns list as the Computers builder's
					// case for the same constant. A Remote App preset therefore gives matching
					// columns in both tables.
					case Presets_AVD_Remote_App:
						columnList = GetAvdApplicationColumns();
						break;
					default:
						throw new Exception($"There is no such preset with the name '{presetName}'");
				}

			foreach (string columnName in columnList) {
				tableLayout.AddColumn(columnName);
			}

			// As with Processes, the default preset name is passed here for every accepted
			// ProcessGroups preset.
			ApplyTableColumns("ProcessGroups", DefaultPresetName, tableLayout);
			return tableLayout;
		}

		/// <summary>
		/// Accounts accepts only the default preset, following the same single-case pattern as the
		/// Citrix Licenses builder.
		/// </summary>
		private static TableLayoutDescriptor BuildAccountsLayout(string presetName)
		{
			var tableLayout = new TableLayoutDescriptor(presetName);

			List<string> columnList = null;

			if (presetName == DefaultPresetName)
				columnList = AccountAppUsageColumns();
			else
				throw new Exception($"There is no such preset with the name '{presetName}'");

			foreach (string columnName in columnList) {
				tableLayout.AddColumn(columnName);
			}

			// Passing DefaultPresetName is the same as passing presetName here, since only the
			// default name gets this far.
			ApplyTableColumns("Accounts", DefaultPresetName, tableLayout);
			return tableLayout;
		}
	}
}
