using System;
using System.Net;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.MasterBroker.Contracts;

namespace ZalriVio.MasterBroker.Clients
{
    /// <summary>
    /// The master broker's protobuf client: each call posts the status request to the broker's
    /// method of the same name. The Site calls are those of a site in independent-sites mode.
    /// </summary>
    public class MasterBrokerClient : BaseProtobufClient
    {
        public MasterBrokerClient(string serviceUrl, IWebProxy proxy, string jwt, Guid? organizationId, string callerId)
            : base(serviceUrl, proxy)
        {
            Jwt = jwt;
            OrganizationId = organizationId;
            CallerId = callerId;
        }

        public Task<ServiceResponse<CheckMasterBrokerStatusResponse>> CheckMasterMonitor(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync<CheckMasterBrokerStatusRequest, CheckMasterBrokerStatusResponse>(request, "master/check");
        }

        public Task<ServiceResponse<CheckMasterBrokerStatusResponse>> GetMasterMonitor(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync<CheckMasterBrokerStatusRequest, CheckMasterBrokerStatusResponse>(request, "master/get");
        }

        public Task<ServiceResponse> NotifierCheckout(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync(request, "master/checkout");
        }

        public Task<ServiceResponse<CheckMasterBrokerStatusResponse>> SiteCheckMasterMonitor(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync<CheckMasterBrokerStatusRequest, CheckMasterBrokerStatusResponse>(request, "site/master/check");
        }

        public Task<ServiceResponse<CheckMasterBrokerStatusResponse>> SiteGetMasterMonitor(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync<CheckMasterBrokerStatusRequest, CheckMasterBrokerStatusResponse>(request, "site/master/get");
        }

        public Task<ServiceResponse> SiteNotifierCheckout(CheckMasterBrokerStatusRequest request)
        {
            return SendApiCallAsync(request, "site/master/checkout");
        }
    }
}
