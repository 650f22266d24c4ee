using CalnoRix.ZalriVio.ConfigurationModels.Models;
using CalnoRix.ZalriVio.Monitor;
using CalnoRix.ZalriVio.ScriptedDiagnostics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Decides which incidents to create when records, sessions or connections change. Each
    /// examination takes the continued incidents tracked so far and returns the ones to create. The
    /// caller is responsible for creating them.
    /// </summary>
    public interface IIncidentsInspector
    {
        /// <summary>
        /// Continued incidents examination (consider scheduled and immediate incidents)
        /// </summary>
        /// <param name="continuedIncidents">Continued incidents running at default values</param>
        /// <param name="e">Event information</param>
        /// <returns>Continued incidents that should be created</returns>
        List<ContinuedIncidentsCreationParams> OnComputerDownContinuedIncidentsExamination(
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            AgentsManagement.ConnectionDisruptedEventArgs e);

        /// <summary>
        /// Continued incidents examination (consider scheduled and immediate incidents)
        /// </summary>
        /// <param name="continuedIncidents">Continued incidents running at default values</param>
        /// <param name="e">Event information</param>
        /// <returns>Continued incidents that should be created</returns>
        List<ContinuedIncidentsCreationParams> OnSessionStateChangedIncidentsExamination(
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            Records.SessionPropertyUpdateContext e);

        /// <summary>
        /// Continued incidents examination (consider scheduled and immediate incidents)
        /// </summary>
        /// <param name="continuedIncidents">Continued incidents running at default values</param>
        /// <param name="e">Event information</param>
        /// <returns>Continued incidents that should be created</returns>
        List<ContinuedIncidentsCreationParams> OnRecordStressContinuedIncidentsExamination(
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            Records.RecordSeverityChangedEventArgs e);

        /// <summary>
        /// Handler for processing session record
        /// </summary>
        /// <param name="record">Session record</param>
        void OnSessionAdd(paRecord record);

        /// <summary>
        /// Handler for processing session record removal
        /// </summary>
        /// <param name="record">Session record</param>
        void OnSessionRemoved(paRecord record);

        /// <summary>
        /// Handler for processing process record
        /// </summary>
        /// <param name="record">Process record</param>
        void OnProcessAdd(paRecord record);

        /// <summary>
        /// Handler for processing process record
        /// </summary>
        /// <param name="record">Process record</param>
        void OnProcessRemoved(paRecord record);

        /// <summary>
        /// Handler for processing windows event record
        /// </summary>
        /// <param name="record">Process record</param>
        void OnWindowsEventAdd(paRecord record);

        /// <summary>
        /// Records incidents examination (consider scheduled and immediate incidents)
        /// </summary>
        /// <param name="record">SessionRecord record</param>
        /// <param name="triggerIds">Collection IDs of triggers that were changed</param>
        /// <param name="continuedIncidents">Record's immediate continued incidents running at default values</param>
        /// <returns>Continued incidents that should be created</returns>
        List<ContinuedIncidentsCreationParams> OnRecordAdded(paRecord record, HashSet<string> triggerIds,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents);

        /// <summary>
        /// Records incidents examination (consider scheduled and immediate incidents)
        /// </summary>
        /// <param name="record">SessionRecord record</param>
        /// <param name="triggerIds">Collection IDs of triggers that were changed</param>
        /// <param name="continuedIncidents">Record's immediate continued incidents running at default values</param>
        /// <param name="oldPropertiesValues">Record's old properties and their values</param>
        /// <returns>Continued incidents that should be created</returns>
        List<ContinuedIncidentsCreationParams> OnRecordUpdated(paRecord record, HashSet<string> triggerIds,
            ConcurrentDictionary<string, ContinuedIncidentsObservation> continuedIncidents,
            Dictionary<string, Object> oldPropertiesValues);

        /// <summary>
        /// Handles a session state change that indicates a user logon.
        /// </summary>
        void HandleStateChangedMeansUserLogon(Records.SessionPropertyUpdateContext updateContext);

        /// <summary>
        /// Builds creation parameters for the given record and triggers.
        /// </summary>
        List<ContinuedIncidentsCreationParams> GetContinuedIncidentsCreationParams(paRecord record,
            List<IncidentTrigger> triggers);

        /// <summary>
        /// Should be rivised when checking scheduled incidents with duration interval is implemented
        /// </summary>
        /// <param name="scheduledContinuedIncidents"></param>
        void OnRecordUpdatedForScheduled(
            ConcurrentDictionary<string, ContinuedIncidentsObservation> scheduledContinuedIncidents);
    }
}
