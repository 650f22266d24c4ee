/*
 * Specialises DataService for connection servers and adds a lookup of the primary connection
 * server.
 */
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.Rest
{
	public class ConnectionServerDataService : DataService<ConnectionServer, ConnectionServerInfo>, IConnectionServerDataService
	{
		public ConnectionServerDataService(IClientProvider clientProvider, IUrlProvider urlProvider) :
			base(clientProvider, urlProvider, new ConnectionServerConverter())
		{
		}

	
		public async Task<ConnectionServer> GetPrimaryConnectionServer()
		{
			var data = await GetAll();

			if (data.Failed)
				return null;

			// The first enabled record in response order counts as primary; a failed query or no
			// enabled record yields null.
			var info=data.Data.FirstOrDefault(a=>a.Enabled);
			if (info == null)
				return null;

			return _converter.Convert(info);
		}

	}
}
