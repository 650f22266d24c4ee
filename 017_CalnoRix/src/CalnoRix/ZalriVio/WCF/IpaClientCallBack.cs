using System.Collections.Generic;
using System.ServiceModel;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.WCF
{
    /// <summary>
    /// What an agent calls back on the console or monitor over its channel: action results and
    /// messages, the machine's snapshot and record events, uploads, telemetry and the pull of
    /// agent configuration.
    /// </summary>
    [ServiceContract]
    public interface IpaClientCallBack
    {
        [OperationContract(IsOneWay = true)]
        void RecieveServerMessage(paServerMessage message);

        [OperationContract]
        paServerMessage QueryCallback(paServerMessage message);

        [OperationContract(IsOneWay = true)]
        void ReciveActionStatus(paAction oActionResponse);

        [OperationContract(IsOneWay = true)]
        void ReciveActionMessage(paAction oActionMessage);

        [OperationContract(IsOneWay = true)]
        void GetComputerSnapshot(ComputerSnapshot snapshot);

        [OperationContract(IsOneWay = true)]
        void GetRecordsEvents(RecordEventCollection eventsCollection);

        [OperationContract]
        bool IsAlive();

        [OperationContract]
        UploadAgentDataResponse UploadAgentDataRequest(UploadAgentDataMessage message);

        [OperationContract]
        TelemetryReportResponse SubmitTelemetryReport(TelemetryReport report);

        [OperationContract]
        List<AgentConfigurationUpdateModule> PullAgentConfigurations(AgentConfigurationLatestUpdateModule latestUpdates);
    }
}
