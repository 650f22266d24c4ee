/*
 * Event data holding a table name, a counter name and a counter description, all as plain settable
 * strings with no logic.
 */
using System;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class GetCounterDisplayNameEventArgs : EventArgs
    {
        private string _TableName;
        private string _CounterName;
        private string _CounterDescription;

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public string CounterName
        {
            get { return _CounterName; }
            set { _CounterName = value; }
        }
        
        public string CounterDescription
        {
            get { return _CounterDescription; }
            set { _CounterDescription = value; }
        }
    }
}
