/*
 * Session actions built on BaseActionService. Each method hands the SessionActions and a fixed
 * action string to the inherited RunAction and returns its Task. The forced log-off passes
 * "logoff?forced=true", so a query parameter travels inside the action string.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.ActionServices
{
    public class SessionActionService : BaseActionService<SessionActions>, ISessionActionService
    {
        public SessionActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider)
        {

        }

        public Task<Response> DisconnectSession(SessionActions session)
        {
            return RunAction(session, "disconnect");
        }

        public Task<Response> LogOffSession(SessionActions session)
        {
            return RunAction(session, "logoff");
        }

		public Task<Response> LogOffSessionForcibly(SessionActions session)
		{
			return RunAction(session, "logoff?forced=true");
		}
	}
}
