/*
 * Builds a three-level folder tree from a collection of resource-group items: one subscription
 * root, one region folder per distinct location name, and one resource-group folder per item under
 * its region. Each call to Build creates new nodes. Every node's path is its parent's path
 * combined with its own name, lowercased.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using paConsole.UI.AWS.CollectionRules.FolderTree;

namespace paConsole.UI.DTD.WPF.Grid.FolderTree.Azure;

internal class AzureFolderTreeBuilderImp : IFolderTreeBuilderImp
{
    private readonly AzureFolderTreeConfig _config;
    private IReadOnlyCollection<ResourceGroupDataItem> _virtualMachines;

    public AzureFolderTreeBuilderImp(AzureFolderTreeConfig config, IReadOnlyCollection<ResourceGroupDataItem> virtualMachines)
    {
        _config = config ?? throw new ArgumentNullException(nameof(config));
        _virtualMachines = virtualMachines;
    }

    public IFolderTreeData Build()
    {
        return SubscriptionFolder();
    }

    private IFolderTreeData SubscriptionFolder()
    {
        // The root path is only the lowercased subscription name, so child paths start from it.
        var subscriptionFolder = new AzureFolderTreeData(
            new AzureFolderData(
                _config.SubscriptionName, 
                _config.SubscriptionName.ToLowerInvariant(),
                string.Empty,
                AzureFolderData.FolderType.Subscription));

        subscriptionFolder.AddChild(RegionFolders(subscriptionFolder.Data.Path));

        return subscriptionFolder;
    }

    private IReadOnlyCollection<IFolderTreeData> RegionFolders(string parent)
    {
        // Items sharing a location name share one region folder, in order of first appearance:
        // locations eastus, westus, eastus give two regions, with eastus holding two resource
        // groups.
        return _virtualMachines
            .GroupBy(vm => vm.Location.Name)
            .Select(GroupByRegion(parent)).ToList()
            .AsReadOnly();
    }

    private Func<IGrouping<string, ResourceGroupDataItem>, IFolderTreeData> GroupByRegion(string parent)
    {
        return g =>
        {
            // take only one name, because all the related names should be the same
            var resourceGroup = g.FirstOrDefault(vm => vm.Location.Name == g.Key);

            var data = new AzureFolderData(
                resourceGroup?.Location.DisplayName, 
                Path.Combine(parent, g.Key).ToLowerInvariant(), 
                g.Key,
                AzureFolderData.FolderType.Region);

            var regionFolder = new AzureFolderTreeData(data);
            
            var children = new List<IFolderTreeData>();
            
            foreach (var dataItem in g)
            {
                // The path continues the region path, e.g. "prod\eastus\mygroup".
                var path = Path.Combine(regionFolder.Data.Path, dataItem.Name).ToLowerInvariant();
                
                var resourceGroupData = new AzureFolderData(
                    dataItem.Name, 
                    path, 
                    dataItem.Location.Name,
                    AzureFolderData.FolderType.ResourceGroup);
                
                children.Add(new AzureFolderTreeData(resourceGroupData));
            }

            regionFolder.AddChild(children);
            
            return regionFolder;
        };
    }
}
