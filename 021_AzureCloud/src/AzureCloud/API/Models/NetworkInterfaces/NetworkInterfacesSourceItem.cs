/*
 * Describes the network interface listing for one subscription as a source item, building its
 * Azure Resource Manager path from the subscription id.
 */
namespace AzureCloud.API.Models.NetworkInterfaces
{
    public class NetworkInterfacesSourceItem : BaseSourceItem
    {
        public NetworkInterfacesSourceItem(string subscriptionId) : base(subscriptionId)
        {
        }

        public override AzureDataType DataType => AzureDataType.NetworkInterfaces;

        public override string Id => App.PathHelpers.JoinPaths(new[] { ParentId, "providers/Microsoft.Network/networkInterfaces" });

        public override string ParentId => App.PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId });

        /// <summary>
        /// The subscription id alone identifies these items.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() => SubscriptionId;
    }
}
