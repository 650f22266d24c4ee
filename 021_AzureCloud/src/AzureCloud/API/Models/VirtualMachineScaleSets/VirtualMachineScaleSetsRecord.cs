/*
 * Models one scale set record whose Id is normalized every time it is set, so ResourceGroupName,
 * worked out from Id on each read, uses the normalized form.
 */
using AzureCloud.API.Utils;
using System;

namespace AzureCloud.API.Models.VirtualMachineScaleSets
{
    public class VirtualMachineScaleSetsRecord : IAzureResourceGraphBaseItem
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = AzureStringUtils.NormalizeAzureString(value); }
        }
        /// <summary>
        /// Type is a fixed constant and cannot be set.
        /// </summary>
        public string Type => "VirtualMachineScaleSets";
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string ResourceGroupName => AzureStringUtils.ExtractResourceGroupNameFromAzureId(Id);
    }
}
