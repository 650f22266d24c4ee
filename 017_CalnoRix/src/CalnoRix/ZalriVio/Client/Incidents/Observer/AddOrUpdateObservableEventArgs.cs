using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents.Observer
{
    /// <summary>
    /// Event arguments that carry a table name and the list of its observed property names.
    /// </summary>
    public class AddOrUpdateObservableEventArgs : EventArgs
    {
        public string TableName { get => _tableName; set => _tableName = value; }
        /// <summary>
        /// May be null when not set; receivers read it as given.
        /// </summary>
        public List<string> Properties { get => _properties; set => _properties = value; }

        string _tableName;
        List<string> _properties;
    }
}
