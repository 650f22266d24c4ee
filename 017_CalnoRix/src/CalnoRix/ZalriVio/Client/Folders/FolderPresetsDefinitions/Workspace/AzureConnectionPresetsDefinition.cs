/*
 * Workspace variant of the Azure connection presets. It offers no presets: each read returns a
 * fresh empty table, and the default preset name is null.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Workspace
{
    internal class AzureConnectionPresetsDefinition : PresetsDefinitionBase<AzureFolderType>
    {
        protected override IDictionary<AzureFolderType, IDictionary<string, string>> PresetsPerFolderType
        {
            get { return new Dictionary<AzureFolderType, IDictionary<string, string>>(); }
        }

        public override string DefaultPreset
        {
            get { return null; }
        }
    }
}
