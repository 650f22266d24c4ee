using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// The counts of a <see cref="LimitedConcurrencyLevelTaskScheduler"/> at one moment.
    /// </summary>
    [DataContract]
    public class PoolState
    {
        [DataMember]
        public int ExecutionQueueSize { get; set; }

        [DataMember]
        public int QueueOrRunning { get; set; }

        [DataMember]
        public int Running { get; set; }
    }
}
