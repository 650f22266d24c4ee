/*
 * Loads Azure regions and resource groups for one connection and pre-selects them from that
 * connection's saved collecting rules. RefreshDataAsync picks one of two loaders from the mode
 * flags, and both fetch connection info through _azureDataProvider. Each loader builds the region
 * list sorted by display name and works out the selected regions. It copies the saved wildcard
 * filter and the included and excluded paths into fields, then fills the controls. Regions-only
 * mode hides the resource group UI and keeps an empty resource group list. Resource-groups mode
 * fails when none come back, and otherwise fills the wildcard filter and the tree.
 * RefreshDataAsync must run before the dialog is shown, so the controls hold data.
 */
using ZalriVio.Common.Enums;
using paConsole.UI.DTD.WPF.Grid.FolderTree.Azure;
using paConsole.UI.AWS.CollectionRules.FolderTree;
using paConsole.UI.AWS.CollectionRules.Models;
using paConsole.UI.AWS.CollectionRules.Providers;
using paConsole.UI.Hypervisors;
using paConsole.UI.XenDesktop;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.AWS
{
    public partial class CollectionRulesDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        // What RefreshDataAsync loads: the offered regions and the selected ones, the resource
        // groups, and the saved wildcard filter, all-regions choice and included/excluded paths.
        private List<RegionDataItem> _regions;
        private List<RegionDataItem> _selectedRegions;
        /// <summary>
        /// Empty in regions-only mode; a read-only list of every returned group in resource-groups
        /// mode.
        /// </summary>
        private IReadOnlyList<ResourceGroupDataItem> _resourceGroupData;
        private string _wildcardFilter;
        private bool _selectedAllRegions;
        private List<string> _excludedResourceGroupPaths;
        private List<string> _includedResourceGroupPaths;

        /// <summary>
        /// Resource-groups mode is checked first, so it wins if both flags are set. With neither
        /// flag set, it fails without touching any controls. Callers may pass a null password.
        /// </summary>
        public async Task<(bool CanRefreshData, string ErrorMessage)> RefreshDataAsync(HypervisorConnectionSetup connectionSetup, string password, List<KeyChainItem> extensionsKeys)
        {
            if (IsResourceGroupsMode)
            {
                return await NewAzureOptionsSelectionAndFilteringAsync(connectionSetup, password, extensionsKeys);
            }

            if (IsRegionsOnlyMode)
            {
                return await LegacyAzureOptionsSelectionAndFilteringAsync(connectionSetup, password, extensionsKeys);
            }

            return (false, "Unknown Azure collecting rules mode.");
        }

        private async Task<(bool CanRefreshData, string ErrorMessage)> LegacyAzureOptionsSelectionAndFilteringAsync(HypervisorConnectionSetup connectionSetup, string password, List<KeyChainItem> extensionsKeys)
        {
            // Hides the resource group controls and removes their panel, so the region list is the
            // only selection left in the dialog.
            _resourceGroupsLabel.Visible = false;
            _wildcardFilterLabel.Visible = false;
            _wildcardFilterTextBox.Visible = false;
            _resourceGroupsTree.Visible = false;
            _mainPanel.Controls.Remove(_resourceGroupsPanel);

            _folderTreeConfig = new AzureFolderTreeConfig(connectionSetup.sName);

            var azureCollectingRulesSettings = connectionSetup.CollectingRulesSettings;

            var connectionInfoDto = await _azureDataProvider.GetExtensionConnectionInfoDetails(connectionSetup, password, extensionsKeys);

            // Keyed by region Name, so saved regions can look up their current display names
            // below.
            var locations = connectionInfoDto
                .Locations
                .ToDictionary(l => l.Name, l => l.DisplayName);

            _resourceGroupData = new List<ResourceGroupDataItem>();

            // Sorted by display name, for example "East US" before "West Europe".
            _regions = locations?
                .Select(l => new RegionDataItem(l.Key, l.Value))
                .OrderBy(ri => ri.DisplayName)?
                .ToList();

            // Saved regions take their display names from the freshly fetched locations rather
            // than from the saved settings.
            _selectedRegions = azureCollectingRulesSettings.Regions?.Select(x => new RegionDataItem(x.Value.RegionName, locations[x.Value.RegionName]))?.ToList() ?? new List<RegionDataItem>();

            // An empty saved selection means every region. For example, no saved regions with 3
            // offered locations gives all 3 selected.
            if (!_selectedRegions.Any())
                _selectedRegions = _regions.ToList();

            // Drops selected regions whose Name is not among the offered regions.
            _selectedRegions.RemoveAll(z => !_regions.Any(r => r.Name == z.Name));

            // A null or empty saved filter becomes string.Empty.
            _wildcardFilter = string.IsNullOrEmpty(azureCollectingRulesSettings.WildcardFilter) ? string.Empty : azureCollectingRulesSettings.WildcardFilter;

            // Null saved collections become empty lists, and each path comes from the keyed item's
            // Value.
            _excludedResourceGroupPaths = azureCollectingRulesSettings.ExcludedResourceGroups?.Select(x => x.Value.Path)?.ToList() ?? new List<string>();
            _includedResourceGroupPaths = azureCollectingRulesSettings.IncludedResourceGroups?.Select(x => x.Value.Path)?.ToList() ?? new List<string>();

            _allRegionListControl.LoadList(_regions, _selectedRegions);

            // Always reports success once the region list is loaded.
            return await Task.FromResult((true, string.Empty));
        }

        private async Task<(bool CanRefreshData, string ErrorMessage)> NewAzureOptionsSelectionAndFilteringAsync(HypervisorConnectionSetup connectionSetup, string password, List<KeyChainItem> extensionsKeys)
        {
            _folderTreeConfig = new AzureFolderTreeConfig(connectionSetup.sName);

            var azureCollectingRulesSettings = connectionSetup.CollectingRulesSettings;

            var connectionInfoDto = await _azureDataProvider.GetExtensionConnectionInfoDetails(connectionSetup, password, extensionsKeys);

            // A null result or one with no resource groups ends the refresh here. Only
            // _folderTreeConfig has changed by then.
            if (connectionInfoDto == null || (connectionInfoDto != null && !connectionInfoDto.ResourceGroupData.Any()))
            {
                return (false, "Resource groups are not available. Please check the logs to get more details.");
            }

            var locations = connectionInfoDto
                .Locations
                .ToDictionary(l => l.Name, l => l.DisplayName);

            _selectedAllRegions = azureCollectingRulesSettings.SelectedAllRegions;

            // Each item keeps the group name, its empty flag, its path without the subscription
            // id, the subscription name and the location name.
            _resourceGroupData = connectionInfoDto.ResourceGroupData
                .Select(rgd => new ResourceGroupDataItem(rgd.ID.Name,
                                                                         rgd.IsEmpty,
                                                                         rgd.ID.GetPathWithoutSubscriptionId(),
                                                                         rgd.Subscription.ID.Name,
                                                                         rgd.Location.Name))
                .ToList().AsReadOnly();

            _regions = locations?
                .Select(l => new RegionDataItem(l.Key, l.Value))
                .OrderBy(ri => ri.DisplayName)?
                .ToList();

            // SelectedAllRegions selects every offered region and ignores the saved list.
            // Otherwise the saved regions are used with their saved display names.
            if (_selectedAllRegions)
                _selectedRegions = _regions?.ToList();
            else
                _selectedRegions = azureCollectingRulesSettings.Regions?.Select(x => new RegionDataItem(x.Value.RegionName, x.Value.DisplayName))?.ToList() ?? new List<RegionDataItem>();

            // As in regions-only mode, saved regions no longer offered are removed by Name.
            _selectedRegions.RemoveAll(z => !_regions.Any(r => r.Name == z.Name));

            _wildcardFilter = string.IsNullOrEmpty(azureCollectingRulesSettings.WildcardFilter) ? string.Empty : azureCollectingRulesSettings.WildcardFilter;

            _excludedResourceGroupPaths = azureCollectingRulesSettings.ExcludedResourceGroups?.Select(x => x.Value.Path)?.ToList() ?? new List<string>();
            _includedResourceGroupPaths = azureCollectingRulesSettings.IncludedResourceGroups?.Select(x => x.Value.Path)?.ToList() ?? new List<string>();

            // The saved filter is applied to the controls before the region list and the tree are
            // loaded.
            SetWildcardFilter(_wildcardFilter);
            // Update the region list control first
            _allRegionListControl.LoadList(_regions, _selectedRegions);
            // The tree is built from every returned resource group, whatever regions are selected.
            PopulateResourceGroupsTree(_resourceGroupData);

            return (true, string.Empty);
        }
    }
}
