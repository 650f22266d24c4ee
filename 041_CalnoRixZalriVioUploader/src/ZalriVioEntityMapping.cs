using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// This class holds a mapping of the full Zalrivio entities and the original collection though the scripts built classes for search speed
    /// </summary>
    public class ZalriVioEntityMapping
    {
        private Dictionary<string, InputTable> mInputTablesPerTableName = new Dictionary<string, InputTable>();
        private Dictionary<string, InputTable> mInputTablesPerAlias = new Dictionary<string, InputTable>();
        private StringDictionary mAliasToTableNameDictionary = new StringDictionary();
        private Dictionary<string, ZalriVioEntity> mFullEntitiesMapping;

        public ZalriVioEntityMapping(Dictionary<string, ZalriVioEntity> map, CountersAggrigationFormats countersAggFormats)
        {
            mFullEntitiesMapping = map;
            CountersAggFormats = countersAggFormats;
            InternalInitializaionOfEntities(map);
        }

        public CountersAggrigationFormats CountersAggFormats { get; private set; }

        /// <summary>
        /// Both lookup indexes are built once, from the map given to the constructor. Entities
        /// added to that map later still show in GetCollectedEntities, but they have no table or
        /// alias entries.
        /// </summary>
        private void InternalInitializaionOfEntities(Dictionary<string, ZalriVioEntity> map)
        {
            foreach (var zalrivioEntity in map.Values)
            {
                foreach (var tableInput in zalrivioEntity.InputTables.Values)
                {
                    // Indexer assignment is used instead of Add, so a table name or alias repeated
                    // across entities keeps the last one seen rather than throwing. A null
                    // TableName or Alias throws here.
                    mInputTablesPerTableName[tableInput.TableName] = tableInput;
                    mInputTablesPerAlias[tableInput.Alias] = tableInput;
                    mAliasToTableNameDictionary[tableInput.Alias] = tableInput.TableName;
                }
            }

        }
        /// <summary>
        /// Gets the names of the entities (computer, process  etc) that were collected at all. 
        /// </summary>
        public List<string> GetCollectedEntities()
        {
            // A new list is returned on each call, so callers can change it without affecting the
            // mapping.
            return mFullEntitiesMapping.Keys.ToList();
        }
        /// <summary>
        /// Gets the zalrivio entities
        /// </summary>
        public bool TryGetZalriVioEntity(string entityName, out ZalriVioEntity info)
        {
            return mFullEntitiesMapping.TryGetValue(entityName, out info);
        }
        /// <summary>
        /// Gets the input table
        /// </summary>
        /// <param name="tableName"> original table name <see cref="InputTable.TableName"/></param>
        public bool TryGetInputTable(string tableName, out InputTable inputTable)
        {
            return mInputTablesPerTableName.TryGetValue(tableName, out inputTable);

        }
        /// <summary>
        /// Translates alias of a complex query to its original tableName used in the monitor
        /// </summary>
        public bool TryGetInputTableNameFromAlias(string alias, out string tableName)
        {
            tableName = string.Empty;
            // StringDictionary compares keys case-insensitively, so this lookup ignores the
            // alias's case. TryGetEntityNameByAlias reads mInputTablesPerAlias and is
            // case-sensitive.
            if (mAliasToTableNameDictionary.ContainsKey(alias))
            {
                tableName = mAliasToTableNameDictionary[alias];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets a entityName by an InputTable Alias
        /// </summary>
        public bool TryGetEntityNameByAlias(string alias, out string entityName)
        {

            if (mInputTablesPerAlias.TryGetValue(alias, out InputTable table))
            {
                entityName = table.EntityName;
                return true;
            }
            entityName = string.Empty;
            return false;

        }
        public string[] GetEntetiesTablesNames()
        {
            return mFullEntitiesMapping.Keys.ToArray();
        }

    }
}
