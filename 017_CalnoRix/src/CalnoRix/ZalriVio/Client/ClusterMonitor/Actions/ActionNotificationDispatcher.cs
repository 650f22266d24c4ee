/*
 * Sends action-related notification batches to a remote endpoint on a background task and hands
 * the caller a DispatchNotificationContext that reports the outcome. Each public dispatch picks a
 * message type and goes through DispatchAction. DispatchAction builds notification options, posts
 * the items as a JSON batch through a disposable client with optional proxy settings, and waits
 * before trying again after a failure. The compose path may chain a second ComposeResult dispatch,
 * blocking the caller until the first step completes or reports a failure.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Notifications;
using CalnoRix.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ActionNotificationDispatcher : IActionNotificationDispatcher
    {
        private readonly INotificationOptionsBuilder<UriNotificationParams> _notificationOptionsBuilder;
        private readonly IWebServicesController _webServicesController;

        public ActionNotificationDispatcher(INotificationOptionsBuilder<UriNotificationParams> notificationOptionsBuilder, IWebServicesController webServicesController)
        {
            _notificationOptionsBuilder = notificationOptionsBuilder;
            _webServicesController = webServicesController;
        }


        public DispatchNotificationContext DispatchActionResult(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            return DispatchAction(items, notificationParameters, NotificationMessageTypes.ActionResults);
        }


        public DispatchNotificationContext DispatchActionMessage(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            return DispatchAction(items, notificationParameters, NotificationMessageTypes.ActionMessage);
        }


        /// <summary>
        /// Two-step compose: sends Compose, and only if that completes with true sends
        /// ComposeResult with no items and returns that second context. A false result or any
        /// reported failure of the first step returns the first context instead. The final
        /// GetResult blocks the calling thread until one of those callbacks sets the result.
        /// </summary>
        private DispatchNotificationContext DispatchActionCompose(ActionRequestEntry[] items, UriNotificationParams notificationParameters)
        {
            var completionTask = new TaskCompletionSource<DispatchNotificationContext>();
            var defaultCompleteAction = DispatchAction(items, notificationParameters, NotificationMessageTypes.Compose);

            defaultCompleteAction
                .OnComplete((result, url) =>
                {
                    if (result)
                    {
                        var stepTwoAction = DispatchAction(null, notificationParameters, NotificationMessageTypes.ComposeResult);
                        completionTask.SetResult(stepTwoAction);
                    }
                    else
                    {
                        completionTask.SetResult(defaultCompleteAction);
                    }
                })
                .OnFailure((exp, url) =>
                {
                    completionTask.SetResult(defaultCompleteAction);
                })
                ;

            return completionTask.Task.GetAwaiter().GetResult();
        }


        public DispatchNotificationContext DispatchActionCompose(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            var uriParams = notificationParameters as UriNotificationParams;
            // A non-empty SiteId selects the chained two-step compose; otherwise a single Compose
            // dispatch is returned without waiting.
            if (!String.IsNullOrEmpty(uriParams.SiteId))
            {
                return DispatchActionCompose(items, uriParams);
            }
            else
            {
                return DispatchAction(items, notificationParameters, NotificationMessageTypes.Compose);
            }
        }

        /// <summary>
        /// Returns the context at once while the send runs on a thread-pool task, so callers read
        /// the outcome through its OnComplete and OnFailure callbacks.
        /// </summary>
        private DispatchNotificationContext DispatchAction(ActionRequestEntry[] items, NotificationParams notificationParameters, NotificationMessageTypes messageType)
        {
            var uriParams = notificationParameters as UriNotificationParams;
            
            var context = new DispatchNotificationContext();
            var isCompleted = false;

            Task.Run(async () =>
            {
                do
                {                    
                    // Options are rebuilt on every attempt so that a token renewed after an
                    // authorization failure is used by the next try.
                    ActionApiNotificatonData notificationData = _notificationOptionsBuilder.CreateNotificationOptions(uriParams, messageType);
                    try
                    {
                        // A successful post ends the loop, and the boolean it returns becomes the
                        // completion result.
                        isCompleted = await PostData(items, notificationData, messageType.ToString(), context.CancellationToken);
                        break;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        //renew the token
                        _notificationOptionsBuilder.RenewNotificationOptions(uriParams);

                        //mark it as failed
                        context.ReportException(ex, notificationData.NotificationUrl);

                    }
                    catch (Exception ex)
                    {
                        //mark it as failed
                        context.ReportException(ex, notificationData.NotificationUrl);
                    }

                    // Waits 30 seconds between attempts; the wait uses the context token, so
                    // cancelling the context cuts it short.
                    await Task.Delay(TimeSpan.FromSeconds(30), context.CancellationToken);
                }
                while (!context.CancellationToken.IsCancellationRequested);

                // The URL reported here comes from the builder, not from the options object of the
                // last attempt.
                context.ReportCompleted(isCompleted, _notificationOptionsBuilder.GetNotificationUrl(uriParams));

            }, context.CancellationToken);

            return context;
        }

        private async Task<bool> PostData(object items, ActionApiNotificatonData notificationData, string methodName, CancellationToken cancellationToken)
        {
            using (var client = CreateNotificationClient(notificationData))
            {
                client.InitClient(null, "Bearer");
                // The message type's enum name becomes the batch method name, for example
                // ActionResults, and the items travel as the batch payload.
                return await client.PostJSON(new MessageBatch<string, object>(methodName, items), cancellationToken);
            }
        }


        private NotificationClient CreateNotificationClient(ActionApiNotificatonData notificationData)
        {
            // With no web services controller the proxy settings stay null.
            var proxySettings = _webServicesController?.ApplyProxySettings(notificationData.NotificationUrl);
            return new NotificationClient(notificationData, proxySettings);
        }
    }
}
