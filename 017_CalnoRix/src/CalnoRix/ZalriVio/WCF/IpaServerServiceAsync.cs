using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.WCF
{
    /// <summary>
    /// The agent's service with the task-based forms of the calls the client awaits.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IpaClientCallBack))]
    public interface IpaServerServiceAsync : IpaServerService
    {
        [OperationContract(Action = "http://tempuri.org/IpaServerService/IsAlive", ReplyAction = "http://tempuri.org/IpaServerService/IsAliveResponse")]
        Task<bool> IsAliveAsync();

        [OperationContract(Action = "http://tempuri.org/IpaServerService/GetBufferedEvents", ReplyAction = "http://tempuri.org/IpaServerService/GetBufferedEventsResponse")]
        Task<GetBufferedEventsResponse> GetBufferedEventsAsync(GetBufferedEventsRequest request);
    }
}
