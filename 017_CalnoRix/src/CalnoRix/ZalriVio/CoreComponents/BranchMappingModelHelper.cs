using System;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class BranchMappingModelHelper
    {
        /// <summary>
        /// An empty default: no name, a zero value and an empty item array, not null, so callers
        /// can enumerate the items directly.
        /// </summary>
        public static BranchMappingModel DefaultModel
        {
            get
            {
                return new BranchMappingModel(
                    String.Empty,
                    0,
                    new BranchMappingItemModel[0]);
            }
        }

        /// <summary>
        /// Builds the model from the branch names kept in the older configuration format, with
        /// their default value and settings version.
        /// </summary>
        public static BranchMappingModel FromLegacyConfiguration(SessionBranchNameConfig legacyConfig)
        {
            return legacyConfig.ToBranchMapping();
        }
    }
}
