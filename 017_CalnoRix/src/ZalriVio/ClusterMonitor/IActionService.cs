using System.ServiceModel;
using CalnoRix.ZalriVio.Instructions;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// WCF contract of a node's "ActionService": runs an action forwarded from another monitor.
    /// </summary>
    [ServiceContract]
    public interface IActionService
    {
        [OperationContract]
        void AcceptRemoteActions(ActionArgs args);

        [OperationContract]
        void AcceptRemoteActionsEx(ActionArgs args, paAction action);
    }
}
