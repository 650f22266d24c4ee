/*
 * Holds only the SKU name used by scale set VM records.
 */
namespace AzureCloud.API.Models.VirtualMachineScalesSetVMs
{
    public class SKU
    {
        public string Name { get; set; }
    }
}
