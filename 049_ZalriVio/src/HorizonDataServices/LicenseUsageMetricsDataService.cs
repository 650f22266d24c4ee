/*
 * Fetches license usage metrics from a connection server monitor endpoint and turns them into
 * connection limit settings. The constructor looks up the URL info registered for the metrics REST
 * type, then asks the client provider for a data client at that URL's frequency. FetchItem sends
 * one GET to that URL and hands the response data to the converter.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;
using System.Threading.Tasks;

namespace HorizonDataServices
{
    internal class LicenseUsageMetricsDataService : IItemProvider
    {
        private readonly IUrlProvider urlProvider;

        private readonly UrlInfo urlInfo;

        private IHorizonClient<ZalriVio.Horizon.API.Rest.ConnectionServerMonitorLicenseUsageMetrics> client;
        private LicenseUsageConverter converter = new LicenseUsageConverter();

        public LicenseUsageMetricsDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
        {
            this.urlProvider = urlProvider;

            this.urlInfo = this.urlProvider.GetUrlInfo(typeof(ZalriVio.Horizon.API.Rest.ConnectionServerMonitorLicenseUsageMetrics));
            this.client = clientProvider.GetDataClient<ZalriVio.Horizon.API.Rest.ConnectionServerMonitorLicenseUsageMetrics>(this.urlInfo.Frequency);
        }

        private static readonly ILog logger = LogManager.GetLogger("ZalriVio.Horizon.API.LicenseUsageMetricsDataService");

        public async Task<ConnectionLimitSettings> FetchItem()
        {
            var response = await this.client.GetAsync(new DataRequest(urlInfo.Url));
            if (response.Failed)
            {
                logger.Warn($"License not found");
                // A failed request is logged as a warning rather than thrown, so callers must
                // expect null and treat it as no license data.
                return null;
            }

            return this.converter.Convert(response.Data);
        }
    }
}
