namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The kind of notice sent to the notification URL; its name is sent as the message type.
    /// </summary>
    public enum NotificationMessageTypes
    {
        ActionResults,
        ActionMessage,
        Compose,
        ComposeResult
    }
}
