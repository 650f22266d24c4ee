/*
 * Declares a WCF service contract whose operations deliver server messages, action statuses and
 * action messages, computer snapshots and record events, each tagged with a channelId string. Five
 * of its seven operations are one-way; QueryCallback and IsAlive are request-reply.
 */
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager
{
    [ServiceContract]
    public interface IVirtualClientCallback
    {
        [OperationContract (IsOneWay = true)]
        void RecieveServerMessage(paServerMessage message, string channelId);

        /// <summary>
        /// IsOneWay = false means the caller waits until a paServerMessage reply comes back, unlike
        /// the one-way sends around it.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        paServerMessage QueryCallback(paServerMessage message, string channelId);

        [OperationContract(IsOneWay = true)]
        void ReciveActionStatus(paAction oActionResponse, string channelId);

        [OperationContract(IsOneWay = true)]
        void ReciveActionMessage(paAction oActionMessage, string channelId);

        [OperationContract (IsOneWay = true)]
        void GetComputerSnapshot(ComputerSnapshot snapshot, string channelId);

        [OperationContract (IsOneWay = true)]
        void GetRecordsEvents(RecordEventCollection eventsCollection, string channelId);

        [OperationContract(IsOneWay = false)]
        bool IsAlive(string channelId);

    }
}
