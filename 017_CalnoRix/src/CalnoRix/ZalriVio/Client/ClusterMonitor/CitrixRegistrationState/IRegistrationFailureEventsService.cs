/*
 * Declares a WCF contract with two protobuf-net operations, each deleting stored failure records
 * (registration events or connection logs) by an event recording time.
 */
using System;
using System.ServiceModel;
using ProtoBuf.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState
{
    [ServiceContract]
    public interface IRegistrationFailureEventsService
    {
        [ProtoBehavior]
        [OperationContract]
        void DeleteRegistrationFailureEvents(DateTime eventRecordingTime);

        [ProtoBehavior]
        [OperationContract]
        void DeleteCitrixConnectionFailureLogs(DateTime eventRecordingTime);
    }
}
