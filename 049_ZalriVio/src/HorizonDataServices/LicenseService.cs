/*
 * Fetches the licensing status and copies it into a LicenseInfo2. The constructor resolves the URL
 * info for LicenseInfo once and gets a client at that info's frequency. FetchStatus queries that
 * URL unchanged, with no query options, and passes only the first returned record to
 * ToLicenseInfo, which copies nine fields one to one. A failed query, or a successful one with no
 * records, logs a warning and returns null.
 */
namespace HorizonDataServices {
    using ZalriVio.Horizon.API.Models;
    using System.Threading.Tasks;
    using log4net;
    using ZalriVio.Horizon.API.Rest;
    using ZalriVio.Horizon.API.Interfaces;
    using System.Linq;
    using HorizonRestProvider.HorizonObjectsData;
    internal class LicenseService : IStatusProvider {
        private readonly IUrlProvider urlProvider;
        private readonly UrlInfo urlInfo;
        private IHorizonClient<LicenseInfo> client;
        public LicenseService(IClientProvider clientProvider, IUrlProvider urlProvider) {
            this.urlProvider = urlProvider;
            this.urlInfo = this.urlProvider.GetUrlInfo(typeof(LicenseInfo));
            this.client = clientProvider.GetDataClient<LicenseInfo>(this.urlInfo.Frequency);
        }
        private static readonly ILog Log = LogManager.GetLogger("ZalriVio.Horizon.API.Rest.LicenseService");
        public async Task<LicenseInfo2> FetchStatus() {
            var client = this.client;
            var dataRequest = new DataRequest(this.urlInfo.Url);
            var task = client.QueryDataAsync(dataRequest);
            QueryResponse<LicenseInfo> response = await task.ConfigureAwait(false);
            if (response.Failed) {
                Log.Warn("License not found");
                return null;
            }
            // Records after the first are ignored, and FirstOrDefault gives null on an empty
            // result, which ToLicenseInfo turns into a null return.
            return this.ToLicenseInfo(response.Data.FirstOrDefault());
        }
        /// <summary>
        /// The copy is written out field by field, so a new LicenseInfo2 field needs a matching
        /// assignment here or it stays at its default.
        /// </summary>
        private LicenseInfo2 ToLicenseInfo(LicenseInfo licenseInfo) {
            if (licenseInfo == null) {
                Log.Warn("License not found");
                return null;
            }
            return new LicenseInfo2() {
                Licensed = licenseInfo.Licensed,
                ExpirationTime = licenseInfo.ExpirationTime,
                DesktopPoolLaunchEnabled = licenseInfo.DesktopPoolLaunchEnabled,
                ApplicationPoolLaunchEnabled = licenseInfo.ApplicationPoolLaunchEnabled,
                InstantCloneEnabled = licenseInfo.InstantCloneEnabled,
                HelpDeskEnabled = licenseInfo.HelpDeskEnabled,
                UsageModel = licenseInfo.UsageModel,
                LicenseMode = licenseInfo.LicenseMode,
                LicenseHealth = licenseInfo.LicenseHealth
            };
        }
    }
}
