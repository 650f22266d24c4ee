/*
 * Comparers that order values by Comparer<T>.Default, descending by swapping the arguments or
 * ascending, but report -1 instead of 0 for equal values, so a sorted collection using them never
 * treats two values as equal.
 */
using System.Collections.Generic;

namespace paConsole.UI {
    public class DuplicateKeyDescComparer<T> : IComparer<T>
    {
        public DuplicateKeyDescComparer() { }
        public int Compare(T x, T y) {
            int result = Comparer<T>.Default.Compare(y, x);
            if (result == 0) return -1;
            else return result;
        }
    }

    public class DuplicateKeyASCComparer<T> : IComparer<T>
    {
        public DuplicateKeyASCComparer() { }
        public int Compare(T x, T y) {
            int result = Comparer<T>.Default.Compare(x, y);
            if (result == 0)
                return -1;  
            else
                return result;
        }
    }

}
