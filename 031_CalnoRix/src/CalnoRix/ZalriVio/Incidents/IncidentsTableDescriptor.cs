/*
 * Holds the columns of one incident table, keyed by property name and mapped to each column's
 * descriptor. The constructor starts with an empty map, so Columns is non-null until a caller
 * assigns another.
 */
using System.Collections.Generic;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Incidents
{
    public class IncidentsTableDescriptor
    {
        private Dictionary<string, IncidentPropertyDescriptor> _Columns;


        public IncidentsTableDescriptor()
        {
            Columns = new Dictionary<string, IncidentPropertyDescriptor>(); 
        }

        public Dictionary<string, IncidentPropertyDescriptor> Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }
    }
}
