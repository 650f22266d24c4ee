/*
 * Sends action results to one cluster node by finding that node in the monitor cluster and calling
 * its action-notification proxy once per item. A background task retries the whole batch every 30
 * seconds until a pass finishes without throwing or the returned context is cancelled. The caller
 * gets the DispatchNotificationContext at once, and failures and completion are reported onto it
 * later. Message and compose dispatch send nothing and only report success.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Nodes.Common.Messages;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ActionNotificationPsDispatcher : IActionNotificationDispatcher
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(ActionNotificationPsDispatcher));
        private readonly global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster _cluster;

        public ActionNotificationPsDispatcher(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster)
        {
            _cluster = cluster;
        }

        public DispatchNotificationContext DispatchActionResult(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            var context = new DispatchNotificationContext();
            bool completed = false;
            var csNotificationParameters = notificationParameters as ClusterNotificationParams;

            // Without a NodeID there is no node to look up, so the error is reported on the
            // context and no background task starts.
            if (csNotificationParameters == null || string.IsNullOrEmpty(csNotificationParameters.NodeID))
            {
                log.Error($"DispatchActionResult - the notification endpoint is empty");
                context.ReportException(new Exception($"DispatchActionResult - the notification endpoint is empty"), String.Empty);
                return context;
            }

            Task.Run(async () =>
            {
                do
                {
                    try
                    {
                        foreach (var item in items)
                        {
                            // The node is looked up again for every item. A null cluster or an
                            // unknown node reports an exception for that item and skips it without
                            // starting a retry.
                            var monitorNode = _cluster?.Nodes.GetNode(csNotificationParameters.NodeID);
                            if (monitorNode == null)
                            {
                                var message = $"[{csNotificationParameters.NodeID}] DispatchActionResult - node is null";
                                log.Error(message);
                                context.ReportException(new Exception(message), csNotificationParameters.NodeID);
                                continue;
                            }

                            var actionService = monitorNode.GetAcionNotificationService();
                            var actionNotificationProxy = actionService.Proxy;
                            // If the proxy is null, the item is passed over with no error
                            // reported.
                            actionNotificationProxy?.ReceiveActionResult(item);
                        }

                        // This is reached only when every item in the pass went through without an
                        // exception. The break skips the 30-second delay.
                        completed = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        //* Actions results receiving errors might block retries to be received at the update payload
                        if (ex is KeyNotFoundException || ex is SerializationException || ex is InvalidCastException)
                        {
                            // For these exception types the context is cancelled, so the loop
                            // condition ends the retries.
                            context.Cancel();
                        }

                        // Every failure is reported, whether or not it cancelled the retries.
                        context.ReportException(ex, csNotificationParameters.NodeID);
                    }

                    // The delay takes the context's token, so cancelling the context also cuts
                    // short a wait already in progress.
                    await Task.Delay(TimeSpan.FromSeconds(30), context.CancellationToken);
                } while (!context.CancellationToken.IsCancellationRequested);

                context.ReportCompleted(completed, csNotificationParameters.ToString());
            }, context.CancellationToken); //* avoid async void

            return context;
        }

        /// <summary>
        /// The items are ignored and success is reported at once. NodeID is null when the
        /// parameters are not ClusterNotificationParams.
        /// </summary>
        public DispatchNotificationContext DispatchActionMessage(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            var csNotificationParameters = notificationParameters as ClusterNotificationParams;
            var context = new DispatchNotificationContext();
            context.ReportCompleted(result: true, csNotificationParameters?.NodeID);

            return context;
        }

        public DispatchNotificationContext DispatchActionCompose(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            var csNotificationParameters = notificationParameters as ClusterNotificationParams;
            var context = new DispatchNotificationContext();
            context.ReportCompleted(result: true, csNotificationParameters?.NodeID);

            return context;
        }
    }

}
