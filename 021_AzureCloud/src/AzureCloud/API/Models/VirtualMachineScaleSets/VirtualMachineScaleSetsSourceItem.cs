/*
 * Addresses the virtual machine scale sets of one whole subscription. ParentId is the subscription
 * path, Id adds the Compute scale set provider path, and the key depends only on the subscription
 * id.
 */
using App;
using Newtonsoft.Json.Linq;

namespace AzureCloud.API.Models.VirtualMachineScaleSets
{
    public class VirtualMachineScaleSetsSourceItem : BaseSourceItem
    {
        /// <summary>
        /// Fixed type, returned by DataType.
        /// </summary>
        private readonly AzureDataType _dataType = AzureDataType.VirtualMachineScaleSets;

        public VirtualMachineScaleSetsSourceItem(string subscriptionId) : base(subscriptionId)
        {
        }

        public override AzureDataType DataType => _dataType;

        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, $"providers/Microsoft.Compute/virtualMachineScaleSets" });

        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId });

        protected override string GetKeyPartWithoutTypeName() =>
            SubscriptionId;
    }
}
