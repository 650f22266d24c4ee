/*
 * Gets health info for a single pod id by running the client's PodHealth_Get inside RunInSession
 * with This, then returning the value the lambda stored.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class PodHealth : ViewBase
	{
		public PodHealth(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.PodHealthInfo PodHealth_Get(global::HorizonViewAccessor.ViewApiService.PodId id)
        {
            PodHealthInfo retVal = null;
            RunInSession(() => retVal = Client.PodHealth_Get(This, id));
            return retVal;
        }



	}
}
