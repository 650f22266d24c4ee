/*
 * Input to IIncidentDBWriter.ParsePropertyForDB. DefaultIncidentDBWriter formats the property's
 * Value and uses the incident type to find that property's column in the schema.
 */
using System;
using CalnoRix.ZalriVio.Incidents.Contracts;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;


namespace CalnoRix.ZalriVio.Incidents.Schema
{
    public class IncidentDBWriterEventArgs : EventArgs
    {
        private IncidentProperty _Property;
        private eIncidentType _IncidentType;

        public IncidentProperty  Property
        {
            get { return _Property; }
            set { _Property = value; }
        }

        public eIncidentType IncidentType
        {
            get { return _IncidentType; }
            set { _IncidentType = value; }
        }
    }    
}
