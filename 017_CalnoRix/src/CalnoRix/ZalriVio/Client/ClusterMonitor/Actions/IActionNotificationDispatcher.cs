namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Announces action entries (results, messages, the composed request) to whoever the
    /// notification parameters name.
    /// </summary>
    public interface IActionNotificationDispatcher
    {
        DispatchNotificationContext DispatchActionResult(ActionRequestEntry[] items, NotificationParams notificationParameters);

        DispatchNotificationContext DispatchActionMessage(ActionRequestEntry[] items, NotificationParams notificationParameters);

        DispatchNotificationContext DispatchActionCompose(ActionRequestEntry[] items, NotificationParams notificationParameters);
    }
}
