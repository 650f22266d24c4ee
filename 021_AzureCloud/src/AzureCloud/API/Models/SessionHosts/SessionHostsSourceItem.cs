/*
 * Describes the session host listing under one host pool as a source item, placed by its
 * subscription, resource group and host pool name. Its path nests sessionHosts beneath that pool.
 */
namespace AzureCloud.API.Models.SessionHosts
{
    public class SessionHostsSourceItem : Models.QueryItems.BaseResourceSourceItem
    {
        private readonly string _hostPoolName;

        public SessionHostsSourceItem(string subscriptionId, string resourceGroupName, string hostPoolName) : base(subscriptionId, resourceGroupName)
        {
            _hostPoolName = hostPoolName;
        }

        public override AzureDataType DataType => AzureDataType.SessionHosts;

        public string HostPoolName => _hostPoolName;

        public override string Id => App.PathHelpers.JoinPaths(new[] { ParentId, "sessionHosts" });

        public override string ParentId => App.PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName, "providers/Microsoft.DesktopVirtualization/hostPools", HostPoolName });

        /// <summary>
        /// Concatenates the three identifying values in the same order they appear in the pool
        /// path.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() => SubscriptionId + ResourceGroupName + HostPoolName;
    }
}
