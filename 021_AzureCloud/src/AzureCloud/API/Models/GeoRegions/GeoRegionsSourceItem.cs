/*
 * Describes the Microsoft.Web geo-region list for one subscription as a source item. Its Id joins
 * the subscription path in ParentId with the provider path, and its data type is fixed to
 * GeoRegion.
 */
using App;

namespace AzureCloud.API.Models.GeoRegions
{
    public class GeoRegionsSourceItem : BaseSourceItem
    {
        public GeoRegionsSourceItem(string subscriptionId)
            : base(subscriptionId)
        {
        }

        private readonly AzureDataType _dataType = AzureDataType.GeoRegion;

        public override AzureDataType DataType => _dataType;

        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "/providers/Microsoft.Web/geoRegions" });

        public override string ParentId => PathHelpers.JoinPaths(new string[] { "subscriptions", SubscriptionId });

        /// <summary>
        /// Only the subscription id is returned, so two items for the same subscription give equal
        /// key parts.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName()
        {
            return SubscriptionId;
        }
    }
}
