using ClusterGateway.Search;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Pages;

/// <summary>
/// Walks the pages of one node's query cache: Current is the page navigation has reached,
/// ReadingPage the page whose records are counted into the global offset.
/// </summary>
internal interface IPagable<TRecord>
{
    IPageInfo Current { get; }
    IPageInfo ReadingPage { get; }
    int Count { get; }
    bool IncludedInOffset { get; }

    bool MoveNext();
    bool HasNext();
    int IncrementReading();
    bool IsAtPos0();
    bool HasMoreDrillDown();
    bool HasMoreData(IComparable maxResult);

    Task<IPageInfo> GetNextPage(CancellationToken cancellationToken);
    Task DrillDown(int backtrack, CancellationToken cancellationToken);
    Task<ReadResult<TRecord>> GoBackAndRead(int backtrack, bool isSubDriver, CancellationToken cancellationToken);
    Task<IReadOnlyCollection<TRecord>> ReadPages(List<IPageInfo> list, bool isSubDriver, CancellationToken cancellationToken);
}
