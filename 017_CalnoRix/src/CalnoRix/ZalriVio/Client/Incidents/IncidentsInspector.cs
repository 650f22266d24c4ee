/*
 * Adapts the IIncidentsInspector interface to the alert factory: every method passes its arguments
 * unchanged to the matching method on AlertsFactory.Current and returns that method's result where
 * there is one. The class holds no state. The ConcurrentDictionary of continued-incident
 * observations belongs to the caller and is handed straight through, so the factory works on the
 * caller's own map. AlertsFactory.Current is read again on each call, so each call goes to
 * whichever factory instance is current at that moment.
 */
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentsInspector : IIncidentsInspector
    {
        public IncidentsInspector()
        { 
        }


        public List<ContinuedIncidentsCreationParams> OnComputerDownContinuedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents, ConnectionDisruptedEventArgs e)
        {
            return AlertsFactory.Current.OnComputerDownContinuedIncidentsExamination(continuedIncidents, e);
        }

        /// <summary>
        /// Forwards to the factory's OnSessionStateChangedContinuedIncidentsExamination, so the
        /// method names differ on the two sides.
        /// </summary>
        public List<ContinuedIncidentsCreationParams> OnSessionStateChangedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents, SessionPropertyUpdateContext e)
        {
            return AlertsFactory.Current.OnSessionStateChangedContinuedIncidentsExamination(continuedIncidents, e);
        }

        public void HandleStateChangedMeansUserLogon(SessionPropertyUpdateContext updateContext)
        {
            AlertsFactory.Current.HandleStateChangedMeansUserLogon(updateContext);
        }

        public void OnProcessAdd(paRecord record)
        {
            AlertsFactory.Current.OnProcessAdd(record);
        }

        public void OnProcessRemoved(paRecord record)
        {
            AlertsFactory.Current.OnProcessRemoved(record);
        }

        public List<ContinuedIncidentsCreationParams> OnRecordStressContinuedIncidentsExamination(ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,RecordSeverityChangedEventArgs e)
        {
            return AlertsFactory.Current.OnRecordStressContinuedIncidentsExamination(continuedIncidents,e);
        }


        public void OnSessionAdd(paRecord record)
        {
            AlertsFactory.Current.OnSessionAdd(record);
        }

        public void OnSessionRemoved(paRecord record)
        {
            AlertsFactory.Current.OnSessionRemoved(record);
        }

        public void OnWindowsEventAdd(paRecord record)
        {
            AlertsFactory.Current.OnWindowsEventAdd(record);
        }

        /// <summary>
        /// The record-added and record-updated calls pass the trigger id set and the observation
        /// map through. The update variant also passes the record's old property values.
        /// </summary>
        public List<ContinuedIncidentsCreationParams> OnRecordAdded(paRecord record,HashSet<string> triggerIds, ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents)
        {
            return AlertsFactory.Current.OnRecordAdded(record, triggerIds, continuedIncidents);
        }


        public List<ContinuedIncidentsCreationParams> OnRecordUpdated(paRecord record, HashSet<string> triggerIds, ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents, Dictionary<string, object> oldPropertiesValues)
        {
            return AlertsFactory.Current.OnRecordUpdated(record, triggerIds, continuedIncidents,oldPropertiesValues);
        }

        /// <summary>
        /// Unlike OnRecordAdded, this takes the trigger objects themselves and no observation map.
        /// </summary>
        public List<ContinuedIncidentsCreationParams> GetContinuedIncidentsCreationParams(paRecord record, List<IncidentTrigger> triggers)
        {
            return AlertsFactory.Current.GetContinuedIncidentsCreationParams(record, triggers);
        }

        /// <summary>
        /// Hands the scheduled continued-incident map to the factory; no record is involved and
        /// nothing is returned.
        /// </summary>
        public void OnRecordUpdatedForScheduled(ConcurrentDictionary<string, ContinuedIncidentsObservation> scheduledContinuedIncidents)
        {
            AlertsFactory.Current.OnRecordUpdatedForScheduled(scheduledContinuedIncidents);
        }
    }
}
