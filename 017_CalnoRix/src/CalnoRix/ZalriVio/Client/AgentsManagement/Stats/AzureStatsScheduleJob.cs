/*
 * Gathers Azure telemetry from the records database and hands it to the stats controller as two
 * separate stat models. On each run, DoJob first rebuilds the subscription model from the client
 * stats JSON stored on each Azure connection record in the Folders table. It then rebuilds the
 * connection model from those same records plus the resource groups linked to each connection.
 * Both models are created once in the constructor, and their State lists are cleared and refilled
 * in place on every run. A model whose builder failed stays null and is skipped, and a model is
 * reported only when its list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.Models;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Stats;
using AzureCommon.AzureObjects;
using log4net;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class AzureStatsScheduleJob : RepetitiveJob
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AzureStatsScheduleJob");

        protected IRecordsDB recordsDB;
        /// <summary>
        /// Subscription-level model; it is null when building it failed, and then both
        /// UpdateAzureSubscriptionsStats and DoJob skip it.
        /// </summary>
        public StatModel<AzureSubscriptionsStats> stats;
        /// <summary>
        /// Connection-level model with the same null rule as stats.
        /// </summary>
        public StatModel<AzureConnectionsStats> connectionsStats;
        public IStatsController statsController;

        private TimeSpan _azureInterval;

        /// <summary>
        /// Seconds between runs; the constructor turns this into AzureInterval.
        /// </summary>
        private const int AZURE_INTERVAL = 20;
        /// <summary>
        /// Each model gets its own module name and group number from the builder, so subscriptions
        /// use group 2 and connections use group 3.
        /// </summary>
        private const int AZURE_STATS_GROUP = 2;
        private const string AZURE_STATS_MODULE = "azurestats";
        private const int AZURE_CONNECTION_STATS_GROUP = 3;
        private const string AZURE_CONNECTION_STATS_MODULE = "azureconnections";

        public AzureStatsScheduleJob(IClusterController cluster)
        {
            statsController = StatsController.GetController();

            // Both models must exist before any run, because the Update methods fill the State
            // lists of these same instances rather than creating new ones.
            InitAzureSubscriptionsStats();
            InitAzureConnectionsStats();

            // The records database named Main supplies both the Azure connection records and the
            // resource group records.
            recordsDB = cluster.Cluster.DBCatalog["Main"];
            AzureInterval = TimeSpan.FromSeconds(AZURE_INTERVAL);
        }

        public TimeSpan AzureInterval { get => _azureInterval; set => _azureInterval = value; }

        /// <summary>
        /// The interval comes from AzureInterval, which is 20 seconds unless changed through its
        /// setter.
        /// </summary>
        protected override TimeSpan GetJobInterval()
        {
            return AzureInterval;
        }
        protected override void DoJob(CancellationToken token)
        {
            // One try covers both parts, so an exception in the subscription part, such as
            // malformed client stats JSON, also skips the connection part for this run; the error
            // is logged.
            try
            {
                UpdateAzureSubscriptionsStats();
                if (stats != null)
                {
                    // An empty list means no connection had usable client stats, so nothing is
                    // sent.
                    if (stats.State.SubscriptionsStats.Any())
                    {
                        this.statsController.ReportStats(new List<IStatModel> { stats });
                    }
                }
                UpdateAzureConnectionsStats();
                if (connectionsStats != null)
                {
                    // Unlike subscriptions, every filtered connection gets an entry, so this list
                    // is empty only when no connection record passes the filter.
                    if (connectionsStats.State.ConnectionsStats.Any())
                    {
                        this.statsController.ReportStats(new List<IStatModel> { connectionsStats });
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred while collecting azure telemetry stats.", ex);
            }
        }

        /// <summary>
        /// Builds the subscription model; the single value under the key subscriptions is the whole
        /// state, or null when the list is missing or empty.
        /// </summary>
        public void InitAzureSubscriptionsStats()
        {
            try
            {
                var modelBuilder = new ModelBuilder<AzureSubscriptionsStats>();
                var statsModel = modelBuilder
                // Stats category
                .Module(AZURE_STATS_MODULE).Group(AZURE_STATS_GROUP)
                // Pairs of key -> functions that extract values from stats object
                .AppendKeyValue("subscriptions", model => (model.SubscriptionsStats == null || !model.SubscriptionsStats.Any()) ? null : model)
                .BuildStatModel();

                statsModel.Level = LogLevel.Info;

                stats = statsModel;
            }
            catch (Exception)
            {
                // A null model disables this stat for the job's lifetime, since nothing rebuilds
                // it later.
                stats = null;
            }
        }
        public void InitAzureConnectionsStats()
        {
            try
            {
                var modelBuilder = new ModelBuilder<AzureConnectionsStats>();
                var statsModel = modelBuilder
                // Stats category
                .Module(AZURE_CONNECTION_STATS_MODULE).Group(AZURE_CONNECTION_STATS_GROUP)
                // Pairs of key -> functions that extract values from stats object
                .AppendKeyValue("connections", model => (model.ConnectionsStats == null || !model.ConnectionsStats.Any()) ? null : model)
                .BuildStatModel();

                statsModel.Level = LogLevel.Info;

                connectionsStats = statsModel;
            }
            catch (Exception)
            {
                connectionsStats = null;
            }
        }

        /// <summary>
        /// Rebuilds the list in place, and clearing it first drops entries from the previous run. A
        /// connection contributes an entry only if its AzSubscriptionClientsStats property holds
        /// JSON that deserializes to a non-null list.
        /// </summary>
        private void UpdateAzureSubscriptionsStats()
        {
            if (stats == null)
            {
                return;
            }

            if (stats.State.SubscriptionsStats == null)
            {
                stats.State.SubscriptionsStats = new List<AzureSubscriptionStats>();
            }

            stats.State.SubscriptionsStats.Clear();

            // With no tree filter service registered, every Azure connection record is included;
            // otherwise only those the filter reports as assigned are included.
            var treeFilter = ServiceDirector.TryGetService<ITreeFilter>();

            var subscriptions = recordsDB.QueryTable<paAzureConnection>("Folders")
                .Where(c => treeFilter == null || treeFilter.IsExtensionConnectionAssigned(c));

            foreach (var subscription in subscriptions)
            {
                var id = subscription.GetPropertyData<string>("AzureSubscriptionID");
                var subscriptionStats = new AzureSubscriptionStats();
                var subscriptionClientsJson = subscription.GetPropertyData<string>("AzSubscriptionClientsStats");
                if (subscriptionClientsJson != null)
                {
                    // A JSON literal null yields a null list and the connection is skipped, while
                    // invalid JSON throws and ends the run in DoJob's catch.
                    var clientStats = JsonConvert.DeserializeObject<List<ClientStats>>(subscriptionClientsJson);
                    if (clientStats != null)
                    {
                        var name = subscription.GetPropertyData<string>("Name");
                        subscriptionStats.SubscriptionId = id;
                        subscriptionStats.SubscriptionName = name;
                        subscriptionStats.ClientStats = clientStats;
                        stats.State.SubscriptionsStats.Add(subscriptionStats);
                    }
                }
            }
        }

        /// <summary>
        /// Produces one entry per filtered connection, pairing its connection ID and subscription
        /// details with the names of its resource groups.
        /// </summary>
        private void UpdateAzureConnectionsStats()
        {
            if (connectionsStats == null)
            {
                return;
            }

            if (connectionsStats.State.ConnectionsStats == null)
            {
                connectionsStats.State.ConnectionsStats = new List<AzureConnectionStats>();
            }

            connectionsStats.State.ConnectionsStats.Clear();

            var treeFilter = ServiceDirector.TryGetService<ITreeFilter>();

            var subscriptions = recordsDB.QueryTable<paAzureConnection>("Folders")
                .Where(c => treeFilter == null || treeFilter.IsExtensionConnectionAssigned(c));

            foreach (var subscription in subscriptions)
            {
                // Resource group records store this Connection.ID, not the subscription ID, in
                // their ConnectionId property.
                var id = subscription.Connection.ID;

                var subscriptionId = subscription.GetPropertyData<string>("AzureSubscriptionID");
                var subscriptionName = subscription.GetPropertyData<string>("Name");

                // Runs a separate query of the Folders table for each connection; the ConnectionId
                // property is converted to text and compared ignoring case, so an ID stored with
                // different casing still matches.
                var groups = recordsDB.QueryTable<paAzureResourceGroup>("Folders")
                    .Where(rg => String.Equals(Convert.ToString(rg.GetProperty("ConnectionId")), id, StringComparison.OrdinalIgnoreCase));

                // ToList materializes the group query here, so a connection without groups gets an
                // empty list rather than being left out.
                var connectionStats = new AzureConnectionStats()
                {
                    ConnectionId = id,
                    SubscriptionId = subscriptionId,
                    SubscriptionName = subscriptionName,
                    ResourceGroups = groups.Select(g => g.sName).ToList()
                };

                connectionsStats.State.ConnectionsStats.Add(connectionStats);
            }
        }
    }
}
