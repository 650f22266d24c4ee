/*
 * Exposes two client operations as a WCF service. Reservation requests go straight to the injected
 * reservation source, which returns a token, and connection errors are counted through the metrics
 * logger along with the computer name and proxy address. One instance serves concurrent calls, and
 * this class itself holds only these two read-only dependencies.
 */
using System;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.Throttling;

namespace FolderTreeSync
{
    /// <summary>
    /// WCF implementation of a connection reservation service.<br />
    /// Operations called by clients.<br />
    /// For additional information see doc of the contract implemented by this class: <see cref="IConnectionReservationService" />
    /// </summary>
    /// <remarks>This class is thread safe</remarks>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    internal class ConnectionReservationService : IConnectionReservationService
    {
        private readonly IReservationSource _connectionReservationsManager;
        private readonly IConnectionsMetricsLogger _connectionsMetricsLogger;

        public ConnectionReservationService(IReservationSource connectionReservationsManager, IConnectionsMetricsLogger connectionsMetricsLogger)
        {
            // Both dependencies are required, so a null argument fails at construction rather than
            // on the first client call.
            _connectionReservationsManager = connectionReservationsManager ?? throw new ArgumentNullException(nameof(connectionReservationsManager));
            _connectionsMetricsLogger = connectionsMetricsLogger ?? throw new ArgumentNullException(nameof(connectionsMetricsLogger));
        }

        public string ReserveConnection(string objectGuid, string computerName, float weight)
        {
            // The weight is passed on unchanged, with no range check here.
            return _connectionReservationsManager.FormatReservationNote(objectGuid, computerName, weight);
        }

        public void ReportErrorForEstablishingConnection(string computerName, string proxyAddress, string errorMessage)
        {
            // These name/value pairs become properties of the counted error, while the message is
            // passed separately.
            Tuple<string, object>[] properties =
            {
                Tuple.Create<string, object>("ComputerName", computerName),
                Tuple.Create<string, object>("ProxyAddress", proxyAddress)
            };
            _connectionsMetricsLogger.IncrementOutboundConnectionErrors(errorMessage, properties);
        }
    }
}
