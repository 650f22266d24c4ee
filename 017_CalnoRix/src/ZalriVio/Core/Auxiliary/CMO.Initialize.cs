/*
 * Stores the service factory passed to the constructor so that CreateWebSocketClient can hand it
 * to each QMO channel it builds.
 */
using ZalriVio.WebSocket;
using CalnoRix.Configuration;

namespace ZalriVio.Core.Auxiliary
{
    internal partial class CMO
    {
        private ClusterMonitor.Shared.Interfaces.IServiceFactory _serviceFactory;

        #region Constructors

        public CMO(ClusterMonitor.Shared.Interfaces.IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory;
        }

        #endregion
    }
}
