/*
 * Serves incidents while the console is offline by handing each started incident's SMTP actions to
 * the local SMTP provider's send queue. Only IncidentStarted does any work; ended and keep-alive
 * notifications are accepted and ignored.
 */
using log4net;
using CalnoRix.ZalriVio.Client.LocalSMTP;
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// This class is designed to run when the console is offline.
    /// It will serve small purpose e.g. send Email from local smtp client if has one defined.
    /// </summary>
    public class IncidentsOfflineDispatcher : IAlertsDispatcher
    {
        private paConsoleEngine _engine;


        public IncidentsOfflineDispatcher(paConsoleEngine engine)
        {
            this._engine = engine;
        }

        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);



        public void IncidentStarted(IncidentsEventArgs e)
        {
            var lTriggerId = e.Incident?.TriggerId;
            var lTriggerName = e.Incident?.Trigger?.TriggerName;

            log.Debug($"[{lTriggerId}] [{lTriggerName}] IncidentsOfflineDispatcher started");

            var incidentInfo = e.Incident.GetIncidentInfo();

            var localSMTP = LocalSMTPManager.LocalSMTPProvider;

            // When the local provider is not working, nothing is queued and nothing is retried.
            // Each SMTP action is queued separately, so an incident with two actions produces two
            // send tasks.
            if (localSMTP.IsWorking) {
                foreach (var smtpAction in e.Incident.GetSMTPActions()) {
                    log.Debug($"[{lTriggerId}] [{lTriggerName}] SMTP Action added to send Q. CreateTime= {e.Incident?.Trigger?.CreationTime}");
                    localSMTP.QueueSendTask(smtpAction);
                }
            }
        }

        public void IncidentEnded(IncidentsEventArgs e)
        {
        }



        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
        }

    }
}
