/*
 * Receives changed incident tasks, converts them into one batch through IncidentDataAdapter, and
 * hands the batch to the injected publisher.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.IncidentsReporter.Contracts;
using log4net;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public class IncidentProcessor : IIncidentProcessor
    {
        readonly IIncidentPublisher _IncidentPublisher;
        private readonly AlertsFactory _alertsFactory;
        private readonly ILog _log = LogManager.GetLogger("IncidentReporterDispatcher");

        public IncidentProcessor(IIncidentPublisher incidentPublisher)
        {
            this._IncidentPublisher = incidentPublisher;
            _alertsFactory = AlertsFactory.Current;
        }

        public void ProcessIncident(Collection<IncidentQueueTask> changedIncidentQueueTasks)
        {
            // Null input is ignored without logging.
            if (changedIncidentQueueTasks == null)
            {
                return;
            }
            _log.Debug(String.Format("Publish ProcessIncident for {0} incidents", changedIncidentQueueTasks.Count));
            var incidentDataBatch = IncidentDataAdapter.Adapt(changedIncidentQueueTasks);
            // The returned task is not awaited, so this method returns before the send finishes.
            // PublishIncidentAsync logs its own failures.
            var foo = this._IncidentPublisher.PublishIncidentAsync(incidentDataBatch);
        }
    }
}
