using System;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Metrics about incoming and outgoing connections.
    /// In general we will not use this as a gather of all our connecitons - because some connection are done with some types (e.x Service connection are in "Other")
    /// </summary>
    public interface IConnectionsMetricsLogger :
        IAgentChannelMetricsLogger,
        IReservationMetricsLogger
    {
        /// <summary>
        /// Channels are counted per schema code and connection type, and each increment must be
        /// paired with a decrement.
        /// </summary>
        void IncrementChannel(int schemaCode, ConnectionType connectionType);
        void DecrementChannel(int schemaCode, ConnectionType connectionType);
        /// <summary>
        /// The parameter is named ms while the method name says seconds, so check the unit at each
        /// call.
        /// </summary>
        void LogActiveCollectionCycleInSec(double ms);

        void IncrementChannelErrors(Exception exception, Tuple<string, object>[] additionalData = null);

        /// <summary>
        /// The flag also counts the connection as outbound, and the matching decrement must pass
        /// the same flag.
        /// </summary>
        void IncrementTotalConnections(bool incrementOutboundConnections);
        void IncrementOutboundExtensionConnections();
        void DecrementTotalConnections(bool decrementOutboundConnections);
        void DecrementOutboundExtensionConnections();

        void AppendConnectionDuration(double totalMilisec);

        void AppendSnapshotDuration(double totalMilisec);

        /// <summary>
        /// Feeds ConnectedBySchema. ResetDataSources clears these counts.
        /// </summary>
        void IncrementDataSources(int schemaCode, ConnectionType connectionType);
        void DecrementDataSources(int schemaCode, ConnectionType connectionType);

        DataSourcesTypesNumbers ConnectedBySchema { get; }

        DataSourcesTypesNumbers RepositoryBySchema { get; }

        void ResetDataSources();

        /// <summary>
        /// Records whether the gRPC server is up, as part of the connection metrics.
        /// </summary>
        void SetIsGrpcServerAlive(bool isAlive);

        void IncrementOutboundConnectionErrors(string errorMessage, Tuple<string, object>[] additionalData = null);
        int GetOutboundConnectionErrors();

        /// <summary>
        /// Logs a callback that did not answer within the timeout, keyed by connection and request.
        /// </summary>
        void IncrementGrpcCallbackTimeouts(string connectionId, string requestId, string callbackType, TimeSpan timeout);
    }
}
