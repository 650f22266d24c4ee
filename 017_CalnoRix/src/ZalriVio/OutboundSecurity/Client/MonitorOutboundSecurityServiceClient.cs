using System;
using System.Net;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.OutboundSecurity.Contracts;

namespace ZalriVio.OutboundSecurity.Client
{
    /// <summary>
    /// The outbound-security service's protobuf client: each call posts to the service's method of
    /// the same name.
    /// </summary>
    public class MonitorOutboundSecurityServiceClient : BaseProtobufClient, IMonitorOutboundSecurityServiceClient
    {
        public MonitorOutboundSecurityServiceClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }

        public Task<ServiceResponse<CreatePatResponse>> CreatePat(CreatePatRequest request, Guid correlationId)
        {
            return SendApiCallAsync<CreatePatRequest, CreatePatResponse>(request, "pat/create", null, correlationId);
        }

        public Task<ServiceResponse<GetPatValidationKeyResponse>> GetPatValidationKey(Guid correlationId)
        {
            return SendApiCallAsync<GetPatValidationKeyResponse>("pat/validation-key", correlationId);
        }
    }
}
