/*
 * Reads display protocol performance data for one session id by calling the client inside
 * RunInSession with This, then returning what that call assigned to the captured local.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class Performance : ViewBase
	{
		public Performance(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.DisplayProtocolPerformanceData Performance_GetDisplayProtocolPerformanceData(global::HorizonViewAccessor.ViewApiService.SessionId id)
        {
            DisplayProtocolPerformanceData retVal = null;
            RunInSession(() => retVal = Client.Performance_GetDisplayProtocolPerformanceData(This, id));
            return retVal;
        }



	}
}
