/*
 * Fills in a folder's missing presets from a preset definition set, queuing each change on a batch
 * update.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Collections;
using CalnoRix.Configuration;

namespace paClient.Core
{
    internal static class FolderPresetsHelper
    {
        /// <summary>
        /// The folder's preset name is set only when the folder has none and the definitions supply
        /// a default, so existing names are left alone. Every queued change also sets
        /// OverridePresets.
        /// </summary>
        public static void ApplyDefaultPresets<TFolderType>(BatchFolderUpdate batch, cuFolderTreeItem folder, PresetsDefinitionBase<TFolderType> definitions, TFolderType folderType)
        {
            if (string.IsNullOrEmpty(folder.PresetName) && !string.IsNullOrEmpty(definitions.DefaultPreset))
            {
                batch.UpdateItem<cuFolderTreeItem>(folder, delegate(cuFolderTreeItem item)
                {
                    item.PresetName = definitions.DefaultPreset;
                    item.OverridePresets = true;
                });
            }
            // ViewPresets is created directly rather than through the batch, so the ContainsKey
            // check below always has a collection to query.
            if (folder.ViewPresets == null)
            {
                folder.ViewPresets = new KeyedConfigurationCollection<ViewPresetName>();
            }
            // For each entity of this folder type, a preset is queued only if the folder has no
            // view preset for that entity yet and the definitions provide one. entity and
            // presetName are declared inside the loop, so each queued delegate keeps its own
            // values.
            using (IEnumerator<string> enumerator = definitions.GetEntitiesByFolderType(folderType).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string entity = enumerator.Current;
                    if (!((SynchronizedDictionary<string, ViewPresetName>)(object)folder.ViewPresets).ContainsKey(entity))
                    {
                        string presetName;
                        if (definitions.TryGetPreset(folderType, entity, out presetName))
                        {
                            batch.UpdateItem<cuFolderTreeItem>(folder, delegate(cuFolderTreeItem item)
                            {
                                item.SetViewPreset(entity, presetName);
                                item.OverridePresets = true;
                            });
                        }
                    }
                }
            }
        }
    }
}
