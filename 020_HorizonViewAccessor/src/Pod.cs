/*
 * Returns the pod list from the service client, with the call run through the inherited
 * RunInSession and This passed first.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class Pod : ViewBase
	{
		public Pod(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.PodInfo[] Pod_List()
        {
            PodInfo[] retVal = null;
            RunInSession(() => retVal = Client.Pod_List(This));
            return retVal;
        }



	}
}
