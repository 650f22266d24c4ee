/*
 * Asynchronous gateway queries. Each method takes the same GatewaySettings and a CancellationToken
 * and returns one typed response: statistics, system configuration, admin users, network
 * interfaces or edge services. Settings are passed per call rather than held by the implementer.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Uag;
using ZalriVio.Horizon.API.Uag.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace HorizonDataServices
{
	internal interface IGatewayQueries
	{
		Task<UagStatsResponse> GetUagStats(GatewaySettings settings, CancellationToken cancellationToken);
		Task<SystemConfigResponse> GetSystemConfig(GatewaySettings settings, CancellationToken cancellationToken);
		Task<AdminUsersResponse> GetAdminUsers(GatewaySettings settings, CancellationToken cancellationToken);
		Task<UagNicResponse> GetUagNics(GatewaySettings settings, CancellationToken cancellationToken);
		Task<EdgeServiceResponse> GetEdgeServices(GatewaySettings settings, CancellationToken cancellationToken);
	}
}
