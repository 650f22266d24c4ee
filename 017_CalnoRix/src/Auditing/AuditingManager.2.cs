/*
 * Sits between callers and the data collector. It fills in display and host details, decides
 * whether and how an action is audited, runs the action through the agents manager, and writes
 * further audit entries as the action's status changes. Auditing failures are logged rather than
 * thrown. They stop an action only when IsAuditMandatory is set and the pre-run audit did not
 * succeed. Entries built from a live action use a simple clone of it, except in AuditOnComplete,
 * which maps the given container directly.
 */
using Auditing.Interfaces;
using CalnoRix.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Controllers;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.DataAccess;
using CalnoRix.Configuration.Models;
using ZalriVio.Configuration.Client.SystemConfig;
using ZalriVio.Configuration.Contracts.SystemConfig;
using CalnoRix.ZalriVio.Client.ConnectionsManagement;
using ZalriVio.Configuration.Client;

namespace Auditing
{
    /// <summary>
    /// AuditingManager 
    /// </summary>
    public partial class AuditingManager : IActionAuditingManager, IAuditingManager
    {
        #region IActionAuditingManager interface

        /// <inheritdoc />
        public async Task<bool> CommitAuditEntry(global::CalnoRix.Core.Auditing.AuditEntry entry)
        {
            try
            {
                // When auditing is off, or anything here throws, the call still reports true.
                // Errors, including those caused by a null entry, are only logged.
                if (IsAuditEnabled)
                {
                    // The display message is derived from the instruction id and the details bag
                    // before the entry is handed to the collector.
                    entry.DisplayDetailsMessage = agentsManager
                                                      .ExtractDisplayMessageFromPropertyBag(entry.InstructionId,
                                                                                            entry.Details);
                    return await DataCollector.AddAuditingData(entry).ConfigureAwait(false);
                }

            }
            catch (Exception e)
            {
                LOG.Error("Error while inserting log entry", e);
            }

            return true;
        }

        /// <inheritdoc />
        public async Task<bool> RunActionWithAudit(paAction actionToInvoke, Action<paAction> OnActionMessageReceived, Action<paAction, DateTime> OnActionStatusChanged)
        {
            bool auditSucceed = false;
            try
            {
                string hostId;
                // The executing host is the action's SAgentId when one is given, otherwise the id
                // of the local connection.
                if (!String.IsNullOrEmpty(actionToInvoke.AuditingInfo.SAgentId))
                {
                    hostId = actionToInvoke.AuditingInfo.SAgentId;
                }
                else
                {
                    hostId = agentsManager.ConnectionsProvider.LocalConnection.Id.ToString();
                }
                var rr = recordsProvider.FindRecordByGuid(hostId);

                // An all-zero host id takes the source computer name. A machine record gives its
                // FQDN and also enables outbound connections, and an AWS connection gives its
                // object name. Anything else, including no record at all, leaves the name empty.
                if (hostId == Guid.Empty.ToString())
                {
                    actionToInvoke.AuditingInfo.ExecutingComputer = actionToInvoke.SourceComputer;
                }
                else if (rr is paMachineRecord mrec)
                {
                    actionToInvoke.AuditingInfo.ExecutingComputer = mrec.FQDN;
                    actionToInvoke.AllowOutboundConnection = true;
                }
                else if (rr is paAwsConnection asc)
                {
                    actionToInvoke.AuditingInfo.ExecutingComputer = asc.ObjectName;
                }
                else
                {
                    LOG.Info($"Object of type: {rr?.GetType()}, couldn't find executing computer");
                    actionToInvoke.AuditingInfo.ExecutingComputer = string.Empty;
                }

                if (ShouldAudit(actionToInvoke))
                {
                    // Under the throttle limit, the action is mapped, enriched and stored. Over
                    // it, auditing is switched off for this action and at most one warning entry
                    // is written, depending on AuditWarningMessage. Skipping the write still
                    // counts as success.
                    if (!auditThrottlingManager.MaxAuditReached(actionToInvoke))
                    {
                        var entry = MapActionDataToLog(actionToInvoke.CloneSimple());
                        await EnrichAuditEntry(entry);
                        auditSucceed = await DataCollector.AddAuditingData(entry);
                    }
                    else
                    {
                        actionToInvoke.AuditingInfo.IsShouldAudit = false;
                        if (auditThrottlingManager.AuditWarningMessage(actionToInvoke))
                        {
                            var auditEntry = AuditEntryCreator.CreateSuccessfullActionEntry(actionToInvoke.CloneSimple(), ActionStatus.Warning);
                            ((Dictionary<string, object>)auditEntry.Details).Add("Warning", "The amount of audit log entries generated by the trigger exceeds the permitted limit and will be silenced for a while.");
                            auditSucceed = await DataCollector.AddAuditingData(auditEntry);
                        }
                        else
                            auditSucceed = true;
                    }
                }
                else
                    auditSucceed = true;
            }
            catch (Exception e)
            {
                LOG.Error("Error at RunActionWithAudit in auditmanager", e);
            }

            // auditSucceed stays false only if auditing was attempted and then failed or threw. In
            // that case, when auditing is mandatory, the action is refused and never run.
            if (!auditSucceed && IsAuditMandatory)
                return false;

            try
            {
                var actionsInvocationContext = await agentsManager.RunAction(actionToInvoke);
                actionsInvocationContext.OnActionMessageReceived(OnActionMessageReceived);
                // Each status change writes a fresh audit entry when auditing is enabled, and
                // AddAuditingData is not awaited here. The caller's OnActionStatusChanged is
                // invoked only on the failure path below.
                actionsInvocationContext.OnActionStatusChanged((paAction action, DateTime dt) =>
                {
                    if (IsAuditEnabled)
                    {
                        var entry = MapActionDataToLog(action.CloneSimple());
                        DataCollector.AddAuditingData(entry);
                    }
                });
            }
            catch (Exception e)
            {
                actionsLog.Error($"RunActionWithAudit - error targetId={actionToInvoke.sTargetAgent} actionId={actionToInvoke.ActionId}" +
                               $" = {e}");
                // A failed invocation is turned into a finished, rejected result carrying the
                // exception message. That result is published and reported to the caller with the
                // local time.
                actionToInvoke.ErrorOnInvoke = true;
                actionToInvoke.eExecutionStatus = eActionState.Finished;
                actionToInvoke.eResult = eActionResult.Rejected;
                actionToInvoke.sMessage = e.Message;
                actionToInvoke.AddOrSetProperty("response",
                    new BasicActionResultValue() { IsSuccess = false, ErrorDescription = e.Message });

                PublishActionResult(actionToInvoke);
                OnActionStatusChanged(actionToInvoke, DateTime.Now);
            }

            // Once past the mandatory-audit check, the method reports true even when invocation
            // failed. The failure is conveyed through the action's own fields instead.
            return true;
        }

        private async Task AuditOnComplete(ActionContainer result)
        {
            actionsLog.Debug($"AuditingManager - AuditOnComplete - target id: {result.sTargetAgent}, id = {result.ActionId} status = {result.eExecutionStatus}, results = {result.eResult} ");
            try
            {
                // Unlike the pre-run audit, no throttle check or clone is applied here. Exceptions
                // are logged and not rethrown.
                if (ShouldAudit(result))
                {
                    var entry = MapActionDataToLog(result);

                    await DataCollector.AddAuditingData(entry);
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Error at AuditOnComplete in auditmanager", ex);
            }
        }

        private async Task OnActionMessageReceived(paAction action)
        {
            // Only script actions are handled, and their Details must be a dictionary holding
            // sbaId, sbaRootId and sbaRepo. A missing key or an unknown repository name throws out
            // of this method, since nothing here catches it.
            if (action.Activity == "Run Script Action")
            {
                var sbaId = ((Dictionary<string, object>)action.Details)["sbaId"];
                var rootId = ((Dictionary<string, object>)action.Details)["sbaRootId"].ToString();
                var repo = (RepositoryType)Enum.Parse(typeof(RepositoryType),
                    ((Dictionary<string, object>)action.Details)["sbaRepo"].ToString());

                SBA sba = scriptsRepository.Value.RetrieveSba(repo, rootId);

                // Independent script executions are not audited. For any other repository, the
                // descriptor of the script with id sbaId inside the retrieved SBA is audited.
                if (repo != RepositoryType.IndependantScriptExecution)
                {
                    var auditOpt = await sbaAuditor.Value.AuditSba(sba[sbaId.ToString()].SBADescriptor);
                }
            }
        }

        #endregion
    }
}
