namespace CalnoRix.ZalriVio.Azure.Models
{
    /// <summary>
    /// An Azure virtual machine as the collectors name it. A machine of Azure Stack HCI has this
    /// resource provider in its resource id (the same provider the Azure collectors read such
    /// machines from, "microsoft.azurestackhci/virtualmachines").
    /// </summary>
    public class AzureVirtualMachineRecord
    {
        public const string AzureStackHciResourceProviderName = "Microsoft.AzureStackHCI";
    }
}
