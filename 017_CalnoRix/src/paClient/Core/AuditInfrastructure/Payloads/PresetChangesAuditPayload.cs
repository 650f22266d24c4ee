/*
 * Sets up auditing for preset changes, naming each audited object by its preset name and labelling
 * updates with the prefix "Edit". Besides the preset name and view name properties, a custom
 * appender adds the preset name, whether the preset is custom, and the column list rendered as
 * semicolon-separated headers.
 */
using ZalriVio.ConfigurationModels.Models.Presets;
using ZalriVio.Auditing.Models;
using System.Collections.Generic;
using System.Linq;
using System;
using ZalriVio.Auditing.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.AuditInfrastructure.Payloads
{
    internal class PresetChangesAuditPayload
    {
        public AuditDetailsBuilderConfig<PresetChangesModel> Get()
        {
            var builder = new AuditDetailsBuilderConfig<PresetChangesModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Preset Settings")
                .WithObjectNameProperty(preset => preset.PresetName)
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(preset => preset.PresetName, "Preset Name")
                .WithCustomAuditProperty(preset => preset.TableName, "View Name")
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<PresetChangesModel>(BuildCustomAuditDetails))
                ;
            return builder;
        }

        private static IDictionary<string, object> BuildCustomAuditDetails(PresetChangesModel before, PresetChangesModel after, out bool diffExists)
        {
            // Every call reports a difference, even when before and after match.
            diffExists = true;
            // With no before model, only the after values are reported, without Columns. A null
            // after gives null for both entries.
            if (before == null)
            {
                return new Dictionary<string, object>
                {
                    { "Preset Settings Name", after?.PresetName },
                    { "Is Custom Preset", GetIsCustomPreset(after) },
                };
            }

            return new Dictionary<string, object>
            {
                { "Preset Settings Name", AuditDetailsBuilder.BuildProperty(before.PresetName, after?.PresetName) },
                { "Is Custom Preset", AuditDetailsBuilder.BuildProperty(GetIsCustomPreset(before), GetIsCustomPreset(after)) },
                { "Columns", AuditDetailsBuilder.BuildProperty(GetBeforeColumns(before), GetBeforeColumns(after)) },
            };
        }

        /// <summary>
        /// Gives "True" for a preset that is not built in, "False" for a built-in one, and null
        /// when there is no preset.
        /// </summary>
        private static string GetIsCustomPreset(PresetChangesModel preset) => preset == null ? null : (!preset.IsBuiltInPreset()).ToString();

        private static string GetBeforeColumns(PresetChangesModel preset)
        {
            // The null-conditional checks make a null preset, core preset or column list return
            // null.
            if (preset?.ToCorePreset()?.Columns == null)
            {
                return null;
            }

            var columns = new List<string>();
            foreach (var column in preset.ToCorePreset().Columns)
            {
                try
                {
                    columns.Add(ZalriVioSchema.GetHeaderFromColumnName(preset.TableName, column));
                }
                catch (Exception)
                {
                    // A failed header lookup keeps the raw column name. Columns A and B where only
                    // B fails render as "<header of A>;B".
                    columns.Add(column);
                }
            }
            return string.Join(";", columns);
        }
    }
}
