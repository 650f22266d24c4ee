/*
 * Describes the query for DesktopVirtualization workspaces in one resource group of a
 * subscription.
 */
using App;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Models.Workspaces
{
    public class WorkspacesSourceItem : BaseResourceSourceItem
    {
        public WorkspacesSourceItem(string subscriptionId, string resourceGroupName) : base(subscriptionId, resourceGroupName)
        {
        }

        public override AzureDataType DataType => AzureDataType.Workspaces;
        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "providers/Microsoft.DesktopVirtualization/workspaces" });
        /// <summary>
        /// The path is built from the segments subscriptions, SubscriptionId, resourceGroups and
        /// ResourceGroupName joined by PathHelpers.JoinPaths; Id appends the workspaces provider
        /// path to it.
        /// </summary>
        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions"
                                                                    , SubscriptionId
                                                                    , "resourceGroups"
                                                                    , ResourceGroupName });

        protected override string GetKeyPartWithoutTypeName()
        {
            // GetKey appends the type name, so items of other types for the same subscription and
            // group get distinct keys.
            return SubscriptionId + ResourceGroupName;
        }
    }
}
