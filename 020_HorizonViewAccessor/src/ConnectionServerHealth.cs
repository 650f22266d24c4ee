/*
 * Fetches connection server health records: the client and cookie go to the base class, and the
 * list call runs inside RunInSession with This as its first argument.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class ConnectionServerHealth : ViewBase
	{
		public ConnectionServerHealth(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.ConnectionServerHealthInfo[] ConnectionServerHealth_List()
        {
            ConnectionServerHealthInfo[] retVal = null;
            RunInSession(() => retVal = Client.ConnectionServerHealth_List(This));
            return retVal;
        }



	}
}
