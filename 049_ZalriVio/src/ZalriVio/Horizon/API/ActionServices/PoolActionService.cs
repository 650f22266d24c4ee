/*
 * Pool actions add no members beyond the constructor. They rely on BaseActionService<PoolActions>,
 * built from the two providers.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models.Actions;

namespace ZalriVio.Horizon.API.ActionServices
{
	public class PoolActionService : BaseActionService<PoolActions>, IPoolActionService
	{
		public PoolActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider)
		{

		}
	}
}
