/*
 * OnUserRequest runs a user's action through the instruction factory's audited run, with
 * ReciveActionStatus and ReceiveActionMessage as the status and message callbacks. Before that, it
 * validates the action when no context is given, copies the manager's ShowExceptionDetails setting
 * onto it, and reports an action that is already aborted without running it. If the audited run
 * returns false, the action is marked aborted with an error result and that status is reported.
 * Exceptions from the run are written to both loggers and are not rethrown.
 */
using System;
using CalnoRix.ZalriVio.Client.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A class that manages the actions performed by a console.
    /// </summary>
    public partial class ConsoleActionManager : IActionsManager
    {
        /// <summary>
        /// Occurs when an action is requested by the user.
        /// </summary>
        /// <param name="action">An object that represents the requested action.</param>
        async public void OnUserRequest(paAction action, object context = null)
        {
            // Validation only happens when context is null; a non-null context skips
            // ValidateAction, so the action goes on even if it would have failed validation.
            if (context == null && !ValidateAction(action))
            {
                return;
            }

            action.ShowExceptionDetails = ShowExceptionDetails;
            // An action that arrives already aborted is reported once with the current time and
            // never reaches the factory.
            if (action.eExecutionStatus == eActionState.Aborted)
            {
                ReciveActionStatus(action, DateTime.Now);
                return;
            }

            try
            {
                // A false result means the audit step failed, so the action's state, result and
                // message are overwritten before the status is reported again.
                if (await _instructionFactory.RunActionWithAudit(SessionContext, action, ReciveActionStatus, ReceiveActionMessage) == false)
                {
                    action.eExecutionStatus = eActionState.Aborted;
                    action.eResult = eActionResult.Error;
                    action.sMessage = "The action has been canceled due to a failure in auditing the action.";
                    ReciveActionStatus(action, DateTime.Now);
                    logger.Error(
                        "RunActionWithAudit The action has been canceled due to a failure in auditing the action targetId=" +
                        action.sTargetAgent + " actionId=" + action.ActionId +
                        " .");
                }
            }
            catch (Exception e)
            {
                logger.Error(
                    "Error on RunActionWithAudit targetId=" + action.sTargetAgent + " actionId=" + action.ActionId, e);
                _log.Error(e);
            }
        }
    }
}
