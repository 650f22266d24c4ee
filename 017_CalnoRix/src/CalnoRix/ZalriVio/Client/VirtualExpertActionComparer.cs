/*
 * Orders VirtualExpertAction items by SBAId or by SBAName, ascending or descending as set in the
 * constructor. The property name is checked only when both items are non-null, and any other name
 * throws ArgumentOutOfRangeException. Null items sort before non-null ones when ascending and
 * after them when descending.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class VirtualExpertActionComparer : IComparer<VirtualExpertAction>
    {
        private readonly bool _sortAscending;
        private readonly string _propertyToSortOn;
        public VirtualExpertActionComparer(bool sortAscending, string propertyToSortOn)
        {
            _sortAscending = sortAscending;
            _propertyToSortOn = propertyToSortOn;
        }
        public int Compare(VirtualExpertAction x, VirtualExpertAction y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                // -1 puts the null x first when ascending; SortValue flips it to 1 when
                // descending.
                return SortValue(-1);
            }

            if (y == null)
            {
                return SortValue(1);
            }

            switch (_propertyToSortOn)
            {
                case "SBAId":
                    return SortValue(CompareBySBAId(x, y));

                case "SBAName":
                    return SortValue(CompareBySBAName(x, y));

                default:
                    throw new ArgumentOutOfRangeException("Can't sort on property " + _propertyToSortOn);
            }
        }

        private static int CompareBySBAId(VirtualExpertAction first, VirtualExpertAction second)
        {
            return String.Compare(first.SBAId, second.SBAId, StringComparison.CurrentCultureIgnoreCase);
        }

        private static int CompareBySBAName(VirtualExpertAction first, VirtualExpertAction second)
        {
            var nameCompare = String.Compare(first.SBAName, second.SBAName, StringComparison.CurrentCultureIgnoreCase);
            if (nameCompare != 0)
            {
                return nameCompare;
            }

            // Names that are equal ignoring case fall back to an ordinal id comparison, so "Scan"
            // with id "a1" sorts before "scan" with id "b2".
            return String.Compare(first.SBAId, second.SBAId, StringComparison.Ordinal);

        }

        private int SortValue(int value)
        {
            // Negating reverses the direction: a comparison result of -1 becomes 1 when
            // descending.
            return _sortAscending ? value : value * -1;
        }
    }
}
