/*
 * Names the metrics source of one resource in a subscription. The resource id is fixed at
 * construction, serves as ParentId and is the base of Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;

namespace AzureCloud.API.Models.Metrics
{
    public class MetricsSourceItem : BaseSourceItem
    {
        private readonly string _resourceId;

        public MetricsSourceItem(string subscriptionId, string resourceId)
            : base(subscriptionId)
        {
            _resourceId = resourceId;
        }

        // Azure resource type
        public override AzureDataType DataType => AzureDataType.Metrics;

        public string ResourceId => _resourceId;

        /// <summary>
        /// Id is ParentId with the metrics provider segment appended by App.PathHelpers.Combine.
        /// </summary>
        public override string Id => App.PathHelpers.Combine(new[] { ParentId, "providers/microsoft.insights/metrics" });
        public override string ParentId => ResourceId;

        protected override string GetKeyPartWithoutTypeName()
        {
            // Concatenates with no separator, so subscription "s1" and resource id "/r1" give
            // "s1/r1".
            return SubscriptionId + ResourceId;
        }
    }
}
