namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// A partitioned task factory whose partitions are keyed by TPartition (the observables and
    /// connections use Guid keys).
    /// </summary>
    public interface IPartitionedTaskFactory<TPartition> : IPartitionedTaskFactory
    {
    }
}
