/*
 * WCF contract for incident triggers. It reads, adds, updates, enables or disables, and removes
 * triggers, manages the actions attached to each trigger, lists trigger scripts, and converts
 * trigger filters between string and node form. Triggers and actions are addressed by Guid, so
 * every action call needs the owning trigger's id. It extends IPowershellService for IsAlive.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IIncidentTriggerService : IPowershellService
    {
        #region Triggers

        [OperationContract]
        IncidentTriggerDetails GetIncidentTriggerDetails(Guid triggerId);

        [OperationContract]
        List<IncidentTrigger> GetIncidentTriggers(GetIncidentTriggersRequest request);

        [OperationContract]
        Task<AddIncidentTriggerResponse> AddIncidentTrigger(AddIncidentTriggerRequest request);

        [OperationContract]
        Task UpdateIncidentTrigger(Guid triggerId, UpdateIncidentTriggerRequest request);

        /// <summary>
        /// Sets several triggers to the same enabled state in one call and returns an array of
        /// update status entries.
        /// </summary>
        [OperationContract]
        Task<IncidentTriggerUpdateStatusResponse[]> ToggleIncidentTrigger(Guid[] triggerIds, bool enabled);

        [OperationContract]
        Task<RemoveIncidentTriggerResponse> RemoveIncidentTrigger(Guid triggerId);

        #endregion

        #region Actions

        [OperationContract]
        List<TriggerAction> GetIncidentTriggerActions(Guid triggerId);

        [OperationContract]
        Task AddIncidentTriggerAction(Guid triggerId, AddTriggerActionRequest request);

        /// <summary>
        /// Needs both the trigger id and the action id, because actions are addressed under their
        /// trigger.
        /// </summary>
        [OperationContract]
        Task UpdateIncidentTriggerAction(Guid triggerId, Guid triggerActionId, UpdateTriggerActionRequest request);

        [OperationContract]
        Task<RemoveIncidentTriggerActionResponse> RemoveIncidentTriggerAction(Guid triggerId, Guid actionId);

        #endregion

        [OperationContract]
        GetTriggerScriptsResponse GetTriggerScripts(GetTriggerScriptsRequest request);

        /// <summary>
        /// Parses a filter string into node form, read against the given IncidentTriggerRecordType;
        /// ConvertCuTriggerFilterToString converts in the other direction.
        /// </summary>
        [OperationContract]
        ConvertCuTriggerFilterToObjectResponse ConvertCuTriggerFilterToObject(string filter,
            IncidentTriggerRecordType recordType);

        [OperationContract]
        ConvertCuTriggerFilterToStringResponse ConvertCuTriggerFilterToString(List<TriggerFilterNode> filterNodes);
    }
}
