/*
 * Models one VM in a scale set as a flat record: Id is normalized when set, Type is fixed, and the
 * record carries SKU, tags, properties and cost data.
 */
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Utils;
using System;

namespace AzureCloud.API.Models.VirtualMachineScalesSetVMs
{
    public class VirtualMachineScalesSetsVMsRecord : IAzureResourceGraphBaseItem
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = AzureStringUtils.NormalizeAzureString(value); }
        }
        /// <summary>
        /// This type string differs from the scale set record's by its VMs suffix.
        /// </summary>
        public string Type => "VirtualMachineScaleSetsVMs";
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string InstanceId { get; set; }
        public Properties Properties { get; set; }
        /// <summary>
        /// Tags are typed as object, so any shape of value can be held.
        /// </summary>
        public object Tags { get; set; }
        public SKU Sku { get; set; }
        public CostRecord CostData { get; set; }
        /// <summary>
        /// Holds the previous month's costs, next to the current costs in CostData.
        /// </summary>
        public CostRecord CostDataLastMonth { get; set; }
    }
}
