using System;

namespace CalnoRix.ZalriVio.Client.Query
{
    /// <summary>
    /// This event is triggered when a search query has found additional machines and added to the collection
    /// </summary>
    public class ListCountChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the total number of machines found thus far
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The constructor of the EventArgs
        /// </summary>
        /// <param name="count">Holds the total number of machines found thus far</param>
        public ListCountChangedEventArgs(int count)
        {
            // Running total, not the number just added, so handlers can display it directly.
            this.Count = count;
        }
    }
}
