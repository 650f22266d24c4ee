/*
 * Lets the user choose Azure collecting rules for the first selected data collector. It first
 * checks that a collector is selected and, unless the identity type is SystemAssignedMI, that
 * credentials are chosen. It then loads region and resource group data into a
 * CollectionRulesDialog behind a wait spinner and shows the dialog. On OK it replaces
 * _extensionsSettings.CollectingRulesSettings with a new settings object built from the dialog's
 * selections.
 */
using ZalriVio.Common.Enums;
using System.ComponentModel;
using paConsole.UI.AWS.CollectionRules.FolderTree;
using paConsole.UI.GoogleCloud;
using paConsole.UI.XenDesktop;
using paCommon.Core;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using paConsole.UI.AWS.CollectionRules.Providers;

namespace paConsole.UI.AWS
{
    public partial class CloudSettingsDialog : ExtensionSettingsDialog
    {
        private async Task getAvailableResourceGroups()
        {
            // Only the first selected collector is used, even when several are selected.
            var connectionSetup = _dataCollectorsList.GetSelectedItems(false).FirstOrDefault();
            if (connectionSetup == null)
            {
                _messageBoxProvider.ShowValidationError("Please add at least one data collector to be able to get the list of available Resource Groups.");
                return;
            }

            var azureIdentityType = (AzureIdentityType)_azureIdentityCb.SelectedItem;
            var extensionsKeys = getCredentials(azureIdentityType);
            // The empty-credentials check is skipped for SystemAssignedMI, so that type may go on
            // with an empty key list.
            if (azureIdentityType != AzureIdentityType.SystemAssignedMI && !extensionsKeys.Any())
            {
                _messageBoxProvider.ShowValidationError("Please select at least one Credentials item to be able to get the list of available Resource Groups.");
                return;
            }

            // The organization's collecting rules mode decides which loading path RefreshDataAsync
            // takes inside the dialog.
            var dialog = new CollectionRulesDialog(_azureDataProvider, new DebounceActionProvider(700), _organizationSettingsComponent.OrganizationSettings.AzureCollectingRulesMode);

            try
            {
                // No password is passed. A failed refresh shows its message, and the dialog is
                // never displayed.
                var (canRefreshData, errorMessage) = await _waitSpinnerProvider.RunAsync(() => dialog.RefreshDataAsync(connectionSetup, null, extensionsKeys));

                if (!canRefreshData)
                {
                    _messageBoxProvider.ShowValidationError(errorMessage);
                    return;
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Fresh collections are built here, so the previous rules are replaced as a
                    // whole and never merged with the new ones.
                    var azureCollectingRulesSettings = new AzureCollectingRulesSettings
                    {
                        Regions = new KeyedConfigurationCollection<AzureCollectingRulesRegion>(),
                        IncludedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>(),
                        ExcludedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>()
                    };

                    dialog.SelectedRegions.ForEach(ri => azureCollectingRulesSettings.Regions.Add(new AzureCollectingRulesRegion(ri.Name, ri.DisplayName)));
                    azureCollectingRulesSettings.WildcardFilter = dialog.WildcardFilter;
                    azureCollectingRulesSettings.SelectedAllRegions = dialog.SelectedAllRegions;
                    dialog.ExcludedResourceGroupPaths.ForEach(p => azureCollectingRulesSettings.ExcludedResourceGroups.Add(new AzureCollectingRulesExcludedResourceGroupPath(p)));
                    // Included paths use the same path item type as excluded ones, each wrapping
                    // one path string.
                    dialog.IncludedResourceGroupPaths.ForEach(p => azureCollectingRulesSettings.IncludedResourceGroups.Add(new AzureCollectingRulesExcludedResourceGroupPath(p)));

                    // Reached only on OK. Cancel or close leaves the earlier settings untouched.
                    _extensionsSettings.CollectingRulesSettings = azureCollectingRulesSettings;
                }
            }
            finally
            {
                // Runs on every exit, including the early return after a failed refresh and any
                // exception thrown while loading or showing the dialog.
                dialog?.Dispose();
            }

        }
    }
}
