using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    /// <summary>
    /// Runs an action in two timed phases and always returns a JSON string: the serialized results
    /// on success, otherwise an ActionError.
    /// </summary>
    public class RunActionPsHandler
    {
        protected readonly MonitorCluster _cluster;
        private readonly IClusterActionProvider _actionProvider;
        protected static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("RunActionPsHandler");

        /// <summary>
        /// Default timeout for delay task
        /// </summary>
        private TimeSpan _delayTaskTimeout = TimeSpan.FromMinutes(1);
        
        public RunActionPsHandler(MonitorCluster cluster, IClusterActionProvider actionProvider)
        {
            this._cluster = cluster;
            // A null provider leaves _actionProvider unset, so RunAction then fails inside its try
            // and returns an ActionError.
            if (actionProvider != null)
                this._actionProvider = actionProvider;
        }

        /// <summary>
        /// We wait for first response after until delay task timeout value passed.
        /// In case we didn't get any response for action after default timeout , we just timed out when we reach to maxtimeout this action.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<string> RunAction(CreateActionRequest request)
        {
            // Declared outside the try so the catch block can include whatever status was returned
            // before the failure; it serializes as null if execution never started.
            AsyncExecuteActionStatus executeStatus = null;
            try
            {
                var notificationProvider = _cluster.Controller.FindComponent<IClusterNotificationProvider>();

                var executionTracker = new ActionExecutionTracker(notificationProvider);

                executeStatus = _actionProvider.ExecuteActionAsync(request, executionTracker);
                // Phase one: the delay starts only after ExecuteActionAsync returns, so the
                // one-minute wait for the first response begins from that point.
                Task delayTask = Task.Delay(_delayTaskTimeout);

                var finishedTask = await Task.WhenAny(executionTracker.ActionExecutionTrackerTask.Task, delayTask);

                // we timeout because first respond didn't came after default presia action timeout
                if (finishedTask == delayTask)
                {
                    return GenerateOutResponse(executeStatus, executionTracker, "The operation has timed-out before action started running");
                }

                // Phase two gets a fresh timer, so total time can reach one minute plus the action
                // timeout.
                var actionResponseTimeout = GetActionResponseTimeout(executionTracker);
                Task timeoutTask = Task.Delay(TimeSpan.FromSeconds(actionResponseTimeout));
                

                Task<ActionRequestEntry[]> executionResults = executionTracker.WhenCompleted();

                var payload = await Task.WhenAny(executionResults, timeoutTask);
                if (payload == timeoutTask)
                {
                    return GenerateOutResponse(executeStatus, executionTracker, "The operation has timed-out");
                }

                // Result does not block here because WhenAny has already shown the task to be
                // complete.
                return JsonConvert.SerializeObject(executionResults.Result);
            }
            catch (Exception ex)
            {
                var message = $"Error occurred on run-action = {ex}";
                log.Error(message);
                return JsonConvert.SerializeObject(new ActionError { ResponseJsonObject = JsonConvert.SerializeObject(executeStatus), Message = message });
            }
        }

        /// <summary>
        /// Get error response for the action.
        /// </summary>
        /// <param name="executeStatus"></param>
        /// <param name="executionTracker"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private string GenerateOutResponse(AsyncExecuteActionStatus executeStatus, ActionExecutionTracker executionTracker, string message)
        {
            ActionError errorObj = new ActionError
            {
                ResponseJsonObject = JsonConvert.SerializeObject(executeStatus),
                Message = message
            };

            // Closes the tracker's pending tasks on both timeout paths so nothing keeps waiting on
            // the tracker once the response is sent.
            executionTracker.CloseTasksOnTimeout();
            return JsonConvert.SerializeObject(errorObj);
        }

        /// <summary>
        /// Get max timeout duration for the action.
        /// </summary>
        /// <param name="executionTracker"></param>
        /// <returns></returns>
        private int GetActionResponseTimeout(ActionExecutionTracker executionTracker)
        {
            var actionResponseMaxTimeout = executionTracker.GetMaxTimeout();
            // The second-phase timeout never falls below the first-phase delay: a 20 s action
            // maximum still waits 60 s, and a 300 s maximum waits 300 s; fractional seconds are
            // truncated.
            return (int) Math.Max(_delayTaskTimeout.TotalSeconds, actionResponseMaxTimeout.TotalSeconds);
        }
    }

    public class ActionError
    {
        public string ResponseJsonObject { get; set; }
        public string Message { get; set; }
    }
}
