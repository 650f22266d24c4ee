/*
 * Immutable record tying a delivery group's id and name to its site id; all three values are set
 * once in the constructor and exposed through get-only properties.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs
{
    public class CitrixDeliveryGroupInfo
    {
        public CitrixDeliveryGroupInfo
            (
            string siteId,
            string deliveryGroupId,
            string deliveryGroupName
            )
        {
            SiteId = siteId;
            DeliveryGroupId = deliveryGroupId;
            DeliveryGroupName = deliveryGroupName;
        }

        public string SiteId { get; }
        public string DeliveryGroupId { get; }
        public string DeliveryGroupName { get; }
    }
}
