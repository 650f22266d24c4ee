using System.ServiceModel;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The instruction manager's side of the action pipe: an action handler running in a user
    /// session asks it for its action, reports the action's status and messages, and aborts it;
    /// the manager answers messages through the handler's IActionRunner.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IActionRunner), SessionMode = SessionMode.Allowed)]
    public interface IInsructionManager
    {
        [OperationContract]
        void ProcessActionRequest(paAction oRequest);

        [OperationContract]
        paAction QueryActionByPath(string sActionPath);

        [OperationContract]
        void PostActionStatus(paAction oAction);

        [OperationContract]
        void PostActionMessage(paAction oActionMessage);

        [OperationContract]
        void AbortAction(paAction oAction);
    }
}
