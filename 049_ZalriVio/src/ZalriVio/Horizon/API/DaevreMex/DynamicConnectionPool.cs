/*
 * Extends the base pool to register servers on demand: each lookup first adds the requested
 * server, then hands the request to the base lookup.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class DynamicConnectionPool : ConnectionPool
    {
        public DynamicConnectionPool(
            ConnectionSetting connectionSetting,
            IConnectionFactory clientFactory,
            IStateManager stateManager,
            int maxRetry = 3 ) : base(connectionSetting, clientFactory, stateManager, maxRetry)
        {
        }

        protected override async Task<IConnection> GetConnectionServer(ServerRequest serverRequest)
        {
            // A null request passes a null server here, and the add cannot be cancelled.
            await this.AddServer(serverRequest?.Server, CancellationToken.None);
            var connection = await base.GetConnectionServer(serverRequest);            

            return connection;
        }
    }
}
