using System.ServiceModel;

namespace Tracing.Support
{
    /// <summary>
    /// What the tracer host tells its subscribers: a process finished loading, or passed its
    /// load-time limit.
    /// </summary>
    public interface ITracerCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnLoadTimeMeasured(int processId, int loadTimeMs);

        [OperationContract(IsOneWay = true)]
        void OnTimeoutReached(int processId, int timeoutDefinitionMs);
    }
}
