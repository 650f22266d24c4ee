/*
 * Describes the resource-health availability statuses of one subscription as a source item. It
 * builds its path and key from the subscription like the geo-region item does, but replaces the
 * default timeout with five minutes.
 */
using System;
using App;

namespace AzureCloud.API.Models.Health
{
    public class HealthSourceItem : BaseSourceItem
    {
        public HealthSourceItem(string subscriptionId)
            : base(subscriptionId)
        {
        }

        public override AzureDataType DataType => AzureDataType.Health;

        /// <summary>
        /// Fixed at five minutes for every instance, whatever DefaultTimeout the base returns.
        /// </summary>
        public override TimeSpan DefaultTimeout => TimeSpan.FromMinutes(5);

        /// <summary>
        /// Unlike the geo-region item's path, this provider segment has no leading slash.
        /// </summary>
        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "providers/Microsoft.ResourceHealth/availabilityStatuses" });

        public override string ParentId => PathHelpers.JoinPaths(new string[] { "subscriptions", SubscriptionId });

        protected override string GetKeyPartWithoutTypeName()
        {
            return SubscriptionId;
        }
    }
}
