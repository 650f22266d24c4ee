/*
 * Keeps sxSmartTS objects in a CollectionBase list, with typed adding, removing and read-only
 * indexing.
 */
using System.Collections;
using System.Collections.Generic;

namespace CalnoRix.Servers
{
    public class sxSmartTSCollection : CollectionBase
    {
        public sxSmartTSCollection() : base()
        {
        }
        public void Add(sxSmartTS oTS)
        {
            int iIndex = List.Add(oTS);
        }
        public void Remove(sxSmartTS oTS)
        {
            // CollectionBase throws ArgumentException when the object is not in the list.
            List.Remove(oTS);
        }
        public sxSmartTS this[int index]
        {
            get { return ((sxSmartTS)List[index]); }
        }
    }
}
