/*
 * Addresses the virtual machines inside one scale set. ParentId is the scale set's path within its
 * resource group, Id appends virtualMachines to it, and the key combines the subscription,
 * resource group and scale set name.
 */
using App;
using AzureCloud.API.Models.QueryItems;
using Newtonsoft.Json.Linq;

namespace AzureCloud.API.Models.VirtualMachineScalesSetVMs
{
    public class VirtualMachineScaleSetsVMsSourceItem : BaseResourceSourceItem
    {
        private readonly string _scaleSetName;

        public VirtualMachineScaleSetsVMsSourceItem(string subscriptionId, string resourceGroupName, string scaleSetName) : base(subscriptionId, resourceGroupName)
        {
            _scaleSetName = scaleSetName;
        }

        public override AzureDataType DataType => AzureDataType.VirtualMachineScaleSetsVMs;

        public string ScaleSetName => _scaleSetName;

        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, "virtualMachines" });

        /// <summary>
        /// Example: sub1, rg1 and ss1 yield the segments subscriptions, sub1, resourceGroups, rg1,
        /// the Compute scale set provider path and ss1, joined in that order.
        /// </summary>
        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName, $"providers/Microsoft.Compute/virtualMachineScaleSets", ScaleSetName });

        protected override string GetKeyPartWithoutTypeName() =>
            SubscriptionId + ResourceGroupName + ScaleSetName;
    }
}
