/*
 * WCF contract with a single argument-free acknowledgement call, SendAck.
 */
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    [ServiceContract]
    public interface IKeepAlive
    {
        [OperationContract]
        void SendAck();
    }
}
