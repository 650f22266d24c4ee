using System;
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
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Data for reporting the state of an action event, sent to the notification URL.
    /// </summary>
    public class ReportEventParametersBase
    {
        public ReportEventParametersBase()
        {

        }

        /// <summary>
        /// Instruction name (specified by the user in the produce/developer tool)
        /// Generated using the INSTRUCTION_EVENT_NAME_STRING from Truese Instruction
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Optional custom string (no more than a few strings may be appended)
        /// Generated using the ":MESSAGE" optional trigger appendage in the instructions development tool (Created by user).
        /// Can have macros in the message
        /// Empty string may be sent if user doesn't inject anything
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Contains fields (like: columnName) that are used to identify the related machine,Process etc.
        /// </summary>
        public ActionRequestCorrelationInfo Identifiers { get; set; }

        /// <summary>
        /// This class contains names / id's of the credentials that the instruction was called with 
        /// </summary>
        public ActionCredentialsInfo CredentialsInfo { get; set; }

        /// <summary>
        /// specify the state of the related action (started, succeeded, failed etc...)
        /// </summary>
        public ExecuteActionStatusCodes State { get; set; }

        /// <summary>
        /// Url of the uploaders service
        /// </summary>
        public string NotificationUrl { get; set; }

        /// <summary>
        /// Request Type TN\Level1\Level2 
        /// </summary>
        public string RequestType { get; set; }
    }
}
