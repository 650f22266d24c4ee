/*
 * WCF contract for agent settings: it sets Chromium data collection settings and adds, lists,
 * updates and removes event log rules. Each call takes one request object and returns its own
 * response type. Unlike most contracts here, it does not extend IPowershellService, so it has no
 * IsAlive operation.
 */
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.EventLog;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IAgentSettingsService
    {
        [OperationContract]
        SetChromiumDataCollectionSettingsResponse SetChromiumDataCollectionSettings(SetChromiumDataCollectionSettingsRequest request);

        [OperationContract]
        AddEventLogRuleResponse AddEventLogRule(AddEventLogRuleRequest request);

        [OperationContract]
        GetEventLogRulesResponse GetEventLogRules(GetEventLogRulesRequest request);

        [OperationContract]
        RemoveEventLogRuleResponse RemoveEventLogRule(RemoveEventLogRuleRequest request);

        [OperationContract]
        UpdateEventLogRuleResponse UpdateEventLogRule(UpdateEventLogRuleRequest request);
    }
}
