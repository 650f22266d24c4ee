using System.Collections;

namespace ClusterGateway.Comparers;

/// <summary>
/// Reverses the order of an inner comparer.
/// </summary>
public class ReverseComparer : IComparer
{
    private readonly IComparer _inner;

    public ReverseComparer(IComparer inner)
    {
        _inner = inner;
    }

    public int Compare(object x, object y) => _inner.Compare(y, x);
}
