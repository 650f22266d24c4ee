/*
 * Supplies a fixed table of Azure folder presets to the generic presets base. For each Azure
 * folder type, the table maps a string key such as "Folders" or "Computers" to a preset name, and
 * "Azure Subscription" is the default preset name. Only the subscription folder type has entries.
 */
using ZalriVio.Common.Enums;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Azure
{
    public class AzureConnectionPresetsDefinition : PresetsDefinitionBase<AzureFolderType>
    {
        /// <summary>
        /// Built once by the static constructor before the type is first used, so all instances
        /// share this one table.
        /// </summary>
        private static readonly IDictionary<AzureFolderType, IDictionary<string, string>> _presetsPerFolderType;

        protected override IDictionary<AzureFolderType, IDictionary<string, string>> PresetsPerFolderType
        {
            get { return _presetsPerFolderType; }
        }

        static AzureConnectionPresetsDefinition()
        {
            _presetsPerFolderType  =
                new Dictionary<AzureFolderType, IDictionary<string, string>>
                {
                    // needed update view when user select subscription
                    {
                        AzureFolderType.AzureSubscription, new Dictionary<string, string>
                        {
                            { "Folders", "Azure Subscription" },
                            { "Computers", "Azure Machines" },
                            { "vDisks", "Azure Disks" },
                        }
                    }
                };
        }

        /// <summary>
        /// Matches the "Folders" value of the subscription entry.
        /// </summary>
        public override string DefaultPreset
        {
            get { return "Azure Subscription"; }
        }
    }
}
