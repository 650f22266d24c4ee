/*
 * A list with a settable Total; the sequence constructor copies items, treating null as empty, and
 * sets Total to Count.
 */
using System.Collections.Generic;

namespace ObviNex.API
{
    public class DataSet<T> : List<T> where T : class
    {
        public DataSet() { }
        public DataSet(IEnumerable<T> list)
            : base(list ?? EmptyArray()) { Total = Count; }

        public long Total { get; set; }
        public static IEnumerable<T> EmptyArray() => new T[0];
    }
}
