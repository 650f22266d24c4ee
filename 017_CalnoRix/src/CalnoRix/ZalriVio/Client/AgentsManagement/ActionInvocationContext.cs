/*
 * Tracks one dispatched action and relays its later updates to callers. Status changes and
 * messages arrive as paAction objects, get the original action's source computer and auditing data
 * stamped onto them, and are handed to the registered callbacks on the thread pool. The completion
 * callback given at construction runs only when a status update reports Done without an abort.
 * Abort sends the original action back through the same status path, flagged as aborted.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Instructions;
using log4net;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class ActionInvocationContext
    {
        private static readonly ILog _actionsLogger = LogManager.GetLogger("ActionsLogger");

        /// <summary>
        /// The action as first dispatched; its source computer and auditing fields are copied onto
        /// every incoming update.
        /// </summary>
        private paAction _action;

        /// <summary>
        /// Set only by the constructor and invoked synchronously rather than through Task.Run, so
        /// the caller of ChangeActionStatus waits for it to finish.
        /// </summary>
        private Action<paAction> _onComplete;

        private Action<paAction, DateTime> _onActionStatusChanged;

        private Action<paAction> _onActionMessageReceived;

        public ActionInvocationContext(paAction action, Action<paAction> onComplete)
        {
            _action = action;
            _onComplete = onComplete;
        }

        public paAction Action
        {
            get
            {
                return _action;
            }
        }

        public string Id
        {
            get
            {
                return _action.ActionId;
            }
        }

        public ActionInvocationContext OnActionStatusChanged(Action<paAction,DateTime> callback)
        {
            _onActionStatusChanged = callback;
            // If the action is already Done when the callback is registered, it fires at once on
            // the calling thread with the current time, so a late subscriber still sees the final
            // state.
            if (_action.eExecutionStatus == eActionState.Done && _onActionStatusChanged != null)
            {
                _onActionStatusChanged(_action, DateTime.Now);
            }
            return this;
        }

        public ActionInvocationContext OnActionMessageReceived(Action<paAction> callback)
        {
            _onActionMessageReceived = callback;
            return this;
        }

        public void ChangeActionStatus(paAction localAction, DateTime time, bool isAborted = false)
        {
            _actionsLogger.Debug(
                $"ActionInvocationContext - ChangeActionStatus - target id: {_action.sTargetAgent}, id = {_action.ActionId} status = {_action.eExecutionStatus}, result = {_action.eResult}");
            // Works on a clone so that the origin fields set below leave the caller's object
            // untouched, since the handler reads it later on another thread.
            var clonedAction = localAction.CloneSimple();

            clonedAction.SourceComputer = _action.SourceComputer;
            clonedAction.AuditingInfo = _action.AuditingInfo;
            clonedAction.AuditingPropertyBag = _action.AuditingPropertyBag;

            if (_onActionStatusChanged != null)
            {
                // Fire-and-forget: exceptions from the handler are not observed here, and it may
                // run before or after the completion callback below.
                Task.Run(() => { _onActionStatusChanged(clonedAction, time); });
            }

            var log = $"event_name=actionIsAborted target_id={_action.sTargetAgent} id={_action.ActionId} status={clonedAction.eExecutionStatus} sourceComputer={clonedAction.SourceComputer}";
            // Four outcomes: Done and not aborted completes the action; Done and aborted logs an
            // error without completing; aborted but not Done logs an error; anything else is an
            // interim status logged at debug level.
            if (clonedAction.eExecutionStatus == eActionState.Done && !isAborted)
            {
                _actionsLogger.Debug(log);
                _onComplete(clonedAction);
            }
            else if (clonedAction.eExecutionStatus == eActionState.Done && isAborted)
            {
                _actionsLogger.Error(
                    $"event_name=actionIsAborted target_id={_action.sTargetAgent} id={_action.ActionId} status={_action.eExecutionStatus} sourceComputer={clonedAction.SourceComputer}");
            }
            else if (isAborted)
            {
                _actionsLogger.Error(log);
            }
            else
            {
                _actionsLogger.Debug(log);
            }
        }

        public void ReceiveActionMessage(paAction localAction)
        {
            _actionsLogger.Debug(
                $"ActionInvocationContext - ReceiveActionMessage - target id: {_action.sTargetAgent}, id = {_action.ActionId} status = {_action.eExecutionStatus}, result = {_action.eResult}");

            // Unlike ChangeActionStatus, this stamps the origin fields onto the caller's object
            // itself rather than onto a copy.
            localAction.SourceComputer = _action.SourceComputer;
            localAction.AuditingInfo = _action.AuditingInfo;
            localAction.AuditingPropertyBag = _action.AuditingPropertyBag;

            if (_onActionMessageReceived != null)
            {
                Task.Run(() => { _onActionMessageReceived(localAction); });
            }
        }

        public void Abort(string errorMessage = null)
        {
            // A null message falls back to a default reason. Because isAborted is passed as true,
            // the completion callback is never called from this path, whatever state
            // AbortExecution leaves.
            var abortReason = errorMessage ?? "Action was aborted";
            _action.AbortExecution(abortReason);
            ChangeActionStatus(_action, DateTime.Now, true);
        }
    }
}
