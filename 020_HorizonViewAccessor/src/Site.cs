/*
 * Returns the site list by running the client's Site_List call through the inherited RunInSession,
 * with This passed as its first argument.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class Site : ViewBase
	{
		public Site(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public global::HorizonViewAccessor.ViewApiService.SiteInfo[] Site_List()
        {
            SiteInfo[] retVal = null;
            RunInSession(() => retVal = Client.Site_List(This));
            return retVal;
        }



	}
}
