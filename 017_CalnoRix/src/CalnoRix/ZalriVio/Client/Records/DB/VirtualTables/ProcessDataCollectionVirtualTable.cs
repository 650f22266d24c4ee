/*
 * Exposes the agent's process reduction configuration as a virtual table named
 * "ProcessReductionSettings", with one row per exclusion or inclusion rule. Discover fetches the
 * configuration through a lazily resolved console engine service. It wraps each rule, together
 * with the shared settings object, in a private row type. DefineFields maps every column to a
 * string read from that row type, so Discover must yield only such rows. Settings-wide columns
 * repeat the same values on every row, while RuleName and RuleId vary per rule.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using LibForefront.LibOSUtil;
using log4net;
using Microsoft.Win32;
using paCommon.Core.Utils;
using paCommon.Core.Utils.Serialization;
using paCommon.Core.Utils.Serialization.Exceptions;
using paCommon.Interfaces.PakAdmin;
using paCommon.Interfaces.Recording;
using libCalnoRixCommonLIB;
using libCalnoRixCommonLIB.Collections;
using libCalnoRixCommonLIB.Common;
using libCalnoRixCommonLIB.Enums;
using System.DirectoryServices;
using System.Management;
using System.Net.NetworkInformation;
using System.Timers;
using CalnoRix.ZalriVio.Client.Records.DB;

using System.Windows.Forms;
using DBEntities;
using libCalnoRixCommonGUI.Enums;
using libCalnoRixCommonLIB.Common.DB;
using libCalnoRixCommonLIB.ConfigurationSection;
using libCalnoRixCommonLIB.Environment.Configuration;
using libCalnoRixCommonLIB.Environment.DBCreateSchemaEntry;
using libCalnoRixCommonLIB.Environment.DBUpdateSchemaEntry;
using libCalnoRixCommonLIB.Environment.MSSQLSchemas;
using libCalnoRixCommonLIB.Management;
using libCalnoRixCommonLIB.Net.HTTP;
using libCalnoRixCommonLIB.Power;
using libCalnoRixCommonLIB.Session;
using libCalnoRixCommonLIB.ThreadPooling.Internal;
using libCalnoRixCommonLIB.UIElements;
using libCalnoRixCommonLIB.VirtualMachines;
using libCalnoRixCommonLIB.WCFMonitoring.Event;
using libCalnoRixCommonLIB.WMI;
using paCommon.Core;
using paCommon.Core.DB;
using paCommon.Core.DB.Connectors.SDE.SessionDNA;
using paCommon.Core.RemoteContent;
using paCommon.Core.Sound;
using paCommon.Implementations.Security;
using paCommon.Interfaces.ClientTools;
using paCommon.Interfaces.SessionProcessing;
using paRemoteContent;
using CalnoRix.Services;
using System.Security.Principal;
using CalnoRix.ZalriVio.Client.Records.DB.Procedures;
using CalnoRix.ZalriVio.Client.Records.DB.Procedures.OrgSettings;
using CalnoRix.ZalriVio.Client.Records.DB.SchemaEntry;
using CalnoRix.ZalriVio.Client.Records.DB.VirtualTables;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
	public class ProcessDataCollectionVirtualTable : VirtualTableBase
	{
		/// <summary>
		/// The service lookup runs on the first access to Value rather than at construction, and
		/// the Lazy keeps whatever that first lookup returned for the life of this table instance.
		/// </summary>
		private readonly Lazy<paConsoleEngine> pc_engine = new Lazy<paConsoleEngine>(() => ServiceDirector.TryGetService<paConsoleEngine>());

		public ProcessDataCollectionVirtualTable(): base()
		{
		}

		public override string Name => "ProcessReductionSettings";
		
		/// <summary>
		/// Discover is an iterator, so the configuration is read only when enumeration starts and
		/// is read again on each new enumeration. All exclusion rows come before all inclusion
		/// rows, and empty lists simply contribute no rows.
		/// </summary>
		public override IEnumerable Discover()
		{
			var processDataCollectionConfig= pc_engine.Value.ConfigurationManager.GetProcessReductionConfig();
			
			// A missing configuration produces an empty table instead of an error.
			if (processDataCollectionConfig == null)
			{
				yield break;
			}
			
			foreach (var exclusion in processDataCollectionConfig.ExclusionList)
			{
				// Each list entry contributes its Value as the rule, paired with the same settings
				// instance, so a config with 2 exclusions and 3 inclusions yields 5 rows.
				yield return new ProcessRuleRow("Exclusion", processDataCollectionConfig, exclusion.Value);
			}
			
			foreach (var inclusion in processDataCollectionConfig.InclusionList)
			{
				yield return new ProcessRuleRow("Inclusion", processDataCollectionConfig, inclusion.Value);
			}
			
		}

		protected override void DefineFields(ZalriVioTableBuilder builder)
		{
			// Every column is typed as string, so numbers, enums and dates are rendered with
			// ToString in the current formatting rather than kept as typed values.
			Define<ProcessRuleRow, string>(builder, "Enable", svm => svm.ProcessReductionSettings.Enable.ToString());
			Define<ProcessRuleRow, string>(builder, "ListType", svm => svm.ListType);
			// The null-conditional means a row whose rule is null shows null in RuleName and
			// RuleId instead of throwing.
			Define<ProcessRuleRow, string>(builder, "RuleName", svm => svm.AgentConfigurationRule?.Name);
			Define<ProcessRuleRow, string>(builder, "RuleId", svm => svm.AgentConfigurationRule?.RuleId);
			
			
			// Threshold values come from the shared settings rather than from the row's rule, so
			// they are identical on every row of one enumeration.
			Define<ProcessRuleRow, string>(builder, "ThresholdRule_RuleId", svm => svm.ProcessReductionSettings.ThresholdRule.RuleId);
			Define<ProcessRuleRow, string>(builder, "ThresholdRule_CPU", svm => svm.ProcessReductionSettings.ThresholdRule.CPU.ToString());
			Define<ProcessRuleRow, string>(builder, "ThresholdRule_ConsistencyDurationInSeconds", svm => svm.ProcessReductionSettings.ThresholdRule.ConsistencyDurationInSeconds.ToString());
			Define<ProcessRuleRow, string>(builder, "ThresholdRule_DiskIOPS", svm => svm.ProcessReductionSettings.ThresholdRule.DiskIOPS.ToString());
			Define<ProcessRuleRow, string>(builder, "ThresholdRule_RAM", svm => svm.ProcessReductionSettings.ThresholdRule.RAM.ToString());
			
						
			Define<ProcessRuleRow, string>(builder, "Type", svm => svm.ProcessReductionSettings.Type.ToString());
			Define<ProcessRuleRow, string>(builder, "LastModified", svm => svm.ProcessReductionSettings.LastModified.ToString());
		}

		/// <summary>
		/// Each row carries an immutable triple of the list label, the settings it came from and
		/// one rule, which gives the column selectors everything they read from one object.
		/// </summary>
		private class ProcessRuleRow
		{
			public ProcessRuleRow(string listType, ProcessReductionSettings processReductionSettings, AgentConfigurationRule agentConfigurationRule)
			{
				ListType = listType;
				ProcessReductionSettings = processReductionSettings;
				AgentConfigurationRule = agentConfigurationRule;
			}

			public string ListType { get; }

			public ProcessReductionSettings ProcessReductionSettings { get; }

			public AgentConfigurationRule AgentConfigurationRule { get; }
		}
	}
}
