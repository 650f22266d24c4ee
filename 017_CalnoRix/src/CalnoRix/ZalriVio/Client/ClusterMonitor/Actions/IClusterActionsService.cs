using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// WCF contract through which the node that composed a request starts its actions, and sends
    /// their messages, on the nodes that run them.
    /// </summary>
    [ServiceContract]
    public interface IClusterActionsService
    {
        [OperationContract]
        ExecuteActionResponse[] StartActions(ExecuteActionRequest[] requests);

        [OperationContract]
        ExecuteActionResponse[] SendMessages(CreateMessageRequest requests);
    }
}
