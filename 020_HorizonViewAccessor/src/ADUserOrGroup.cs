/*
 * Asks the service client for directory user or group info by id, running the call inside the
 * inherited RunInSession with This and the ids, then returning the result.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class ADUserOrGroup : ViewBase
	{
		public ADUserOrGroup(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.ADUserOrGroupInfo[] ADUserOrGroup_GetInfos(global::HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids)
        {
            ADUserOrGroupInfo[] retVal = null;
            RunInSession(() => retVal = Client.ADUserOrGroup_GetInfos(This, ids));
            return retVal;
        }



	}
}
