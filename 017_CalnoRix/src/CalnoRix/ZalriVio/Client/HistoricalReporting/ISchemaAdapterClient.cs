/*
 * Client of a schema service that maps table and entity names to SchemaTableAdapter objects. It
 * raises SchemaChangedEvent with the new version. Init reports success as a bool. Stop and Dispose
 * end its work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Perfmon;
using CalnoRix.ZalriVio.Client.Instructions.Parameters;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.Attributes;
using CalnoRix.ZalriVio.Client.Streaming.CounterStatistics;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface ISchemaAdapterClient : IDisposable
    {
        Version SchemaVersion { get; set; }
        event SchemaChangedDelegate SchemaChangedEvent;
        HashSet<string> ObservedEntities { get; }
        string SchemaServiceURL { get; }

        /// <summary>
        /// This lookup and the next follow the try pattern: when the result is false, do not use
        /// the out value.
        /// </summary>
        bool TryGetTableAdaptersByTableName(string tableName, out SchemaTableAdapter columnName2Builder);
        bool TryGetTableAdaptersByEntityName(string entityName, out IEnumerable<SchemaTableAdapter> tableAdapter);
        bool Init();
        void Stop();
    }
    /// <summary>
    /// Handlers receive only the new Version.
    /// </summary>
    public delegate void SchemaChangedDelegate(Version newSchemaVersion);
}
