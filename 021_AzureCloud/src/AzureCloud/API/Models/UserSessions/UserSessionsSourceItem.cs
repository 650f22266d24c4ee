/*
 * Addresses the user sessions list of one desktop virtualization host pool in a resource group.
 * The host pool path forms ParentId, Id appends userSessions to it, and the key joins the
 * subscription, resource group and host pool name.
 */
using App;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Models.UserSessions
{
    public class UserSessionsSourceItem : BaseResourceSourceItem
    {
        private readonly string _hostPoolName;

        public UserSessionsSourceItem(string subscriptionId, string resourceGroupName, string hostPoolName) : base(subscriptionId, resourceGroupName)
        {
            _hostPoolName = hostPoolName;
        }

        public override AzureDataType DataType => AzureDataType.UserSessions;

        public string HostPoolName => _hostPoolName;

        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "userSessions" });

        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName, "providers/Microsoft.DesktopVirtualization/hostPools/", HostPoolName });

        /// <summary>
        /// The three parts are concatenated with no separator.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() =>
            SubscriptionId + ResourceGroupName + HostPoolName;
    }
}
