/*
 * Describes a query source for the locations of one subscription, taking its path and key from the
 * subscription id alone.
 */
using App;

namespace AzureCloud.API.Models.Locations
{
    public class LocationsSourceItem : BaseSourceItem
    {
        private readonly AzureDataType AzureDataType = AzureDataType.Location;

        public LocationsSourceItem(string subscriptionId) : base(subscriptionId)
        {
        }

        public override AzureDataType DataType => AzureDataType;

        /// <summary>
        /// Appends the locations segment to the subscription path, passing it to JoinPaths with its
        /// leading slash.
        /// </summary>
        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "/locations" });

        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId });

        protected override string GetKeyPartWithoutTypeName()
        {
            return SubscriptionId;
        }
    }
}
