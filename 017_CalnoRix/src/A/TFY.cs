/*
 * Builds folder paths for Azure machines. N returns the lowercased organization, then
 * Constants.LFY.N, then the subscription. After the subscription comes either the Azure Virtual
 * Desktop folder with the host pool name, or the resource group location and name. S returns only
 * the part after the subscription.
 */
using System.IO;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using AzureMachineDetails = CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails;

namespace A
{
    internal class TFY : QFY<AzureMachineDetails>
    {
        public TFY(string orgName) : base(orgName)
        {
        }

        public override string N(AzureMachineDetails azureMachineDetails)
        {
            // The single-argument form takes the AVD choice from the record, while the overload
            // lets the caller choose it.
            return N(azureMachineDetails, azureMachineDetails.IsAvdMachine);
        }

        public string N(AzureMachineDetails azureMachineDetails, bool isAvdMachine)
        {
            string folderPathPortion;

            if (isAvdMachine)
            {
                // Path.Combine throws on a null segment, so the subscription, host pool and
                // resource group fields used here must be set.
                folderPathPortion = Path.Combine
                (
                    azureMachineDetails.SubscriptionName,
                    Constants.AzureFolders.AzureVirtualDesktop,
                    azureMachineDetails.AvdHostPoolName
                );
            }
            else
            {
                folderPathPortion = Path.Combine
                (
                    azureMachineDetails.SubscriptionName,
                    azureMachineDetails.ResourceGroupLocation,
                    azureMachineDetails.ResourceGroupName
                );
            }

            // For example, for a non-AVD machine, org "org1", subscription "Sub", location
            // "eastus" and group "Rg" give "org1\<LFY.N>\Sub\eastus\Rg" on Windows. Trailing
            // backslashes are trimmed.
            return ($"{_orgNameLowerCase}\\{Constants.LFY.N}\\{folderPathPortion}").TrimEnd('\\');
        }

        public string S(AzureMachineDetails azureMachineDetails, bool isAvdMachine)
        {
            string text;

            if (isAvdMachine)
            {
                text = Path.Combine
                (
                    Constants.AzureFolders.AzureVirtualDesktop,
                    azureMachineDetails.AvdHostPoolName
                );
            }
            else
            {
                text = Path.Combine
                (
                    azureMachineDetails.ResourceGroupLocation,
                    azureMachineDetails.ResourceGroupName
                );
            }

            return text;
        }
    }
}
