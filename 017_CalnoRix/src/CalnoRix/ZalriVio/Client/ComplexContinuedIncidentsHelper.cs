/*
 * Decides what happens to a continued incident when its record's data changes relative to the
 * trigger's filter, moving the incident through its observation states.
 * InvalidateComplexContinuedIncidents switches on the incident's current state. Depending on
 * whether the data no longer matches and whether any associated record is still connected, it
 * disposes the incident, schedules its end after a delay, ends it at once, or cancels a pending
 * close. AnyAssociatedRecordConnected provides the connectivity check by scanning the
 * association's records. Both methods are static and keep no state of their own.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Records;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ComplexContinuedIncidentsHelper
    {
        /// <summary>
        /// unmatchToFilter being true leads to disposal or ending, and false to revival or keeping
        /// the incident. mdt is the delay added to DateTime.Now when an end is scheduled.
        /// continuedIncident must not be null, because State is read directly even though the
        /// trigger id and name use null-conditional access.
        /// </summary>
        public static void InvalidateComplexContinuedIncidents(bool unmatchToFilter, TimeSpan mdt, ContinuedIncidentsObservation continuedIncident, AssociationRecord associationRecord, ILog log)
        {
            string triggerId = continuedIncident?.Trigger?.TriggerID;
            string triggerName = continuedIncident?.Trigger?.TriggerName;
            log.Debug($"[{triggerId}][{triggerName}] InvalidateComplexContinuedIncidents start . State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}");
            switch (continuedIncident.State)
            {
                case eIncidentsObservationState.PendingCreation:
                    // Everything is OK because we are still creating this incident, so it will leave the pending creation state by itself
                    // But if we are unmtached to filter and still in pending creation state, then we should cancel this incident.
                    if (unmatchToFilter)
                    {
                        log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}.. Calling to Dispose.");
                        continuedIncident.Dispose();
                    }
                    break;

                case eIncidentsObservationState.Alive:
                    // Example: with mdt of 2 minutes and no association record, the incident is
                    // set to end at now plus 2 minutes. With an association whose records are all
                    // disconnected, it ends immediately through FireIncidentEndedExplicitly
                    // instead.
                    if (unmatchToFilter)
                    {
                        // Only close if there are none associated records and no 'CurrentRecord'
                        if (associationRecord != null)
                        {
                            if (ComplexContinuedIncidentsHelper.AnyAssociatedRecordConnected(continuedIncident, associationRecord))
                            {
                                log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}.. Calling to TimeIncidentEnded.");
                                continuedIncident.TimeIncidentEnded(DateTime.Now.Add(mdt));
                            }
                            else
                            {
                                log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. Calling to FireIncidentEndedExplicitly.");
                                continuedIncident.FireIncidentEndedExplicitly(new ContinuedIncidentsObservationEventArgs(continuedIncident.Record, continuedIncident.IncidentType, true));
                            }
                        }
                        else
                        {
                            log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}.. Calling to TimeIncidentEnded.");
                            continuedIncident.TimeIncidentEnded(DateTime.Now.Add(mdt));
                        }                       
                    }
                    break;

                case eIncidentsObservationState.PendingClose:
                    // A pending close is undone when the data matches the filter again. The
                    // scheduled close task is removed first, and then the state returns to Alive.
                    if (!unmatchToFilter)
                    {
                        log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}.. Calling to RemoveCloseTask.");
                        continuedIncident.RemoveCloseTask();
                        continuedIncident.SetState(eIncidentsObservationState.Alive);
                    }
                    break;

                case eIncidentsObservationState.Closed:
                    // Closed incidents are disposed whatever the value of unmatchToFilter. This
                    // happens when the incident is no longer valid, or when an association exists
                    // and none of its records is connected. A null association alone leaves a
                    // valid closed incident in place.
                    if (!continuedIncident.Valid || (associationRecord != null && !ComplexContinuedIncidentsHelper.AnyAssociatedRecordConnected(continuedIncident, associationRecord)))
                    {
                        log.Debug($"[{triggerId}][{triggerName}] InvalidateContinuedIncident. State= {continuedIncident.State}, dataImproved = {unmatchToFilter}. mdt= {mdt}.. Calling to Dispose.");
                        continuedIncident.Dispose();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true at the first non-null record that the incident reports as connected. A null
        /// Records collection, an empty one, or one holding only nulls or unconnected records
        /// yields false.
        /// </summary>
        public static bool AnyAssociatedRecordConnected(ContinuedIncidentsObservation continuedIncident, AssociationRecord associationRecord)
        {
            // Possibly impaired association due to lagging in decoupling, let it be
            if (associationRecord.Records == null)
            {
                return false;
            }
            var returnValue = false;
            foreach (paRecord record in associationRecord.Records)
            {
                // possibly lagging in decoupling, let it be
                if (record == null)
                {
                    continue;
                }

                if (continuedIncident.IsRecordConnected(record))
                {
                    returnValue = true;
                    break;
                }                
            }

            return returnValue;
        }
    }
}
