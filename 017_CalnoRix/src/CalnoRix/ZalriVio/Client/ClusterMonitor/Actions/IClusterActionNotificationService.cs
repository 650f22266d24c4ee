using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// WCF contract through which a node hands an action's result to the node that tracks it.
    /// </summary>
    [ServiceContract]
    public interface IClusterActionNotificationService
    {
        [OperationContract]
        void ReceiveActionResult(ActionRequestEntry actionRequestEntry);
    }
}
