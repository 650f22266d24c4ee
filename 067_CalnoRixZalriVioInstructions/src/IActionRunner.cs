using System.ServiceModel;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The action handler's side of the action pipe: the instruction manager hands it the answers
    /// to the messages it posted.
    /// </summary>
    [ServiceContract]
    public interface IActionRunner
    {
        [OperationContract(IsOneWay = true)]
        void RecieveActionMessage(paAction oActionMessage);
    }
}
