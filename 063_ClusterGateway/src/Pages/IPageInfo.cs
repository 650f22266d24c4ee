using System;

namespace ClusterGateway.Pages;

/// <summary>
/// One page of a partition's query cache: where it starts, how many records it holds and the
/// smallest and largest sort values in it.
/// </summary>
public interface IPageInfo
{
    string Node { get; }

    string QueryCacheId { get; set; }

    int PageOffset();

    int Count();

    IComparable MinValue();

    IComparable MaxValue();
}
