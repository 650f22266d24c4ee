/*
 * Orders query node iterators by the minimum value of each one's current item. Any non-generic
 * comparer can supply that ordering, including DescendingComparer, which reverses a wrapped
 * comparer.
 */
using System.Collections;
using System.Collections.Generic;
using paCommon.Core.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        private partial class DescendingComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                // Swapping the arguments reverses the order: when inner ranks 1 before 2,
                // Compare(1, 2) returns inner.Compare(2, 1), which is positive.
                return inner.Compare(y, x);
            }
        }

        private class NodeIteratorComparer : IComparer<QueryNodeIterator>
        {
            private IComparer innerComparer;

            public NodeIteratorComparer(IComparer innerComparer)
            {
                this.innerComparer = innerComparer;
            }

            public int Compare(QueryNodeIterator x, QueryNodeIterator y)
            {
                // Reads Current on both iterators, so each must already be positioned on an item.
                return innerComparer.Compare(x.Current.MinValue(), y.Current.MinValue());
            }
        }
    }
}
