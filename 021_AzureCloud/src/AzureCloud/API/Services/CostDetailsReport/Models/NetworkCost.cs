using System.Collections.Generic;

namespace AzureCloud.API.Services.CostDetailsReport.Models
{
    /// <summary>
    /// Network Cost Data
    /// </summary>
    public class NetworkCostData
    {
        /// <summary>
        /// Network Cost Resource Group level
        /// </summary>
        public List<ResourceNetworkCostData> ResourceGroups { get; set; }

        /// <summary>
        /// Network Cost Resource level
        /// </summary>
        public List<ResourceNetworkCostData> Machines { get; set; }
    }

    /// <summary>
    /// Resource network cost Data
    /// </summary>
    public class ResourceNetworkCostData
    {
        /// <summary>
        /// The resource id
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// The bandwidth inter-continental cost
        /// </summary>
        public decimal? InterContinentalBandwidthCost { get; set; }

        /// <summary>
        /// The bandwidth inter-region cost
        /// </summary>
        public decimal? InterRegionBandwidthCost { get; set; }

        /// <summary>
        /// Global network routing bandwidth ingress cost
        /// </summary>
        public decimal? GlobalNetworkRoutingBandwidthIngressCost { get; set; }

        /// <summary>
        /// Global network routing bandwidth egress cost
        /// </summary>
        public decimal? GlobalNetworkRoutingBandwidthEgressCost { get; set; }

        /// <summary>
        /// The currency
        /// </summary>
        public string Currency { get; set; }
    }
}
