using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudConnector = ObviNex.API.Model.CloudConnector;

namespace Monitoring
{
    /// <summary>
    /// The collector's cloud connector lookup: the platform client's connectors keyed by name
    /// (their FQDN), filled by the first request; later requests get the same connectors.
    /// </summary>
    internal class SnapshotBuilder : ICloudConnectorCache
    {
        private readonly CloudPlatformClient platformClient;
        private readonly object loadLock = new object();
        private Task<Dictionary<string, CloudConnector>> load;

        /// <summary>
        /// The breakdown settings do not narrow the connectors, which belong to the whole customer.
        /// </summary>
        public SnapshotBuilder(CloudPlatformClient platformClient, BreakdownSettings breakdownSettings)
        {
            this.platformClient = platformClient;
        }

        public bool IsReady => load != null && load.Status == TaskStatus.RanToCompletion;

        public bool IsLoading => load != null && !load.IsCompleted;

        /// <summary>
        /// A failed load is not kept, so the next request loads again.
        /// </summary>
        public Task<Dictionary<string, CloudConnector>> GetCloudConnectorsByNameAsync(IHttpCallDecorator decorator)
        {
            lock (loadLock)
            {
                if (load == null || load.IsFaulted || load.IsCanceled)
                {
                    load = LoadAsync(decorator);
                }
                return load;
            }
        }

        private async Task<Dictionary<string, CloudConnector>> LoadAsync(IHttpCallDecorator decorator)
        {
            var connectors = await platformClient.GetCloudConnectorsAsync(decorator).ConfigureAwait(false);
            return connectors.GroupBy(c => c.fqdn ?? string.Empty, System.StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), System.StringComparer.OrdinalIgnoreCase);
        }
    }
}
