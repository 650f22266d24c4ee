using System;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Pass object of type T
    /// </summary>
    public class RecordEventArgs<T> : EventArgs where T : paRecord
    {
        /// <summary>
        /// Record is null until it is set.
        /// </summary>
        public RecordEventArgs()
        {
        }

        public T Record { get; set; }
    }
}
