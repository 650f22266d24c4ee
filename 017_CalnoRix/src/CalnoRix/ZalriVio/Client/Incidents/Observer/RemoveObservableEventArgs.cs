/*
 * Event data naming the table whose observable is being removed.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.Observer
{
    public class RemoveObservableEventArgs : EventArgs
    {
        public string TableName { get => _tableName; set => _tableName = value; }
        string _tableName;
    }
}
