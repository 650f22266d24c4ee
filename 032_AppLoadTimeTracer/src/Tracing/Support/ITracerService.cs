using System.ServiceModel;
using AppLoadTimeTracer;

namespace Tracing.Support
{
    /// <summary>
    /// The tracer host's pipe service: a client subscribes to the load-time events, reads or
    /// replaces the tracing configuration, keeps its session alive, or stops the driver and host.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ITracerCallback), SessionMode = SessionMode.Required)]
    public interface ITracerService
    {
        [OperationContract]
        void Subscribe();

        [OperationContract]
        void OnConfigUpdated(LoadTimeFullConfig fullConfig);

        [OperationContract]
        LoadTimeFullConfig GetCurrentConfig();

        [OperationContract(IsOneWay = true)]
        void StopDriverAndService();

        [OperationContract]
        void KeepAlive();
    }
}
