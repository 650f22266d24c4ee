/*
 * Sorts in descending order by comparing its two arguments in swapped order with the default
 * comparer.
 */
using paClient.Core.Common;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.EventHandlers
{
    /// <summary>
    /// this class will do the sorting
    /// </summary>
    class ReverseComparer : IComparer
    {
        public ReverseComparer()
        {
        }
        public int Compare(object x, object y)
        {
            // Swapping the arguments means Compare(1, 2) returns a positive value, so 2 sorts
            // first.
            return Comparer.Default.Compare(y, x);
        }
    }
}
