using System;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.OutboundSecurity.Contracts;

namespace ZalriVio.OutboundSecurity.Client
{
    /// <summary>
    /// The cloud outbound-security service as a monitor calls it: it issues an agent's personal
    /// access token and hands out the public key that validates such tokens.
    /// </summary>
    public interface IMonitorOutboundSecurityServiceClient
    {
        Task<ServiceResponse<CreatePatResponse>> CreatePat(CreatePatRequest request, Guid correlationId);

        Task<ServiceResponse<GetPatValidationKeyResponse>> GetPatValidationKey(Guid correlationId);
    }
}
