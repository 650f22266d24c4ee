/*
 * Ends or detaches user sessions by id through the service client: disconnect, logoff and forced
 * logoff. Each call runs in RunInSession with This and gives the caller nothing back.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class Session : ViewBase
	{
		public Session(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		public void Session_Disconnect(global::HorizonViewAccessor.ViewApiService.SessionId id)
        {
            RunInSession(() => Client.Session_Disconnect(This, id));
        }


		public void Session_Logoff(global::HorizonViewAccessor.ViewApiService.SessionId id)
        {
            RunInSession(() => Client.Session_Logoff(This, id));
        }


		public void Session_LogoffForced(global::HorizonViewAccessor.ViewApiService.SessionId id)
        {
            RunInSession(() => Client.Session_LogoffForced(This, id));
        }



	}
}
