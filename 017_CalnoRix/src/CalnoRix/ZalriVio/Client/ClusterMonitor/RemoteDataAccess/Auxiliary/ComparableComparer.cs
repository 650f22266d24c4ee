/*
 * Orders objects through IComparable: a non-comparable x ranks after a comparable y and equal to a
 * non-comparable one, otherwise x.CompareTo(y) decides.
 */
using System;
using System.Collections;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary
{
    public class ComparableComparer : IComparer
    {
        public ComparableComparer() { }

        public int Compare(object x, object y)
        {
            var a = x as IComparable;
            if (a == null) { return (y is IComparable) ? 1 : 0; }
            return a.CompareTo(y);
        }
    }
}
