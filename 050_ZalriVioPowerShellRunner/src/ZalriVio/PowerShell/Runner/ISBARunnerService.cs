using System.ServiceModel;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The execution host's pipe service. The same contract is the runner's callback, through
    /// which the host aborts a running action.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ISBARunnerService))]
    public interface ISBARunnerService
    {
        [OperationContract]
        ExecutionParams GetActionExecutionParams(string actionId);

        [OperationContract]
        void SetExecutionResult(string actionId, ExecutionResult result);

        [OperationContract(IsOneWay = true)]
        void Abort(string actionId);
    }
}
