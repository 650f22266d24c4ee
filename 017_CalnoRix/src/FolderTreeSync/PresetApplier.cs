/*
 * Applies a presets definition to one folder. It queues a default preset when the folder has none.
 * It then queues a view preset for each entity of the folder type that the folder does not already
 * have. Changes go through the BatchFolderUpdate, except that a missing ViewPresets collection is
 * created on the folder directly.
 */
using FolderTreeSync;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Azure;
using ZalriVio.Common;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    static class PresetApplier
    {
        public static void ApplyPresets<TFolderType>(BatchFolderUpdate batchFolderUpdate, cuFolderTreeItem folder, PresetsDefinitionBase<TFolderType> presetsDefinition, TFolderType folderType)
        {
            // The default is queued only when the folder has no preset name and the definition
            // offers one. Both empty definitions therefore skip this step.
            if (string.IsNullOrEmpty(folder.PresetName) && !string.IsNullOrEmpty(presetsDefinition.DefaultPreset))
            {
                batchFolderUpdate.UpdateItem(folder, v =>
                {
                    v.PresetName = presetsDefinition.DefaultPreset;
                    v.OverridePresets = true;
                });
            }

            var mngEntities = presetsDefinition.GetEntitiesByFolderType(folderType);
            // Created directly, outside the batch, so the ContainsKey check below never runs on
            // null.
            if (folder.ViewPresets == null)
                folder.ViewPresets = new CalnoRix.Configuration.KeyedConfigurationCollection<ViewPresetName>();
            foreach (var mngEntity in mngEntities)
            {
                // Existing view presets are kept, and only missing entities get filled.
                if (folder.ViewPresets.ContainsKey(mngEntity))
                    continue;

                if (presetsDefinition.TryGetPreset(folderType, mngEntity, out var preset))
                {
                    // Each loop iteration has its own mngEntity, so every queued lambda writes its
                    // own entity and preset.
                    batchFolderUpdate.UpdateItem(folder, v =>
                    {
                        v.SetViewPreset(mngEntity, preset);
                        v.OverridePresets = true;
                    });
                }
            }
        }
    }
}
