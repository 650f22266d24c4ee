/*
 * Maps column-limit entries between the legacy ColumnLimitConfigElement and
 * ColumnsLimitConfigurationItemModel, in both directions.
 */
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents.Legacy
{
    public static class ColumnsLimitConfigurationExtensions
    {
        public static ColumnsLimitConfigurationItemModel ToCoreModel(this ColumnLimitConfigElement legacyModel)
        {
            // Null input yields null, so callers can map optional elements without a guard.
            if (legacyModel == null)
            {
                return null;
            }

            return new ColumnsLimitConfigurationItemModel(
                tableName: legacyModel.TableName,
                columnName: legacyModel.ColumnName,
                limit: legacyModel.Limit);
        }

        public static void FillFromModel(this ColumnLimitConfigElement legacyConfig, ColumnsLimitConfigurationItemModel coreConfig)
        {
            legacyConfig.TableName = coreConfig.TableName;
            legacyConfig.ColumnName = coreConfig.ColumnName;
            legacyConfig.Limit = coreConfig.Limit;
            // Key is not copied from the legacy element but recomputed from the core model with
            // GetKey.
            legacyConfig.Key = coreConfig.GetKey();
        }
    }
}
