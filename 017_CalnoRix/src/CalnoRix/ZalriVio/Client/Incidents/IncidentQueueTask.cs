/*
 * Packages one incident, the request that acts on it and the target state into a single queued
 * work item. Its BasicData record carries the incident's identifying key fields. One constructor
 * builds that record from a live Incident. The other adopts a caller-supplied record and leaves
 * Incident null. Both stamp the given state into BasicData.IncidentState, and Key reads through
 * BasicData, so BasicData must stay non-null.
 */
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentQueueTask
    {
        public CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentBasicData BasicData { set; get; }
        public CalnoRix.ZalriVio.Client.Incident Incident { set; get; }
        public CalnoRix.ZalriVio.Incidents.Contracts.BaseIncidentRequest Request { set; get; }
        public CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState TaskType { set; get; }
        public string Key { get { return this.BasicData.Key;  } }

        public IncidentQueueTask(CalnoRix.ZalriVio.Client.Incident incident, CalnoRix.ZalriVio.Incidents.Contracts.BaseIncidentRequest request, CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState type)
        {
                this.Incident = incident;
                this.Request = request;
                this.TaskType = type;

                this.BasicData = new CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentBasicData();
                this.BasicData.Identifier = new IncidentIdentifier();
                this.BasicData.Identifier.KeyDescriptor = new IncidentKeyDescriptor();
                // Converting to UTC keeps the key's timestamp independent of the client's local
                // time zone.
                this.BasicData.Identifier.KeyDescriptor.IncidentTimeUTC = incident.TimeNow.ToUniversalTime();
                this.BasicData.Identifier.KeyDescriptor.IncidentType = incident.IncidentType;
                this.BasicData.Identifier.KeyDescriptor.RecordGlobalId = incident.RecordGlobalId;
                this.BasicData.Identifier.KeyDescriptor.TriggerId = incident.TriggerId;
                this.BasicData.Identifier.ServrIncidentId = incident.ServerIncidentId;
                // Convert.ToInt32 rounds the fractional seconds to the nearest integer, with
                // halves going to even, so 90.5 s becomes 90. It throws OverflowException past int
                // range. A null Trigger or ConfigElement throws here.
                this.BasicData.Identifier.KeyDescriptor.SecondsBetweenIncidents = Convert.ToInt32(incident.Trigger.ConfigElement.MinTimeBetweenIncidents.TotalSeconds);
                this.BasicData.IncidentState = type;

        }

        /// <summary>
        /// Incident stays null on this path, so consumers of the task must not assume it is set.
        /// </summary>
        public IncidentQueueTask(CalnoRix.ZalriVio.Incidents.Contracts.Info.IncidentBasicData basicData, CalnoRix.ZalriVio.Incidents.Contracts.BaseIncidentRequest request, CalnoRix.ZalriVio.Incidents.Contracts.eIncidentState type)
        {
                this.Request = request;
                this.TaskType = type;
                this.BasicData = basicData;
                // This writes into the caller's own IncidentBasicData object, so the caller sees
                // the state change too.
                this.BasicData.IncidentState = type;
        }
    }
}
