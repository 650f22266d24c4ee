/*
 * Forwards session-analytics requests to a single SessionsAnalyticsClient built from the given
 * token provider and version, and returns an empty DataSet instead once that client has turned
 * itself off.
 */
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Model;
using ObviNex.Authentication;
using System.Threading.Tasks;

namespace ObviNex.API.Clients.Analytics
{
    public class AnalyticsClientManager
    {
        private readonly SessionsAnalyticsClient _sessionsAnalyticsClient;

        public AnalyticsClientManager(TokenProvider tokenProvider, string version = null)
        {
            this._sessionsAnalyticsClient = new SessionsAnalyticsClient(tokenProvider, version);
        }

        public async Task<DataSet<AnalyticsSessionDescriptor>> GetSessionsAnalytics(IHttpCallDecorator decorator)
        {
            // Enabled is cleared by the client after a NotFound response, so every later call on
            // this manager returns an empty set without a request.
            if(_sessionsAnalyticsClient.Enabled)
                return await _sessionsAnalyticsClient.GetSessionsAnalytics(decorator);
            else
                return new DataSet<AnalyticsSessionDescriptor>();
        }

    }

}
