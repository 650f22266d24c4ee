/*
 * Reads an activity schema: entity mapping, per-entity input tables, aliases, blacklists, table
 * columns and counter aggregation formats. Reset clears its state.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IActivitySchemaAdapter
        {
            SchemaVersion SchemaVersion { get; }
            ZalriVioEntityMapping GetEntityMapping();
            ZalriVioEntity GetZalriVioEntity(string entity);
            int GetEntityInputTablesCount(string entityName);
            /// <summary>
            /// Given an entity and its changed fields, returns the input tables those fields belong
            /// to.
            /// </summary>
            IEnumerable<string> GetFieldsInputTables(string entityName, IEnumerable<string> dirtyFields);
            BlackListInfo GetBlackListInfoByEntity(string entityName);
            CountersAggrigationFormats GetCountersAggFormats();
            /// <summary>
            /// The alias lookups work in both directions: from a relative path to an alias, and
            /// from an alias back to an entity name or table name.
            /// </summary>
            string GetTableAlias(string relPath);
            string GetEntityNameByAlias(string alias);
            string GetTableNameByAlias(string alias);
            bool EntityExist(string relPath);
            List<InputColumnMap> GetTableColumns(string tableName);

            void Reset();
        }
}
