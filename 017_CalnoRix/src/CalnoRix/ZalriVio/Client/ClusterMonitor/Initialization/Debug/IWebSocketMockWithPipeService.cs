/*
 * WCF debug contract: run a named API with a string payload, returning a string.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization.Debug
{
    [ServiceContract]
    public interface IWebSocketMockWithPipeService
    {
        [OperationContract]
        string RunAPI(string apiName, string payload);
    }
}
