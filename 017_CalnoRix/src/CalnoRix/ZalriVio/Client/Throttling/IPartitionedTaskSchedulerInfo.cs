/*
 * Exposes the pool's PartitionedPoolState as a WCF request-reply operation.
 */
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    [ServiceContract]
    public interface IPartitionedTaskSchedulerInfo
    {
        [OperationContract]
        PartitionedPoolState GetStatus();
    }
}
