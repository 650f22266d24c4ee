/*
 * Exposes a pool's partitioned status as a WCF service with one shared instance that takes
 * concurrent calls, passing each status request on to a wrapped provider.
 */
using System;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PartitionedTaskSchedulerInfo : IPartitionedTaskSchedulerInfo
    {
        private IPartitionedTaskSchedulerInfo _provider;

        public PartitionedTaskSchedulerInfo(IPartitionedTaskSchedulerInfo provider)
        {
            _provider = provider;
        }


        public PartitionedPoolState GetStatus()
        {
            // A missing provider yields an empty state with zero counts.
            if (_provider == null)
                return new PartitionedPoolState();

            return _provider.GetStatus();
        }
    }
}
