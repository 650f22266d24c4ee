/*
 * Describes a query source for the host pools in one subscription and resource group. It builds
 * its resource path from those two values and exposes the subscription name alongside the
 * identifiers held by the base class.
 */
using App;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Models.HostPools
{
    public class HostPoolsSourceItem : BaseResourceSourceItem
    {
        private readonly string _subscriptionName;

        public HostPoolsSourceItem(string subscriptionId, string subscriptionName, string resourceGroupName)
            : base(subscriptionId, resourceGroupName)
        {
            _subscriptionName = subscriptionName;
        }

        public override AzureDataType DataType => AzureDataType.HostPools;

        public string SubscriptionName => _subscriptionName;

        /// <summary>
        /// Appends the host pools provider segment to the ParentId path.
        /// </summary>
        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "providers/Microsoft.DesktopVirtualization/hostPools" });

        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName });

        protected override string GetKeyPartWithoutTypeName()
        {
            // Joins the two ids with no separator, and the subscription name has no part in the
            // key.
            return SubscriptionId + ResourceGroupName;
        }
    }
}
