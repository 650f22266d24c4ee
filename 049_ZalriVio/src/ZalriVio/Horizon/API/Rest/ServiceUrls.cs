/*
 * Holds relative REST paths for the monitor v3 connection-server query, login and refresh.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public class ServiceUrls
    {
        public const string GetVersionUrlV3 = "/rest/monitor/v3/connection-servers";
        public const string LoginUrl = "/rest/login";
        public const string RefreshUrl = "/rest/refresh";
    }
}
