/*
 * Gets one pod endpoint's info by id: the call runs inside RunInSession with This and the id, and
 * its result flows back through a captured local.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class PodEndpoint : ViewBase
	{
		public PodEndpoint(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.PodEndpointInfo PodEndpoint_Get(global::HorizonViewAccessor.ViewApiService.PodEndpointId id)
        {
            PodEndpointInfo retVal = null;
            RunInSession(() => retVal = Client.PodEndpoint_Get(This, id));
            return retVal;
        }



	}
}
