/*
 * WCF service contract whose two operations are serialized with protobuf-net through
 * ProtoBehavior. One returns a string for a reservation request; the other reports a connection
 * error and returns nothing.
 */
using System.ServiceModel;
using ProtoBuf.ServiceModel;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    [ServiceContract]
    public interface IConnectionReservationService
    {
        [OperationContract]
        [ProtoBehavior]
        string ReserveConnection(string objectGuid, string computerName, float weight);

        [OperationContract]
        [ProtoBehavior]
        void ReportErrorForEstablishingConnection(string computerName, string proxyAddress, string errorMessage);
    }
}
