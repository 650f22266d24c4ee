/*
 * Describes where to fetch the applications of one Azure Virtual Desktop application group. It
 * holds the group's subscription, resource group and naming details, and builds a resource path
 * and a key from them. The subscription and resource group go to the base class; the other values
 * are only stored here.
 */
using App;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Models.AzureApplications
{
    public class ApplicationsSourceItem : BaseResourceSourceItem
    {
        public ApplicationsSourceItem(string subscriptionId, string subscriptionName, string resourceGroupName, string applicationGroupId, string applicationGroupName, string hostPoolName, string workspaceName, string location)
            : base(subscriptionId, resourceGroupName)
        {
            SubscriptionName = subscriptionName;
            ApplicationGroupId = applicationGroupId;
            ApplicationGroupName = applicationGroupName;
            HostPoolName = hostPoolName;
            WorkspaceName = workspaceName;
            Location = location;
        }

        public override AzureDataType DataType => AzureDataType.Application;
        public string SubscriptionName { get; }
        public string ApplicationGroupId { get; }
        public string ApplicationGroupName { get; }
        public string HostPoolName { get; }
        public string WorkspaceName { get; }
        public string Location { get; }
        /// <summary>
        /// The applications path is the group path from ParentId with an applications segment
        /// added, so both depend on the same three values.
        /// </summary>
        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "applications" });
        public override string ParentId => PathHelpers.JoinPaths(new string[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName, "providers/Microsoft.DesktopVirtualization/applicationGroups", ApplicationGroupName });

        /// <summary>
        /// Subscription, resource group and group name are concatenated with no separator;
        /// location, host pool, workspace and the other stored values do not affect the key.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() => $"{SubscriptionId}{ResourceGroupName}{ApplicationGroupName}";
    }
}
