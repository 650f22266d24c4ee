using System;
using System.Collections.Generic;
using CommonLibrary.RestApi;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// One snapshot of a delivery site's monitor data. Every table starts empty, so a provider fills
    /// only the tables it collects; the call statistics stay null unless the provider sets them.
    /// </summary>
    public class MonitorDataUnit
    {
        public Dictionary<string, FluentMachineDefinition> Machines { get; set; } = new Dictionary<string, FluentMachineDefinition>();

        public Dictionary<string, FluentSessionDefinition> Sessions { get; set; } = new Dictionary<string, FluentSessionDefinition>();

        public Dictionary<string, FluentAccountsDefinition> Accounts { get; set; } = new Dictionary<string, FluentAccountsDefinition>();

        public Dictionary<string, FluentApplicationInstancesDefinition> ApplicationInstances { get; set; } = new Dictionary<string, FluentApplicationInstancesDefinition>();

        public Dictionary<string, FluentPublishedAppsDefinition> PublishedApps { get; set; } = new Dictionary<string, FluentPublishedAppsDefinition>();

        public Dictionary<string, FluentConnectionFailureLogDefinition> ConnectionFailureLogs { get; set; } = new Dictionary<string, FluentConnectionFailureLogDefinition>();

        public Dictionary<string, FluentConnectionDefinition> Connections { get; set; } = new Dictionary<string, FluentConnectionDefinition>();

        /// <summary>
        /// Connection failures of the last hour, by delivery group id.
        /// </summary>
        public Dictionary<string, int> SessionsFailuresCount { get; set; } = new Dictionary<string, int>();

        public Dictionary<string, ConnectionStatistics> DeliveryGroupConnectionStatistics { get; set; } = new Dictionary<string, ConnectionStatistics>();

        /// <summary>
        /// Seconds the retrieval took.
        /// </summary>
        public double LastRetrievalTime { get; set; }

        public DateTimeOffset? LastSuccessfulDataCollectionTimestamp { get; set; }

        public HttpCallsStat MachinesHttpCallsStat { get; set; }

        public HttpCallsStat SessionsHttpCallsStat { get; set; }

        public HttpCallsStat ApplicationsHttpCallsStat { get; set; }

        public HttpCallsStat AppInstancesHttpCallsStat { get; set; }

        public HttpCallsStat CatalogsHttpCallsStat { get; set; }

        public HttpCallsStat CloudConnectorsHttpCallsStat { get; set; }

        public HttpCallsStat DeliveryGroupsHttpCallsStat { get; set; }

        public HttpCallsStat ResourceLocationsHttpCallsStat { get; set; }

        public HttpCallsStat ConnectionFailureLogsHttpCallsStat { get; set; }

        public HttpCallsStat ConnectionsHttpCallsStat { get; set; }

        public HttpCallsStat UsersHttpCallsStat { get; set; }

        public DataCollectionFaultsStats DataCollectionFaultsStat { get; set; }
    }
}
