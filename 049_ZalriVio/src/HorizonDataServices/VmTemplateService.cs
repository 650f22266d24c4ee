/*
 * Looks up one VM template by base VM id within a vCenter and returns it converted to GuestOsInfo.
 * The constructor resolves the VmTemplate URL entry once and gets a data client at that entry's
 * frequency. LookupPair formats the vCenter id into that URL, queries the template list with the
 * entry's paging setting, and picks the record matching the base VM id. A missing input, a failed
 * query or an absent record each yields null rather than an exception.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;
using System.Threading.Tasks;

namespace HorizonDataServices
{
    class VmTemplateService : ILookupPair
    {
        private readonly UrlInfo _url;
        private IHorizonClient<VmTemplate> _dataClient;
        private IConverter<GuestOsInfo, VmTemplate> _converter = new VmTemplateConverter();

        public VmTemplateService(IClientProvider clientProvider,IUrlProvider urlProvider)
        {
            // GetUrlInfo throws when no VmTemplate entry exists, for example when UrlProvider.Init
            // saw a version below 8.13.0, so construction fails here rather than later in
            // LookupPair.
            _url = urlProvider.GetUrlInfo(typeof(VmTemplate));
            _dataClient = clientProvider.GetDataClient<VmTemplate>(_url.Frequency);
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("ZalriVio.Horizon.API.Rest.VmTemplateService");

        public async Task<GuestOsInfo> LookupPair(string baseVmId, string vcenterId)
        {
            if(string.IsNullOrEmpty(baseVmId)|| string.IsNullOrEmpty(vcenterId))
            {
                return null;
            }
            // The URL carries a single {0} placeholder for the vCenter id, so ...?vcenter_id={0}
            // becomes ...?vcenter_id=vc1 for vcenterId "vc1".
            string uri = string.Format(_url.Url, vcenterId);
            var convertedSearchResult = await _dataClient.QueryDataAsync(new DataRequest(uri), new QueryOptions<VmTemplate>
            {
                KeySelector = rObj => rObj.Id,
                Comparer = new RestObjectComparer<VmTemplate>(),
                Paging = _url.Paging
            });
            if(convertedSearchResult.Failed)
            {
                logger.Warn("No VmTemplateInfo found vcenterId " + vcenterId);
                return null;
            }
            // The query is scoped to the vCenter, and the base VM id then selects one template
            // from that result.
            var vmTemplate = convertedSearchResult.GetRecordById(baseVmId);
            if (vmTemplate == null)
            {
                logger.Warn("VmTemplateInfo not found baseVmId " + baseVmId);
                return null;
            }
            return _converter.Convert(vmTemplate);
        }
    }
}
