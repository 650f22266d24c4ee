namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Builds the address and credentials of a notice from the request's notification parameters.
    /// </summary>
    public interface INotificationOptionsBuilder<in TParams> where TParams : NotificationParams
    {
        string GetNotificationUrl(TParams parameters);

        ActionApiNotificatonData CreateNotificationOptions(TParams parameters, NotificationMessageTypes notificationType);

        void RenewNotificationOptions(TParams parameters);
    }
}
