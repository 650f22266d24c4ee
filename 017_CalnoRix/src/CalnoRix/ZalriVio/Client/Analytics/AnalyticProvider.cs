/*
 * Serves analytics through the base ServiceProvider, which gets its URL from the cloud metadata's
 * AnalyticUrl, and hands report and session-data calls to a helper made per session.
 * OnSessionCreated must run before SendReport, FillSessionData, OnSessionEnded or
 * OnServiceFounded, since each of them uses the helper it creates. When the service is found on
 * the main context, the helper gets the service and is told it is ready.
 */
using System;
using System.Threading.Tasks;
using log4net;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Analytics.WsClients;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    public class AnalyticProvider : ServiceProvider<AnalyticServiceWsClientWrapper>, IAnalyticProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Analytics.AnalyticProvider");
        public event EventHandler GoogleAnalyticsServiceFoundedEvent;
        public IAnalyticService Service => CreateService();

        private GoogleAnalyticsClientHelper _helper;

        public AnalyticProvider() : base(true)
        {
        }

        public override string GetUrlPattern(CloudMetadata c)
        {
            return c.AnalyticUrl;
        }

        public override void OnSessionCreated(ZalriVioSession session)
        {
            base.OnSessionCreated(session);
            _helper = new GoogleAnalyticsClientHelper(session);
            // The event's handler list is copied at this point, so handlers added to this provider
            // later are not forwarded to the helper.
            _helper.GoogleAnalyticsServiceFoundedEvent += GoogleAnalyticsServiceFoundedEvent;
        }

        public override void OnSessionEnded(ZalriVioSession session)
        {
            base.OnSessionEnded(session);
            _helper.SessionEnded();
        }

        public override void OnServiceFounded(Task act)
        {
            // A notification outside the main context does nothing.
            if (paExecutionContext.CurrentContext == paContext.Main)
            {
                // Service calls CreateService on every read, so this check and the assignment
                // below each fetch it, and a null result leaves the helper without a service.
                if (Service == null)
                {
                    Logger.Debug("Analytic service is not available");
                    return;
                }
                _helper.AnalyticService = Service;
                _helper.ServiceFounded();
            }
        }

        public void SendReport(AnalyticData data)
        {
            _helper.SendReport(data);
        }

        public void FillSessionData(AnalyticData data)
        {
            _helper.FillSessionData(data);
        }
    }
}
