/*
 * Builds a records database whose schema holds one aggregation table derived from the Folders
 * table. Create pairs that schema with default record, stress, hash and time providers.
 * CreateSchema initializes the console schema, then SetSchema copies Folders through
 * CreateAggTable. That copy gains an aggregated twin of every counter column and is registered as
 * _Folders.
 */
using CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema;
using CalnoRix.ZalriVio.Client.Records.DB.Dependecies;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public static class LocalAggRecordsDBBuilder
    {
        public const string AggSuffix = "_agg";

        public static IRecordsDB Create()
        {
            return new RecordsDB(CreateSchema(), new GeneralRecordCreator(), new EmptyStressProvider(), new OrganizationHashProvider(), new SystemTimeProvider(), null, null);
        }

        private static ISchemaProvider CreateSchema()
        {
            // This runs before SetSchema reads the schema through a new SchemaProvider.
            ConsoleSchemaFactory.InitializeSchema(false);
            var schemaProvider = new ExtensibleSchemaProvider("Main");
            SetSchema(schemaProvider);
            return schemaProvider;
        }

        private static void SetSchema(ExtensibleSchemaProvider schemaProvider)
        {
            var schema = new SchemaProvider().GetSchema();
            // First throws when the schema has no table named exactly Folders.
            var table = schema.Tables.Where(x => x.Name == "Folders").First();
            var tableBuilder = new ZalriVioTableBuilder(CreateAggTable(table))
            {
                TableName = table.Name
            };
            // CreateAggTable named the copy Folders_agg, and this rename replaces that name. The
            // table added to the provider is therefore _Folders, while the builder's TableName
            // stays Folders.
            tableBuilder.Table.Name = "_Folders";
            schemaProvider.AddTable(tableBuilder.Table);
        }

        private static ZalriVioTableSchema CreateAggTable(ZalriVioTableSchema tableSchema)
        {
            var newTable = new ZalriVioTableSchema
            {
                Name = tableSchema.Name + AggSuffix
            };
            foreach (string columnName in tableSchema.ColumnNames)
            {
                var columnType = tableSchema[columnName];
                // Each counter column yields two entries: a clone renamed with the suffix and
                // retyped to SumAndCount, then the original. For example, counter Size gives
                // Size_agg, then Size. The original column objects are added, not copied.
                if (columnType.IsCounter)
                {
                    var newColumnType = columnType.Clone();
                    newColumnType.Name = columnType.Name + AggSuffix;
                    newColumnType.ColumnType = typeof(SumAndCount);
                    newTable.Add(newColumnType);
                    newTable.Add(columnType);
                }
                else
                {
                    newTable.Add(columnType);
                }
            }
            return newTable;
        }
    }
}
