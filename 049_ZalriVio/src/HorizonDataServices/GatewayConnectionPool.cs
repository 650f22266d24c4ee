/*
 * Gives gateways a dynamic connection pool by passing the setting, factory and state manager to
 * the base along with a fixed 3.
 */
namespace HorizonDataServices {
    using ZalriVio.Horizon.API.DaevreMex;
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Models;

    internal class GatewayConnectionPool : DynamicConnectionPool {
        public GatewayConnectionPool(
            ConnectionSetting connectionSetting,
            IConnectionFactory connectionFactory,
            ZalriVio.Horizon.API.IStateManager stateManager
        ) : base(
            connectionSetting,
            connectionFactory,
            stateManager,
            3
        ) {}

        /// <summary>
        /// The server string is returned unchanged as the key.
        /// </summary>
        protected override string GetKey(string server) => server;
    }
}
