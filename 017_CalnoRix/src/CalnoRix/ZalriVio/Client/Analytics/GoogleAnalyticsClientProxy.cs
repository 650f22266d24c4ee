/*
 * Serves analytics through a GoogleAnalyticsClient built in the constructor from the given URL and
 * session, so Service stays the same object after construction. A helper made in OnSessionCreated
 * handles reports and session data, so OnSessionCreated has to run before SendReport,
 * FillSessionData or OnSessionEnded. When the base reports the service found, the helper gets the
 * client and is signalled only on the main context.
 */
using System;
using System.Threading.Tasks;
using Calnorix.ZalriVio.Analytic;
using CalnoRix.ZalriVio.Client.Analytics.WsClients;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client.Analytics
{
    public class GoogleAnalyticsClientProxy : ServiceProvider<GoogleAnalyticsClient>, IAnalyticProvider
    {
        public event EventHandler GoogleAnalyticsServiceFoundedEvent;
        public IAnalyticService Service => _client;
        private GoogleAnalyticsClient _client;
        private GoogleAnalyticsClientHelper _helper;

        public GoogleAnalyticsClientProxy(string serviceUrl, ZalriVioSession session) : base(true)
        {
            _client = new GoogleAnalyticsClient(serviceUrl, session);
            ServiceType = CloudServiceType.Ws;
        }

        public void FillSessionData(AnalyticData data)
        {
            _helper.FillSessionData(data);
        }

        public override void OnSessionCreated(ZalriVioSession session)
        {
            base.OnSessionCreated(session);
            _helper = new GoogleAnalyticsClientHelper(session);
            // Handlers are copied here, and ones added to this proxy later are not forwarded.
            _helper.GoogleAnalyticsServiceFoundedEvent += GoogleAnalyticsServiceFoundedEvent;
        }

        public override void OnSessionEnded(ZalriVioSession session)
        {
            base.OnSessionEnded(session);
            _helper.SessionEnded();
        }

        public override void OnServiceFounded(Task act)
        {
            // A notification that comes before OnSessionCreated is ignored, because no helper
            // exists yet.
            if (_helper != null)
            {
                _helper.AnalyticService = Service;
                if (paExecutionContext.CurrentContext == paContext.Main)
                {
                    _helper.ServiceFounded();
                }
            }
        }

        public void SendReport(AnalyticData data)
        {
            _helper.SendReport(data);
        }

        public override string GetUrlPattern(CloudMetadata cloudMetadata)
        {
            // The client already holds its URL from the constructor, so no pattern is given.
            return string.Empty;
        }
    }
}
