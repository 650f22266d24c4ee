/*
 * Builds the audit setup for column upper-limit items. The default audit properties are cleared,
 * so only the entity name and the table name, column name and limit properties are recorded.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;

namespace FolderTreeSync {
    internal class ColumnsLimitAuditConfigurator {

        public AuditDetailsBuilderConfig<ColumnsLimitConfigurationItemModel> CreateColumnsLimitAuditConfig() {
            return new AuditDetailsBuilderConfig<ColumnsLimitConfigurationItemModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Columns Upper Limit")
                .WithCustomAuditProperty(x => x.TableName, "Table Name")
                .WithCustomAuditProperty(x => x.ColumnName, "Column Name")
                .WithCustomAuditProperty(x => x.Limit, "Limit");
        }
    }

}
