using ClusterGateway.Pages;

using System.Collections;
using System.Collections.Generic;

namespace ClusterGateway.Comparers;

/// <summary>
/// Ranks page iterators by the smallest value on their current page.
/// </summary>
internal class IteratorComparer<TRecord> : IComparer<IPagable<TRecord>>
{
    private readonly IComparer _comparer;

    public IteratorComparer(IComparer comparer)
    {
        _comparer = comparer;
    }

    public int Compare(IPagable<TRecord> x, IPagable<TRecord> y) => _comparer.Compare(x.Current.MinValue(), y.Current.MinValue());
}
