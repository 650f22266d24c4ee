/*
 * Runs a global session query for the caller's spec through the inherited RunInSession and returns
 * the results.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class GlobalSessionQueryService : ViewBase
	{
		public GlobalSessionQueryService(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.QueryResults GlobalSessionQueryService_QueryWithSpec(global::HorizonViewAccessor.ViewApiService.GlobalSessionQueryServiceQuerySpec spec)
        {
            // Starts as null and is set only when the lambda given to RunInSession runs, so null
            // comes back if that lambda is never invoked.
            QueryResults retVal = null;
            RunInSession(() => retVal = Client.GlobalSessionQueryService_QueryWithSpec(This, spec));
            return retVal;
        }



	}
}
