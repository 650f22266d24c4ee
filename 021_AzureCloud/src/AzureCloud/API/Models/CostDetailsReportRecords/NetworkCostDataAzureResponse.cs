using AzureCloud.API.Models.Costs;
using AzureCloud.API.Services.CostDetailsReport.Models;
using System.Collections.Generic;
using System.Linq;

namespace AzureCloud.API.Models.CostDetailsReportRecords
{
	/// <summary>
	/// Represents a network Cost Data Azure info for a subscription
	/// </summary>
	public class NetworkCostDataAzureResponse : AzureResponse
	{
		/// <summary>
		/// Constructor of the <see cref="NetworkCostDataAzureResponse"/> class.
		/// </summary>
		public NetworkCostDataAzureResponse(string subscriptionId, List<ResourceNetworkCostData> resourceGroups, List<ResourceNetworkCostData> machines)
		{
			// One stored response per subscription, so a later response for the same subscription
			// gets the same Id. For example, "abc" gives "NetworkCostDataAzureResponse_abc".
			Id = "NetworkCostDataAzureResponse_" + subscriptionId;
			SubscriptionId = subscriptionId;
			// Order is kept and an empty list gives an empty list. A null list throws
			// ArgumentNullException from Select.
			ResourceGroups = resourceGroups.Select(networkCostData => MapToResourceNetworkCostDataItem(networkCostData)).ToList();
			Machines = machines.Select(networkCostData => MapToResourceNetworkCostDataItem(networkCostData)).ToList();
		}

		/// <summary>
		/// Unique identifier of the Azure Response which is used to persist it in DB.
		/// It is built from the subscription Id.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// The subscription Id for which we retrieved the info
		/// </summary>
		public string SubscriptionId { get; private set; }

		/// <summary>
		/// The Cost Data for every Resource Group
		/// </summary>
		public List<ResourceNetworkCostDataAzureResponse> ResourceGroups { get; set; }

		/// <summary>
		/// The Cost Data for every Machine
		/// </summary>
		public List<ResourceNetworkCostDataAzureResponse> Machines { get; set; }

		/// <summary>
		/// Returns a list of <see cref="AzureBaseDataItem"/>s contained by this instance.
		/// It is used to build e.g. MOFs and to store data in DB. 
		/// </summary>
		/// <returns>The list of <see cref="AzureBaseDataItem"/>s contained by this instance</returns>
		public override IReadOnlyCollection<AzureBaseDataItem> GetItems()
		{
			// All resource groups and machines go into one item, so this always returns exactly
			// one entry.
			var networkCostDataItem = new NetworkCostDataItem(this);
			return new List<AzureBaseDataItem> { networkCostDataItem };
		}

		/// <summary>
		/// ResourceId is kept here because the item built later uses it as the dictionary key.
		/// </summary>
		private ResourceNetworkCostDataAzureResponse MapToResourceNetworkCostDataItem(ResourceNetworkCostData networkCostData)
		{
			return new ResourceNetworkCostDataAzureResponse
			{
				ResourceId = networkCostData.ResourceId,
				InterContinentalBandwidthCost = networkCostData.InterContinentalBandwidthCost,
				InterRegionBandwidthCost = networkCostData.InterRegionBandwidthCost,
				GlobalNetworkRoutingBandwidthIngressCost = networkCostData.GlobalNetworkRoutingBandwidthIngressCost,
				GlobalNetworkRoutingBandwidthEgressCost = networkCostData.GlobalNetworkRoutingBandwidthEgressCost,
				Currency = networkCostData.Currency
			};
		}
	}
}
