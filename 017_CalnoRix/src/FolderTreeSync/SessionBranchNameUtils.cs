/*
 * Converts session branch name settings into branch mapping models, one item model per configured
 * branch, and declares an event-args type that carries no data of its own.
 */
using System;
using System.Linq;

using ZalriVio.ConfigurationModels.Models.BranchMapping;

using CalnoRix.ZalriVio.Client.SessionBranchName;

namespace FolderTreeSync
{
    internal static class BranchMappingExtensions
    {
        public static BranchMappingModel ToBranchMapping(this SessionBranchNameConfig settings)
        {
            // Select is lazy, so the item models are built only when the sequence is enumerated;
            // the method group binds to the item overload below.
            var branchMappingItemModels = settings.BranchNames.Values.Select(ToBranchMapping);
            return new BranchMappingModel(settings.DefaultValue, settings.SettingsVersion, branchMappingItemModels);
        }

        public static BranchMappingItemModel ToBranchMapping(this SessionBranchNameConfigItem settingsData)
        {
            return new BranchMappingItemModel(settingsData.BranchName, settingsData.IPAdresses, settingsData.Index);
        }
    }
}

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class BranchMappingUpdatedEventArgs : EventArgs
    {
    }
}
