namespace ZalriVio.Horizon.API.Rest
{
    using System.Linq;
    using System.Threading.Tasks;

    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Models;

    /// <summary>
    /// Caches both the local pod and the federation check for the life of the instance, so each is
    /// fetched at most once.
    /// </summary>
    public class PodFederationDataService : DataService<Pod, FederationPod>, IPodFederationDataService
    {
        private Pod _localPod;
        private bool? _isHorizonCloud;

        /// <summary>
        /// Status code the federation query returns when pod federation is turned off, which marks
        /// a standard deployment without a cloud pod federation.
        /// </summary>
        private const int FederationPodDisabled = 409;

        public PodFederationDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
            : base(clientProvider, urlProvider, new PodConverter())
        {
        }

        public async Task<Pod> GetLocalPod()
        {
            if (_localPod != null)
            {
                return _localPod;
            }

            // On a standard deployment the pod list is never queried and null is returned.
            if (!await IsHorizonStandard())
            {
                var pods = await GetAllRecords();
                // Stays null when no record is flagged local, so the next call queries again.
                _localPod = pods?.FirstOrDefault(p => p.IsLocalPod);
                return _localPod;
            }
            else
            {
                return null;
            }
        }

        private bool IsHorizonCloudPodFederation(QueryResponse<FederationPod> response)
        {
            return response.ErrorCode != FederationPodDisabled;
        }

        public async Task<bool> IsHorizonStandard()
        {
            if (!_isHorizonCloud.HasValue)
            {
                // The response is read for its error code only; its data is not used.
                var failResponse = await this.GetAll();
                _isHorizonCloud = IsHorizonCloudPodFederation(failResponse);
            }

            return !_isHorizonCloud.Value;
        }
    }
}
