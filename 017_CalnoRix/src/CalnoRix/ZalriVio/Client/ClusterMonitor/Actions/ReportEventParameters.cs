using System;
using CalnoRix.ZalriVio.Client.AgentApi;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorCloudConnectors;
using ZalriVio.Configuration.Contracts.MonitorConfiguration;
using ZalriVio.Configuration.Contracts.MonitorConfiguration.IndependentSite;
using ZalriVio.Configuration.Contracts.MonitorConfiguration.IndependentSite.ConfigurationSyncData;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.MonitorSites;
using ZalriVio.ConfigurationModels.Models.MonitorTrees;
using ZalriVio.ConfigurationModels.Models.MonitorTrees.TriggerTypes;
using ZalriVio.ConfigurationModels.Models.MonitorRemediation;
using ZalriVio.ConfigurationModels.Models.MonitorRemediation.MonitorRemediations;
using ZalriVio.ConfigurationModels.Models.MonitorRemediation.ManualRemediations;
using ZalriVio.Common.Enums;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Adds the run error and instruction name to the base report data.
    /// </summary>
    public class ReportEventParameters : ReportEventParametersBase
    {
        public ReportEventParameters()
        {

        }

        /// <summary>
        /// Generated from the Monitor Action run result (exception if exists)
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Instruction name (specified by the user in the produce/developer tool)
        /// Generated using the INSTRUCTION_EVENT_NAME_STRING from Truese Instruction
        /// </summary>
        public string InstructionName { get; set; }
    }
}
