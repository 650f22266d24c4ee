/*
 * Describes where the application groups of one subscription and resource group are listed, with
 * resource paths built from the constructor's identifiers. ParentId joins the subscription and
 * resource group segments through App.PathHelpers.Combine. Id then appends the
 * Microsoft.DesktopVirtualization applicationGroups provider path to that parent, so both paths
 * depend only on the subscription ID and resource group name.
 */
namespace AzureCloud.API.Models.ApplicationGroups
{
    public class ApplicationGroupsSourceItem : AzureCloud.API.Models.QueryItems.BaseResourceSourceItem
    {
        private readonly string mSubscriptionName;

        public ApplicationGroupsSourceItem(string subscriptionId, string subscriptionName, string resourceGroupName)
            : base(subscriptionId, resourceGroupName)
        {
            mSubscriptionName = subscriptionName;
        }

        public override AzureDataType DataType
        {
            get { return AzureDataType.ApplicationGroups; }
        }

        public string SubscriptionName
        {
            get
            {
                return mSubscriptionName;
            }
        }

        public override string Id
        {
            get
            {
                return App.PathHelpers.Combine(new string[] { ParentId, "providers/Microsoft.DesktopVirtualization/applicationGroups" });
            }
        }

        public override string ParentId
        {
            get
            {
                return App.PathHelpers.Combine(new string[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName });
            }
        }

        /// <summary>
        /// The subscription ID and resource group name are joined with no separator, so "sub1" and
        /// "rg1" give "sub1rg1"; the subscription name plays no part in the key.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName()
        {
            return SubscriptionId + ResourceGroupName;
        }
    }
}
