/*
 * A list of three-value tuples whose extra Add lets callers pass the three values directly, also
 * inside collection initializers.
 */
using System;
using System.Collections.Generic;

namespace System.Collections.Generic
{

    public class TupleList<Item0, Item1, Item2> : List<Tuple<Item0, Item1, Item2>>
    {
        public TupleList()
        {

        }

        /// <summary>
        /// Wraps the three values into one tuple with Tuple.Create and appends it through the
        /// list's own Add.
        /// </summary>
        public void Add(Item0 item0, Item1 item1, Item2 item2)
        {
            Add(Tuple.Create(item0, item1, item2));
        }
    }
}
