/*
 * Produces the audit settings for preset changes. Entries are named by preset name and labelled
 * "Edit" on update, and they record the preset and view names. The custom appender always reports
 * a change. On creation, with no old preset, it records the new name and a custom-preset flag. On
 * update it records old/new pairs for name, custom flag and a readable column list. Column names
 * are turned into headers through the schema for the preset's table.
 */
using System.Collections.Generic;
using ZalriVio.Auditing.Models;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.Presets;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{ 
    internal class PresetAuditDetails
    {
        public AuditDetailsBuilderConfig<PresetChangesModel> BuildPresetAuditConfig()
        {
            return new AuditDetailsBuilderConfig<PresetChangesModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Preset Settings")
                .WithObjectNameProperty(preset => preset.PresetName)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(preset => preset.PresetName, "Preset Name")
                .WithCustomAuditProperty(preset => preset.TableName, "View Name")
                .WithCustomAuditDetailsAppender((PresetChangesModel oldPreset, PresetChangesModel newPreset, out bool isUpdated) =>
                {
                    // Every call counts as an update, whether or not any value differs.
                    isUpdated = true;
                    // A null old preset means creation, so plain new values are logged and no
                    // Columns entry is produced.
                    if (oldPreset == null)
                    {
                        return new Dictionary<string, object>()
                        {
                            {"Preset Settings Name", newPreset?.PresetName},
                            {"Is Custom Preset", GetIsCustomPreset(newPreset)}
                        };
                    }

                    return new Dictionary<string, object>()
                        {
                            {
                                "Preset Settings Name",
                                AuditDetailsBuilder.BuildProperty(oldPreset.PresetName, newPreset?.PresetName)
                            },
                            {
                                "Is Custom Preset",
                                AuditDetailsBuilder.BuildProperty(GetIsCustomPreset(oldPreset), GetIsCustomPreset(newPreset))
                            },
                            {
                                "Columns",
                                AuditDetailsBuilder.BuildProperty(GetColumnsToString(oldPreset), GetColumnsToString(newPreset))
                            }
                        };
                });
        }

        /// <summary>
        /// Returns "True" for a preset that is not built in, "False" for a built-in one, and null
        /// when the model is null.
        /// </summary>
        private static string GetIsCustomPreset(PresetChangesModel model) => model?.IsBuiltInPreset() is bool isBuiltIn ? (!isBuiltIn).ToString() : null;

        private static string GetColumnsToString(PresetChangesModel model)
        {
            // Null when the model, its converted core preset, or that preset's column list is
            // null.
            if (model?.ToCorePreset()?.Columns is null)
            {
                return null;
            }

            var readablePresetColumns = new List<string>();

            foreach (var columnName in model.ToCorePreset().Columns)
            {
                // If the schema lookup throws for a column, the raw column name is kept. For
                // columns a and b where only b fails, the result is "<header of a>;b".
                try
                {
                    var columnHeader = ZalriVioSchema.GetHeaderFromColumnName(model.TableName, columnName);
                    readablePresetColumns.Add(columnHeader);
                }
                catch (System.Exception)
                {
                    readablePresetColumns.Add(columnName);
                }
            }

            // Semicolon-joined in the preset's column order; an empty column list gives an empty
            // string, not null.
            return string.Join(";", readablePresetColumns);
        }
    }
}
