/*
 * Sends each dispatch call to the dispatcher registered for the parameters' NotificationType.
 * Default goes to the URI-based ActionNotificationDispatcher and PowerShell goes to the
 * cluster-node dispatcher. The facade implements the same interface, so callers do not pick a
 * dispatcher themselves.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Nodes.Common.Models;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class NotificationDispatcherFacade : IActionNotificationDispatcher
    {
        private readonly Dictionary<NotificationDispatcherTypes, IActionNotificationDispatcher> _dispatcherDictionary;

        public NotificationDispatcherFacade(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster, IWebServicesController  webServicesController)
        {
            // Both dispatchers are created once per facade and reused for every call.
            _dispatcherDictionary = new Dictionary<NotificationDispatcherTypes, IActionNotificationDispatcher>
            {
                {NotificationDispatcherTypes.Default, new ActionNotificationDispatcher(new NotificationsOptionsBuilder(),webServicesController)},
                {NotificationDispatcherTypes.PowerShell, new ActionNotificationPsDispatcher(cluster)}
            };
        }

        public DispatchNotificationContext DispatchActionResult(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            // Null parameters throw NullReferenceException before any dispatcher is chosen.
            return GetDispatcher(notificationParameters.NotificationType).DispatchActionResult(items, notificationParameters);
        }

        public DispatchNotificationContext DispatchActionMessage(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            return GetDispatcher(notificationParameters.NotificationType).DispatchActionMessage(items, notificationParameters);
        }

        public DispatchNotificationContext DispatchActionCompose(ActionRequestEntry[] items, NotificationParams notificationParameters)
        {
            return GetDispatcher(notificationParameters.NotificationType).DispatchActionCompose(items, notificationParameters);
        }

        private IActionNotificationDispatcher GetDispatcher(NotificationDispatcherTypes notificationDispatcherType)
        {
            if (_dispatcherDictionary.TryGetValue(notificationDispatcherType, out var dispatcher))
            {
                return dispatcher;
            }

            // A type with no registered dispatcher throws a plain Exception that names the type.
            throw new Exception($"Invalid notification type {notificationDispatcherType}");
            
        }
    }
}
