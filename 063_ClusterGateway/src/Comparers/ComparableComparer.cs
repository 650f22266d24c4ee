using System;
using System.Collections;

namespace ClusterGateway.Comparers;

/// <summary>
/// A value that is not comparable sorts after a comparable one and equal to another that is not.
/// </summary>
public class ComparableComparer : IComparer
{
    public int Compare(object x, object y)
    {
        var a = x as IComparable;
        if (a == null) { return (y is IComparable) ? 1 : 0; }
        if (y == null) { return -1; }
        return a.CompareTo(y);
    }
}
