/*
 * Contract that takes a collection of changed incident queue tasks for processing.
 */
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public interface IIncidentProcessor
    {
        void ProcessIncident(Collection<IncidentQueueTask> changedIncidentQueueTasks);
    }
}
