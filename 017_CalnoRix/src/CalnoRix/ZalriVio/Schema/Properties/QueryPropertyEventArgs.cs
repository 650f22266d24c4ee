using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A property lookup that a proxy collection hands to its owner: the owner sets the property
    /// found for Key (or the names it can answer for) and marks the query handled.
    /// </summary>
    public class QueryPropertyEventArgs : EventArgs
    {
        public QueryPropertyEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public RecordProperty Property { get; set; }

        public ICollection<string> AvailableProperties { get; set; }

        public bool Handled { get; set; }
    }
}
