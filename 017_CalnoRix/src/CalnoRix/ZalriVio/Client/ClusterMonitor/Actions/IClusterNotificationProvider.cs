using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Tracks the actions a caller waits on: a result that arrives later completes the tracked
    /// item of its action.
    /// </summary>
    public interface IClusterNotificationProvider : IClusterComponent
    {
        ActionExecutionTrackItem StartTracking(ActionRequestEntry entry);

        void StopTracking(ActionRequestEntry entry);
    }
}
