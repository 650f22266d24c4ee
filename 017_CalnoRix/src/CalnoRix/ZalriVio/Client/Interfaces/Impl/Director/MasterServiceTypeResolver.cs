/*
 * Picks the master service URL and reports through the out parameter whether it is a MasterBroker
 * or MasterWS endpoint. Sources are tried in a fixed priority: the provider's broker key, then its
 * service key, then the "MasterBroker" and "MasterService" entries of the passed dictionary, and
 * finally the cloud metadata's reporter URL. Within each source the broker value is checked first,
 * so with both registry values present the broker URL wins.
 */
using log4net;

using Calnorix.ZalriVio.Master.Client;

using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.SessionProviders;


namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public class MasterServiceTypeResolver : IServiceTypeResolver
    {
        protected static ILog _logger = LogManager.GetLogger(typeof(MasterServiceTypeResolver));

        private readonly IURLProvider urlProvider;

        public MasterServiceTypeResolver(IURLProvider urlProvider = null)
        {
            // With no provider given, values come from the registry under the RegistryURLProvider
            // default path.
            this.urlProvider = urlProvider ?? new RegistryURLProvider();
        }

        private const string MASTER_SERVICE_KEY = "MasterWSURL";
        private const string MASTER_BROKER_KEY = "MasterBrokerURL";

        public string Resolve(SynchronizedDictionary<string, string> servicesUrl, out ServiceTypeEnum serviceTypeEnum)
        {
            var masterBrokerURL = urlProvider.GetValueByKey(MASTER_BROKER_KEY);
            // Only null moves on to the next source; an empty string from the provider is still
            // returned as the broker URL.
            if (masterBrokerURL != null)
            {
                serviceTypeEnum = ServiceTypeEnum.MasterBroker;
                _logger.Debug($"return masterServiceURL={masterBrokerURL}, serviceTypeEnum={serviceTypeEnum}");
                return masterBrokerURL;
            }

            var masterServiceURL = urlProvider.GetValueByKey(MASTER_SERVICE_KEY);
            if (masterServiceURL != null)
            {
                serviceTypeEnum = ServiceTypeEnum.MasterWS;
                _logger.Debug($"return masterServiceURL={masterServiceURL}, serviceTypeEnum={serviceTypeEnum}");
                return masterServiceURL;
            }
            string brokerURLValue;
            // The dictionary is consulted only when neither provider key yielded a value, so
            // provider settings override it.
            if (servicesUrl.TryGetValue("MasterBroker", out brokerURLValue))
            {
                serviceTypeEnum = ServiceTypeEnum.MasterBroker;
                _logger.Debug($"return brokerURLValue={brokerURLValue}, serviceTypeEnum={serviceTypeEnum}");
                return brokerURLValue;
            }

            string masterURLValue;
            if (servicesUrl.TryGetValue("MasterService", out masterURLValue))
            {
                serviceTypeEnum = ServiceTypeEnum.MasterWS;
                _logger.Debug($"return masterServiceURL={masterURLValue}, serviceTypeEnum={serviceTypeEnum}");
                return masterURLValue;
            }
            // This is the last resort. It always reports MasterWS and returns whatever the cloud
            // metadata holds, which may be null.
            serviceTypeEnum = ServiceTypeEnum.MasterWS;
            var cloudData = CloudMetadataProvider.Provider.GetCloudMetadata();
            _logger.Debug($"return cloudData.MasterReporterUrl={cloudData.MasterReporterUrl}, serviceTypeEnum={serviceTypeEnum}");
            return cloudData.MasterReporterUrl;
        }
    }
}
