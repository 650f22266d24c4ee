/*
 * Event argument carrying one incident, with Record exposing that incident's record. Record yields
 * null when the incident is null, and the incident is set only in the constructor.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Communication;
using CalnoRix.Communication.Schema;
using System;
using CalnoRix.ZalriVio.Incidents.Schema;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs
{
    public class ZalriVioIncidentEventArg : IncidentWriterEventArgs
    {
        public ZalriVioIncidentEventArg(Incident incident)
        {
            Incident = incident;
        }

        public paRecord Record => Incident?.Record;

        public Incident Incident { get; private set; }

    }
}
