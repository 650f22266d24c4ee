/*
 * Describes a Resource Graph source for one subscription that covers compute VMs, Azure Stack HCI
 * VMs and disks from the Resources table, with optional resource group limits. The constructor
 * fixes the namespace list and turns a null group list into an empty one, so ResourceGroups is
 * never null.
 */
using App;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachinesAndDisksSourceItem : BaseSourceItem, IResourceGraphSourceItem
    {
        private readonly string[] _namespaces;
        private readonly string _tablename = "Resources";
        private readonly string[] _resourceGroups;
        public VirtualMachinesAndDisksSourceItem(string subscriptionId, string[] resourceGroups = null) : base(subscriptionId)
        {
            _namespaces = new string[] { "microsoft.compute/virtualmachines", "microsoft.azurestackhci/virtualmachines", "microsoft.compute/disks" };
            _resourceGroups = resourceGroups ?? new string[] { };
        }

        public override AzureDataType DataType => AzureDataType.VirtualMachineAndDisk;

        public override string Id => PathHelpers.Combine(new string[] { ParentId, "providers/Microsoft.ResourceGraph/resources" });

        public override string ParentId
        {
            get
            {
                return string.Empty; // This is the top-level item in the hierarchy
            }
        }

        public string[] Namespaces => _namespaces;

        public string Tablename => _tablename;

        public string[] ResourceGroups => _resourceGroups;

        /// <summary>
        /// Resource groups are not part of this key, so items for one subscription with different
        /// groups share the same key part.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName()
        {
            return SubscriptionId;
        }
    }
}
