using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalnoRix.Collections
{
    /// <summary>
    /// A binding list that a grid can sort by clicking a column: items are ordered by the value of
    /// one property (as the property's values compare, nulls first), ascending or descending. A
    /// sort is kept until RemoveSort; items added afterwards go at the end.
    /// </summary>
    public class sxSortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection;

        public sxSortableBindingList()
        {
        }

        /// <summary>
        /// Sorts by the property of that name; an unknown name throws.
        /// </summary>
        public void ApplySort(string propertyName, ListSortDirection direction)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(T))[propertyName];
            if (property == null)
                throw new ArgumentException(string.Format("{0} has no property {1}.", typeof(T).Name, propertyName), "propertyName");
            ApplySortCore(property, direction);
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<T> items = (List<T>)Items;
            int sign = direction == ListSortDirection.Ascending ? 1 : -1;
            // A stable sort, so items with equal values keep their order.
            var ordered = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < items.Count; i++)
                ordered.Add(new KeyValuePair<int, T>(i, items[i]));
            ordered.Sort((x, y) =>
            {
                int result = Compare(prop.GetValue(x.Value), prop.GetValue(y.Value));
                return result != 0 ? sign * result : x.Key.CompareTo(y.Key);
            });
            for (int i = 0; i < items.Count; i++)
                items[i] = ordered[i].Value;

            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        private static int Compare(object x, object y)
        {
            if (x == null)
                return y == null ? 0 : -1;
            if (y == null)
                return 1;
            IComparable comparable = x as IComparable;
            return comparable != null ? comparable.CompareTo(y) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }
    }
}
