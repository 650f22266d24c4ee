/*
 * Declares the internal contracts that the monitoring code uses for inventory and delivery-group
 * queries, a cloud connector lookup, a read-only cache of monitor records, breakdown computation,
 * and reporting and logging. Every query takes an IHttpCallDecorator, which wraps the HTTP call it
 * makes. The reporter and logger accept entity types, URIs, statuses and exceptions.
 */
using ObviNex.API;
using ObviNex.API.MonitorData;
using ObviNex.API.Model;
using ObviNex.API.Settings;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ObviNex.API.HttpCallDecorators;

namespace Monitoring
{
    /// <summary>
    /// Covers sites, resource locations and cloud connectors, with each call routed through the
    /// decorator it is given.
    /// </summary>
    internal interface IInventoryQueries
    {
        /// <summary>
        /// Sites come back as a DataSet, while the other two queries return plain sequences.
        /// </summary>
        Task<DataSet<Site>> GetSitesAsync(IHttpCallDecorator decorator);

        Task<IEnumerable<ResourceLocation>> GetResourceLocationsAsync(IHttpCallDecorator decorator);

        Task<IEnumerable<CloudConnector>> GetCloudConnectorsAsync(IHttpCallDecorator decorator);
    }

    internal interface IDeliveryGroupQueries
    {
        Task<IEnumerable<DeliveryGroup>> GetDeliveryGroupsAsync(IHttpCallDecorator decorator);
    }

    /// <summary>
    /// Connectors are keyed by string name, so one dictionary holds at most one connector for each
    /// name.
    /// </summary>
    internal interface ICloudConnectorCache
    {
        Task<Dictionary<string, ObviNex.API.Model.CloudConnector>> GetCloudConnectorsByNameAsync(IHttpCallDecorator decorator);

        bool IsReady { get; }
        bool IsLoading { get; }

    }

    /// <summary>
    /// Machines, sessions, applications and catalogs are keyed by string, while application
    /// instances, connection failure logs, connections and users are keyed by long.
    /// </summary>
    internal interface IMonitorCache
    {
        IReadOnlyDictionary<string, Cloud.Obrotro.Monitor.Model.Machine> Machines { get; }

        IReadOnlyDictionary<string, Cloud.Obrotro.Monitor.Model.Session> Sessions { get; }
        IReadOnlyDictionary<string, Cloud.Obrotro.Monitor.Model.Application> Applications { get; }
        IReadOnlyDictionary<long, Cloud.Obrotro.Monitor.Model.ApplicationInstance> ApplicationInstances { get; }
        IReadOnlyDictionary<long, Cloud.Obrotro.Monitor.Model.ConnectionFailureLog> ConnectionFailureLogs { get; }
        IReadOnlyDictionary<long, Cloud.Obrotro.Monitor.Model.Connection> Connections { get; }

        IReadOnlyDictionary<string, Cloud.Obrotro.Monitor.Model.Catalog> Catalogs { get; }

        IReadOnlyDictionary<long, Cloud.Obrotro.Monitor.Model.User> Users { get; }
    }

    internal interface IBreakdownProvider
    {
        /// <summary>
        /// Turns a sequence of NamedIdentity values, together with the settings, into a
        /// BreakdownScopeFilter.
        /// </summary>
        BreakdownScopeFilter ComputeBreakdown(IEnumerable<NamedIdentity> qs, BreakdownSettings bs);
    }

    internal interface IHttpCallLogger
    {
        /// <summary>
        /// The status here is a plain int, whereas ReportHttpError takes an HttpStatusCode.
        /// </summary>
        void RecordCall(EntityType entity, string uri, int status, string result);
    }

    /// <summary>
    /// Report exposes a BreakdownScopeFilter, and FetchAsync accepts a cancellation token.
    /// </summary>
    internal interface IReportSource
    {
        BreakdownScopeFilter Report { get; }

        Task FetchAsync(CancellationToken cancellationToken);
    }

    internal interface IMonitorReporter {
        void Flush();

        void Reset();

        void ReportStatistics(
            bool isUTC, TimeSpan timeOffset, 
            int maxRecords, int maxConnectionFailures, int maxApplications, int maxApplicationInstances, int maxConnections, int maxMachines, int maxSessions, int maxUsers, int maxCatalogs
        );

        void ReportEntityRemoved(EntityType entity, string uri);

        void ReportEntityMetrics(
            EntityType entity,
            bool isUTC, int numItems, TimeSpan timeOffset
        );

        /// <summary>
        /// Takes the same time settings and nine per-entity maximums, in the same order, as
        /// ReportStatistics, plus an optional timestamp and the exception.
        /// </summary>
        void ReportFailure(
            bool isUTC, TimeSpan timeOffset, DateTime? dt,
            int maxRecords, int maxConnectionFailures, int maxApplications, int maxApplicationInstances, int maxConnections, int maxMachines, int maxSessions, int maxUsers, int maxCatalogs,
            Exception ex
        );

        void ReportHttpError(EntityType entity, string uri, HttpStatusCode status);

        void ReportError(
            bool isUTC, TimeSpan timeOffset, 
            Exception ex
        );

        void LogException(Exception ex);
    }

}
