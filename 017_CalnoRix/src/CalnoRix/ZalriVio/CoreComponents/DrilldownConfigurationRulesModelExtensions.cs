/*
 * Converts drilldown rule configuration in both directions between the core models and the legacy
 * configuration types. The per-rule converters map each rule's from-cell and to-cell. The to-cell
 * also carries sort, filter, priority and expert action settings, and its image is kept as Base64
 * text on the core side. The view-level methods turn the core rule dictionary into a
 * KeyedConfigurationCollection and back. ToLegacyModel builds a new view, FillFromModel overwrites
 * an existing one, and ToModel takes the configuration type as an argument because that value is
 * not read from the legacy view.
 */
using System.Linq;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client.Extensions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class DrilldownConfigurationRulesModelExtensions
    {
        #region DrilldownRuleConfig

        /// <summary>
        /// From and To are each converted by the ToLegacyModel overload that matches their declared
        /// type.
        /// </summary>
        public static DrilldownRuleConfig ToLegacyModel(this DrilldownRuleConfigModel model)
        {
            return new DrilldownRuleConfig
            {
                DrillDownRuleID = model.DrillDownRuleID,
                Enabled = model.Enabled,
                From = model.From.ToLegacyModel(),
                IsCommon = model.IsCommon,
                IsIgnoreVirtualExpert = model.IsIgnoreVirtualExpert,
                ObjectPath = model.ObjectPath,
                Priority = model.Priority,
                To = model.To.ToLegacyModel()
            };
        }

        /// <summary>
        /// Sets the three base cell fields directly along with every to-cell setting.
        /// ExpertActionImageBase64 is decoded into an image by ConvertFromBase64ToImage, the
        /// reverse of the encoding done in the ToCoreModel overload for to-cells.
        /// </summary>
        public static DrillDownToCell ToLegacyModel(this DrillDownToCellModel model)
        {
            // we cannot pass DrillDownToCell object here because ToLegacyModel will return us DrillDownCell object only
            return new DrillDownToCell
            {
                ColumnOrPreset = model.ColumnOrPreset,
                TableName = model.TableName,
                TableNameDisplay = model.TableNameDisplay,
                CellEnabled = model.CellEnabled,
                CellIsIgnoreVirtualExpert = model.CellIsIgnoreVirtualExpert,
                CellPriority = model.CellPriority,
                ExpandTypeInt = model.ExpandTypeInt,
                ExpertAction = model.ExpertAction,
                ExpertActionImage = model.ExpertActionImageBase64.ConvertFromBase64ToImage(),
                Filter = model.Filter,
                IsExpertActionAuthorized = model.IsExpertActionAuthorized,
                IsExpertActionInstalled = model.IsExpertActionInstalled,
                IsTagBased = model.IsTagBased,
                SBAId = model.SbaId,
                SortByColumn = model.SortByColumn,
                SortByColumnHeader = model.SortByColumnHeader,
                SortedType = model.SortedType
            };

        }

        /// <summary>
        /// Copies only the table name, the column or preset, and the display name.
        /// </summary>
        public static DrillDownCell ToLegacyModel(this DrillDownCellModel model)
        {
            return new DrillDownCell
            {
                ColumnOrPreset = model.ColumnOrPreset,
                TableName = model.TableName,
                TableNameDisplay = model.TableNameDisplay
            };
        }

        /// <summary>
        /// The constructor order differs from the legacy property order: rule ID, from, to,
        /// IsCommon, Enabled, Priority, IsIgnoreVirtualExpert, ObjectPath. Swapping two arguments
        /// of the same type would still compile but would mix up their values.
        /// </summary>
        public static DrilldownRuleConfigModel ToCoreModel(this DrilldownRuleConfig model)
        {
            return new DrilldownRuleConfigModel(
                model.DrillDownRuleID, 
                model.From.ToCoreModel(),
                model.To.ToCoreModel(),
                model.IsCommon, 
                model.Enabled,
                model.Priority,
                model.IsIgnoreVirtualExpert,
                model.ObjectPath);
        }

        /// <summary>
        /// The table name comes before the column or preset here. This order must match the
        /// DrillDownCellModel constructor.
        /// </summary>
        public static DrillDownCellModel ToCoreModel(this DrillDownCell legacyModel)
        {
            return new DrillDownCellModel(
                legacyModel.TableName,
                legacyModel.ColumnOrPreset,
                legacyModel.TableNameDisplay);
        }

        /// <summary>
        /// Passes seventeen positional values that must keep the constructor's order, from
        /// TableName through CellEnabled. The image is encoded as Base64 text by
        /// ConvertFromImageToBase64.
        /// </summary>
        public static DrillDownToCellModel ToCoreModel(this DrillDownToCell legacyModel)
            {
                return new DrillDownToCellModel(
                    legacyModel.TableName,
                    legacyModel.ColumnOrPreset,
                    legacyModel.TableNameDisplay,
                    legacyModel.SortedType,
                    legacyModel.SortByColumn,
                    legacyModel.SortByColumnHeader,
                    legacyModel.Filter,
                    legacyModel.CellPriority,
                    legacyModel.ExpandTypeInt,
                    legacyModel.CellIsIgnoreVirtualExpert,
                    legacyModel.SBAId,
                    legacyModel.IsTagBased,
                    legacyModel.ExpertAction,
                    legacyModel.ExpertActionImage.ConvertFromImageToBase64(),
                    legacyModel.IsExpertActionInstalled,
                    legacyModel.IsExpertActionAuthorized,
                    legacyModel.CellEnabled
                );
            }
        #endregion

        #region DrilldownViewConfig

        public static void FillFromModel(this DrilldownViewConfig legacyModel, DrilldownConfigurationRuleModel model)
        {
            // A null model leaves the legacy view untouched.
            if (model == null)
            {
                return;
            }

            // The name is set before the rules are converted, so if a conversion throws, the view
            // keeps the new name with its old rules.
            legacyModel.TableDisplayName = model.TableDisplayName;
            // Each core rule is converted under its existing key. ToDictionary throws if two
            // entries share a key.
            var rules = model.Rules.ToDictionary(
                c => c.Key,
                c => c.Value.ToLegacyModel());

            var collection = new KeyedConfigurationCollection<DrilldownRuleConfig>();
            collection.AddMany(rules);
            // The whole Rules collection is replaced, not merged, so any rules absent from the
            // model are gone from the view afterwards.
            legacyModel.Rules = collection;
        }

        /// <summary>
        /// Builds a separate view instead of changing an existing one. The model must not be null,
        /// because its Rules are read immediately.
        /// </summary>
        public static DrilldownViewConfig ToLegacyModel(this DrilldownConfigurationRuleModel model)
        {
            var rules = model.Rules.ToDictionary(
                c => c.Key,
                c => c.Value.ToLegacyModel());

            var collection = new KeyedConfigurationCollection<DrilldownRuleConfig>();
            collection.AddMany(rules);
            return new DrilldownViewConfig
            {
                TableDisplayName = model.TableDisplayName,
                Rules = collection
            };
        }

        public static DrilldownConfigurationRuleModel ToModel(
            this DrilldownViewConfig source,
            DrilldownConfigurationType configurationType)
        {
            var tableDisplayName = source.TableDisplayName;
            // Each legacy rule goes through ToCoreModel into a new dictionary under the same key.
            var rules = source.Rules.ToDictionary(
                c => c.Key,
                c => c.Value.ToCoreModel()
            );

            // The caller's configurationType is stored with the name and rules, because nothing in
            // the source supplies it.
            return new DrilldownConfigurationRuleModel(configurationType, tableDisplayName, rules);
        }
        #endregion DrilldownViewConfig
    }
}
