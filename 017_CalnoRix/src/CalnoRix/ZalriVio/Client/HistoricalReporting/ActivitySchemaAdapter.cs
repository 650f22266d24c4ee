/*
 * Declares the contract that a schema-version-specific adapter must implement. It maps entities,
 * counts each entity's input tables, finds the input tables that changed fields touch, supplies
 * counter aggregation formats, translates between table aliases and table names, and resets its
 * state.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting {
  public abstract class ActivitySchemaAdapter {
    public abstract SchemaVersion SchemaVersion { get; }

    public abstract ZalriVioEntityMapping GetEntityMapping();

    public abstract ZalriVioEntity GetZalriVioEntity(string entity);

    public abstract int GetEntityInputTablesCount(string entityName);

    /// <summary>
    /// Only the tables reached by the given changed field names are expected to be returned, not
    /// every input table of the entity.
    /// </summary>
    public abstract IEnumerable<string> GetFieldsInputTables(string entityName, IEnumerable<string> dirtyFields);

    public abstract CountersAggrigationFormats GetCountersAggFormats();

    public abstract string GetTableAlias(string relPath);

    public abstract string GetTableNameByAlias(string alias);

    public abstract void Reset();
  }
}
