using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Uploader;
using Xunit;
using InputTableInfo = CalnoRix.ZalriVio.Uploader.InputTableInfo;

namespace CalnoRix.Tests.DataFlow
{
    // The uploader's schema mapping: an entity's input tables found by name and alias, and a row
    // filled by column name into its 1-based column order.
    public class UploaderSchemaMappingTests
    {
        [Fact]
        public void MappingFindsTablesByAliasAndRowsFillByColumnOrder()
        {
            var table = new InputTable(new InputTableInfo("T_Proc") { Entity = "Processes", Alias = "proc", Filter = "sType=App" });
            table.ColumnsByName["Id"] = new InputColumnMap { Name = "Id", Order = 1 };
            table.ColumnsByName["sName"] = new InputColumnMap { Name = "sName", Order = 2 };
            var entity = new ZalriVioEntity { EntityName = "Processes" };
            entity.InputTables["T_Proc"] = table;
            var mapping = new ZalriVioEntityMapping(new Dictionary<string, ZalriVioEntity> { { "Processes", entity } }, new CountersAggrigationFormats());

            Assert.True(mapping.TryGetInputTableNameFromAlias("PROC", out var tableName));
            Assert.Equal("T_Proc", tableName);
            Assert.True(mapping.TryGetEntityNameByAlias("proc", out var entityName));
            Assert.Equal("Processes", entityName);
            Assert.Equal(new[] { table }, entity.GetHeaderTables());
            Assert.Equal("App", Assert.Single(table.Filters).Value);

            var row = new UpdateEntryBase(table);
            row["SNAME"] = "notepad";
            row["missing"] = 1;
            Assert.Equal(new object[] { null, "notepad" }, row.ItemsArray);
        }

        [Fact]
        public void OnlyCounterFieldsGiveTheirDBFieldAsCounterFormat()
        {
            var entity = new ZalriVioEntity();
            entity.AppendField(new EntityFieldMap { ZalriVioField = "CPU", DBField = "cpu_usage", IsCounter = true });
            entity.AppendField(new EntityFieldMap { ZalriVioField = "sName", DBField = "name" });

            Assert.True(entity.TryGetCounterNameFormat("cpu", out var format));
            Assert.Equal("cpu_usage", format);
            Assert.False(entity.TryGetCounterNameFormat("sName", out _));
            Assert.False(entity.TryGetEntityField(null, out _));
        }
    }
}
