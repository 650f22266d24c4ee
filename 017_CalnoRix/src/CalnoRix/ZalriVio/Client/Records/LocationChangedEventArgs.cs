using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>The records whose location in the repository changed.</summary>
    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(IEnumerable<paRecord> records)
        {
            Records = records;
        }

        public IEnumerable<paRecord> Records { get; }
    }
}
