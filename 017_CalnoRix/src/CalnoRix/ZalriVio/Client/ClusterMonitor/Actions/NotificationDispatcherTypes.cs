namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The dispatcher that announces an action's results: over the notification URL, or to the
    /// PowerShell client's node.
    /// </summary>
    public enum NotificationDispatcherTypes
    {
        Default,
        PowerShell
    }
}
