using System.ServiceModel;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// ISBARunnerService as the runner calls it: the same operations on the wire, awaited.
    /// </summary>
    [ServiceContract(Name = nameof(ISBARunnerService), CallbackContract = typeof(ISBARunnerService))]
    public interface ISBARunnerServiceAsync
    {
        [OperationContract]
        Task<ExecutionParams> GetActionExecutionParamsAsync(string actionId);

        [OperationContract]
        Task SetExecutionResultAsync(string actionId, ExecutionResult result);

        [OperationContract(IsOneWay = true)]
        void Abort(string actionId);
    }
}
