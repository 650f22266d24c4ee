/*
 * Holds pending process-exit handlers in the order they are added. It returns and removes the ones
 * whose removal time has passed.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class ProcessExitHandlerCollection
    {
        private LinkedList<ProcessExitHandler> oLinkedList = new LinkedList<ProcessExitHandler>();
        private Object olock = new Object();

        public void Add(ProcessExitHandler item)
        {
            var node = oLinkedList.AddLast(item);
        }

        public List<ProcessExitHandler> RemoveProcessesToClear()
        {
            DateTime dtNow = DateTime.Now;
            LinkedListNode<ProcessExitHandler> nCurrent = oLinkedList.First;
            List<ProcessExitHandler> removed = new List<ProcessExitHandler>();

            // The scan stops at the first entry that is not yet due. An entry behind it is
            // therefore kept even if its own time has passed, so the order of Add calls decides
            // what gets returned.
            while (nCurrent != null && nCurrent.Value.dtToRemove <= dtNow)
            {
                removed.Add(nCurrent.Value);
                oLinkedList.RemoveFirst();

                nCurrent = oLinkedList.First;
            }
            return removed;
        }
    }
}
