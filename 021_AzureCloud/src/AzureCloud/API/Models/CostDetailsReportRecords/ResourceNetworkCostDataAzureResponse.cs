/*
 * Carries one resource's network cost figures: an identifier, four nullable bandwidth costs and a
 * currency string, each kept exactly as set, with no checks and no conversion between them.
 */
namespace AzureCloud.API.Models.CostDetailsReportRecords
{
    public class ResourceNetworkCostDataAzureResponse
    {
        /// <summary>
        /// Free-form string; nothing here checks that it is set or unique, so a record may hold a
        /// null identifier.
        /// </summary>
        private string resourceId;

        /// <summary>
        /// Nullable, so a cost that was never given stays null instead of becoming 0, letting
        /// readers tell a missing figure from a real zero; the three cost fields below work the
        /// same way.
        /// </summary>
        private decimal? interContinentalBandwidthCost;

        private decimal? interRegionBandwidthCost;

        private decimal? globalNetworkRoutingBandwidthIngressCost;

        private decimal? globalNetworkRoutingBandwidthEgressCost;

        /// <summary>
        /// Kept apart from the amounts and never applied to them, so readers must pair it with the
        /// costs themselves.
        /// </summary>
        private string currency;

        // Constructors
        public ResourceNetworkCostDataAzureResponse()
        {
        }

        // Properties
        public string ResourceId
        {
            get
            {
                return resourceId;
            }
            set
            {
                resourceId = value;
            }
        }

        public decimal? InterContinentalBandwidthCost
        {
            get
            {
                return interContinentalBandwidthCost;
            }
            set
            {
                interContinentalBandwidthCost = value;
            }
        }

        public decimal? InterRegionBandwidthCost
        {
            get
            {
                return interRegionBandwidthCost;
            }
            set
            {
                interRegionBandwidthCost = value;
            }
        }

        public decimal? GlobalNetworkRoutingBandwidthIngressCost
        {
            get
            {
                return globalNetworkRoutingBandwidthIngressCost;
            }
            set
            {
                globalNetworkRoutingBandwidthIngressCost = value;
            }
        }

        public decimal? GlobalNetworkRoutingBandwidthEgressCost
        {
            get
            {
                return globalNetworkRoutingBandwidthEgressCost;
            }
            set
            {
                globalNetworkRoutingBandwidthEgressCost = value;
            }
        }

        public string Currency
        {
            get
            {
                return currency;
            }
            set
            {
                currency = value;
            }
        }
    }
}
