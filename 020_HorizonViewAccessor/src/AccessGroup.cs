/*
 * Lists access groups by running the client's AccessGroup_List call through the inherited
 * RunInSession with This, then returning the array that call produced.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class AccessGroup : ViewBase
	{
		public AccessGroup(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.AccessGroupInfo[] AccessGroup_List()
        {
            AccessGroupInfo[] retVal = null;
            RunInSession(() => retVal = Client.AccessGroup_List(This));
            return retVal;
        }



	}
}
