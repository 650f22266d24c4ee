/*
 * Carries four optional bandwidth cost amounts for a resource, split into inter-continental,
 * inter-region, and global routing ingress and egress traffic, plus one currency that applies to
 * all four.
 */
using AzureCloud.API.Models.Costs.CostSourceItems;

namespace AzureCloud.API.Models.Costs;

public class ResourceNetworkCostDataItem
{
    /// <summary>
    /// Nullable so that an amount never set stays null and can be told apart from a real cost of 0;
    /// a new item has all four amounts null and no currency.
    /// </summary>
    private decimal? interContinentalBandwidthCost;
    private decimal? interRegionBandwidthCost;
    private decimal? globalNetworkRoutingBandwidthIngressCost;
    private decimal? globalNetworkRoutingBandwidthEgressCost;
    private string currency;

    public ResourceNetworkCostDataItem()
    {
    }

    public decimal? InterContinentalBandwidthCost
    {
        get => interContinentalBandwidthCost;
        set => interContinentalBandwidthCost = value;
    }

    public decimal? InterRegionBandwidthCost
    {
        get => interRegionBandwidthCost;
        set => interRegionBandwidthCost = value;
    }

    public decimal? GlobalNetworkRoutingBandwidthIngressCost
    {
        get => globalNetworkRoutingBandwidthIngressCost;
        set => globalNetworkRoutingBandwidthIngressCost = value;
    }

    public decimal? GlobalNetworkRoutingBandwidthEgressCost
    {
        get => globalNetworkRoutingBandwidthEgressCost;
        set => globalNetworkRoutingBandwidthEgressCost = value;
    }

    public string Currency
    {
        get => currency;
        set => currency = value;
    }
}
