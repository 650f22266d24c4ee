/*
 * Declares a builder that tries to make an updateable field from one record property, given the
 * database and schema column names, a default value, a field updater, a value extractor and the
 * record event.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    /// <summary>
    /// Creates new fieldData objects
    /// </summary>
    public interface IFieldDataBuilder
    {
        /// <summary>
        /// The bool result reports success; C# requires the out value to be assigned either way, so
        /// callers should read it only when the result is true.
        /// </summary>
        bool TryBuild(RecordProperty recordProperty, string dbFieldName, string schemaColumnName, object defaultValue, IFieldDataUpdater dataUpdater, DateTime updateTime, IRecordValueExtractor dataExtractor, IRecordEventArgs recordEventArgs, out IUpdateableFieldData updateableFieldData);
    }
}
