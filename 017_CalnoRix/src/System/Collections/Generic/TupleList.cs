/*
 * Lists of two- or three-item tuples whose extra Add overloads allow initializers with bare
 * values, e.g. new TupleList<string, int> { { "a", 1 } }.
 */
namespace System.Collections.Generic
{
    public class TupleList<Item0, Item1> : List<Tuple<Item0, Item1>>
    {
        public TupleList()
        {
        }

        /// <summary>
        /// Sits beside the inherited Add(Tuple) as an overload, so both call forms work.
        /// </summary>
        public void Add(Item0 item0, Item1 item1)
        {
            base.Add(Tuple.Create(item0, item1));
        }
    }

    public class TupleList<Item0, Item1, Item2> : List<Tuple<Item0, Item1, Item2>>
    {
        public TupleList()
        {
        }

        public void Add(Item0 item0, Item1 item1, Item2 item2)
        {
            base.Add(Tuple.Create(item0, item1, item2));
        }
    }
}
