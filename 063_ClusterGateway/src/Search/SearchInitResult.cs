using ClusterGateway.Model;

namespace ClusterGateway.Search;

/// <summary>
/// The searchers that answered, and a warning naming the partitions left out, if any.
/// </summary>
internal class SearchInitResult<TRecord>
{
    public SearchInitResult(IPartitionSearcher<TRecord>[] iterators, PartialDataWarning partialData = null)
    {
        Iterators = iterators;
        PartialData = partialData;
    }

    public IPartitionSearcher<TRecord>[] Iterators { get; }

    public PartialDataWarning PartialData { get; }
}
