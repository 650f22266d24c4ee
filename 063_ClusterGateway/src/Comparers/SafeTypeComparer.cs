using System;
using System.Collections.Generic;

namespace ClusterGateway.Comparers;

/// <summary>
/// Orders sort values that may be null or of different types: null sorts last, values of
/// different types are compared after converting the second to the first's type, or else by
/// their text.
/// </summary>
public class SafeTypeComparer : IComparer<IComparable>
{
    public int Compare(IComparable x, IComparable y)
    {
        if (x == null) { return y == null ? 0 : 1; }
        if (y == null) { return -1; }
        if (x.GetType() == y.GetType()) { return x.CompareTo(y); }
        try
        {
            return x.CompareTo(Convert.ChangeType(y, x.GetType()));
        }
        catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
        {
            return string.CompareOrdinal(x.ToString(), y.ToString());
        }
    }
}
