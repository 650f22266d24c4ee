/*
 * Describes where to fetch the desktops of one Azure Virtual Desktop application group, built only
 * from a subscription, resource group and group name; its path is the group path with a desktops
 * segment added.
 */
using App;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Models.AzureDesktops
{
    public class DesktopsSourceItem : BaseResourceSourceItem
    {
        public DesktopsSourceItem(string subscriptionId, string resourceGroupName, string applicationGroupName)
            : base(subscriptionId, resourceGroupName) => ApplicationGroupName = applicationGroupName;

        public override AzureDataType DataType => AzureDataType.AzureBaseDesktops;
        public string ApplicationGroupName { get; }
        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "desktops" });
        public override string ParentId => PathHelpers.JoinPaths(new string[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName, "providers/Microsoft.DesktopVirtualization/applicationGroups/", ApplicationGroupName });

        /// <summary>
        /// Concatenated without a separator from the same three values as the applications item, so
        /// both give the same key part for one group.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() => $"{SubscriptionId}{ResourceGroupName}{ApplicationGroupName}";
    }
}
