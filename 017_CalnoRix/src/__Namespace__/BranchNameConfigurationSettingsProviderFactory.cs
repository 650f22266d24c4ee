/*
 * Maps a session branch-name configuration to the persistable BranchMappingModel, keeping its
 * default value and settings version.
 */
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using System.Linq;

namespace __Namespace__
{
    internal static class BranchNameConfigurationSettingsProviderFactory
    {
        public static BranchMappingModel ToPersistableSettings(this SessionBranchNameConfig self)
        {
            // Dictionary keys are dropped, because each value carries its own Index. Select is
            // deferred, so conversion runs only when the sequence is enumerated.
            var branchMappings = self.BranchNames.Values.Select(item => item.ToPersistableItem());
            return new BranchMappingModel(self.DefaultValue, self.SettingsVersion, branchMappings);
        }

        public static BranchMappingItemModel ToPersistableItem(this SessionBranchNameConfigItem self)
        {
            return new BranchMappingItemModel(self.BranchName, self.IPAdresses, self.Index);
        }
    }
}
