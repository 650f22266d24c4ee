/*
 * Thin service that passes reservation requests through to a reservations manager and turns
 * connection-establishment errors into labelled metric increments. Both dependencies are required
 * at construction, and the class keeps no other state.
 */
using CalnoRix.ZalriVio.Client.Throttling;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    /// <summary>
    /// Manages connection reservations.
    /// </summary>
    internal class ConnectionReservationService : IConnectionReservationService
    {
        private readonly IConnectionReservationsManager _connectionReservationsManager;
        private readonly IConnectionsMetricsLogger _connectionsMetricsLogger;

        public ConnectionReservationService(IConnectionReservationsManager connectionReservationsManager,
            IConnectionsMetricsLogger connectionsMetricsLogger)
        {
            _connectionReservationsManager = connectionReservationsManager ??
                                             throw new ArgumentNullException(nameof(connectionReservationsManager));
            _connectionsMetricsLogger =
                connectionsMetricsLogger ?? throw new ArgumentNullException(nameof(connectionsMetricsLogger));
        }

        /// <summary>
        /// Returns the id the manager produces, unchanged and uncached.
        /// </summary>
        public string ReserveConnection(string objectGuid, string computerName, float weight)
        {
            return
                _connectionReservationsManager.ReserveConnection(objectGuid, computerName, weight);
        }

        public void ReportErrorForEstablishingConnection(string computerName, string proxyAddress, string errorMessage)
        {
            // Computer name and proxy address are attached as label name/value pairs, while the
            // error message goes to the logger as its own argument.
            Tuple<string, object>[] labels = {
                Tuple.Create<string, object>("ComputerName", computerName),
                Tuple.Create<string, object>("ProxyAddress", proxyAddress),
            };
            _connectionsMetricsLogger.IncrementOutboundConnectionErrors(errorMessage, labels);
        }
    }
}
