/*
 * Builds lookup tables of schema table adapters and keeps track of schema version changes. Init
 * calls BuildMapping, which fetches the schema from the provider, has the builder turn it into
 * adapters keyed by table name, groups them by entity name, records the input entities and stores
 * the schema version. Init then starts the monitor with that version. Later monitor notifications
 * are passed on as this class's SchemaChangedEvent only when the version differs, and they do not
 * rebuild the maps themselves. Dispose clears all state and disposes the lock, monitor and
 * provider.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class SchemaAdapterClient : ISchemaAdapterClient, IDisposable
    {
        /// <summary>
        /// Provider and monitor must not be null, but the builder is not checked. Subscribing here
        /// means change notifications can arrive before Init has run.
        /// </summary>
        public SchemaAdapterClient(ISchemaProvider schemaProvider, ISchemaMonitor schemaMonitor, SchemaAdapterBuilder schemaAdapterBuilder)
        {
            _schemaProvider = schemaProvider ?? throw new ArgumentNullException(nameof(schemaProvider));
            _schemaMonitor = schemaMonitor ?? throw new ArgumentNullException(nameof(schemaMonitor));
            _schemaMonitor.SchemaChangedEvent += _schemaMonitor_SchemaChangedEvent;

            _schemaAdapterBuilder = schemaAdapterBuilder;
        }

        private static readonly log4net.ILog _logger = LogManager.GetLogger("SchemaAdapterClient");
        private static readonly StreamingSplunkLogger _splunkReporter = new StreamingSplunkLogger();

        public event SchemaChangedDelegate SchemaChangedEvent;

        /// <summary>
        /// Set by the first Dispose call; any later call returns at once.
        /// </summary>
        private bool pDisposed;
        public Version SchemaVersion
        {
            get
            {
                return _schemaVersion;
            }
            set
            {
                if (_schemaVersion != value)
                {
                    _schemaVersion = value;
                }
            }
        }
        /// <summary>
        /// Starts at 0.0, so any real version from a notification compares unequal until
        /// BuildMapping stores the schema's own version.
        /// </summary>
        private Version _schemaVersion = new Version();

        /// <summary>
        /// Held for writing across Init, so two Init calls cannot interleave a rebuild and a
        /// monitor start.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Table name to adapter; BuildMapping clears and refills it.
        /// </summary>
        private readonly ConcurrentDictionary<string, SchemaTableAdapter> _tableName2TableAdapter =
            new ConcurrentDictionary<string, SchemaTableAdapter>();

        /// <summary>
        /// Derived from the table map on each build: every adapter is listed under its EntityName,
        /// so one entity can have several tables.
        /// </summary>
        private readonly ConcurrentDictionary<string, IList<SchemaTableAdapter>> _entityName2TableAdapters =
            new ConcurrentDictionary<string, IList<SchemaTableAdapter>>();

        private readonly ISchemaProvider _schemaProvider;
        private readonly ISchemaMonitor _schemaMonitor;
        private readonly SchemaAdapterBuilder _schemaAdapterBuilder;

        public string SchemaServiceURL => _schemaMonitor.SchemaServiceURL;

        /// <summary>
        /// Returns false instead of throwing, after logging the exception. BuildMapping must run
        /// first because the monitor is handed the version it just stored.
        /// </summary>
        public bool Init()
        {
            _lock.EnterWriteLock();
            try
            {
                BuildMapping();
                _schemaMonitor?.Init(SchemaVersion);
            }
            catch (Exception e)
            {
                _logger.Error("Init failed", e);
                return false;
            }
            finally
            {
                _lock.ExitWriteLock();
            }

            return true;
        }

        public void Stop()
        {
            _schemaMonitor.Stop();
        }

        /// <summary>
        /// Only forwards the notification and never rebuilds. With 2.1 stored, a notification of
        /// 2.1 or null is ignored and 2.2 is raised to subscribers.
        /// </summary>
        private void _schemaMonitor_SchemaChangedEvent(Version newSchemaVersion)
        {
            _logger.Info($"_schemaMonitor_SchemaChangedEvent called newSchemaVersion={newSchemaVersion} curr_schema_version={_schemaVersion}");
            if (newSchemaVersion != null && !newSchemaVersion.Equals(_schemaVersion))
            {
                SchemaChangedEvent?.Invoke(newSchemaVersion);
            }
        }

        /// <summary>
        /// Entity names of the schema's input tables, refilled by BuildMapping; the property
        /// returns this live set, not a copy.
        /// </summary>
        private readonly HashSet<string> _observedEntitiesSchema = new HashSet<string>();
        public HashSet<string> ObservedEntities => _observedEntitiesSchema;

        public bool TryGetTableAdaptersByTableName(string tableName, out SchemaTableAdapter columnName2Builder)
        {
            return _tableName2TableAdapter.TryGetValue(tableName, out columnName2Builder);
        }

        /// <summary>
        /// On a hit, the stored list itself is returned; on a miss, the out value is null.
        /// </summary>
        public bool TryGetTableAdaptersByEntityName(string entityName, out IEnumerable<SchemaTableAdapter> tableAdapter)
        {
            if (_entityName2TableAdapters.TryGetValue(entityName, out var adapters))
            {
                tableAdapter = adapters;
                return true;
            }

            tableAdapter = null;
            return false;
        }

        /// <summary>
        /// SchemaVersion is assigned only after all three collections are filled, so a failure
        /// before that leaves the previous version in place.
        /// </summary>
        protected virtual void BuildMapping()
        {
            try
            {
                _logger.Debug("BuildMapping() Started");

                var schemaDescriptor = _schemaProvider.GetSchema();

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("BuildMapping() retrieved schemaDescriptor=\n" +
                                  Newtonsoft.Json.JsonConvert.SerializeObject(schemaDescriptor, Newtonsoft.Json.Formatting.Indented));
                }

                // The schema version is reported as "building" here and "succeeded" at the end;
                // the catch block reports "failed".
                report_schema_build_status(schemaDescriptor.SchemaVersion, "building");

                // Init _tableName2TableAdapter
                _tableName2TableAdapter.Clear();
                _tableName2TableAdapter.AddMany(_schemaAdapterBuilder.BuildTablesAdapters(schemaDescriptor));

                // Init _entityName2TableAdapters
                _entityName2TableAdapters.Clear();
                // Grouping example: tables A and B with entity E, and table C with entity F, give
                // E to [A, B] and F to [C].
                foreach (var tableAdapter in _tableName2TableAdapter.Values)
                {
                    if (!_entityName2TableAdapters.TryGetValue(tableAdapter.EntityName, out var adapters))
                    {
                        adapters = new List<SchemaTableAdapter>();
                        _entityName2TableAdapters[tableAdapter.EntityName] = adapters;
                    }
                    adapters.Add(tableAdapter);
                }

                // Init _observedEntitiesSchema
                _observedEntitiesSchema.Clear();
                _observedEntitiesSchema.AddMany(schemaDescriptor.InputTables.Select(i => i.Entity));

                SchemaVersion = schemaDescriptor.SchemaVersion;

                _logger.Debug("BuildMapping() SUCCESSFUL");
                report_schema_build_status(schemaDescriptor.SchemaVersion, "succeeded");
            }
            catch (Exception e)
            {
                const string strErr = "BuildMapping() Failed. ";
                _logger.Error(strErr, e);
                _splunkReporter.ReportSchemaStatusError(e,
                    Tuple.Create<string, object>("schema_build_status", "failed"),
                    Tuple.Create<string, object>("inner_exception", strErr + e.InnerException?.ToString()));
                // Rethrown so Init's catch logs it and returns false.
                throw;
            }
        }

        private void report_schema_build_status(Version schemaVersion, string message)
        {
            _splunkReporter.ReportSchemaStatus(
                Tuple.Create("schema_build_status", (object)message),
                Tuple.Create("schema_version", (object)(schemaVersion == null ? "EmptySchema" : schemaVersion.ToString()))
                );
        }

        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false), no members are touched; only the flag is
            // set.
            if (pDisposed) { return; }
            if (disposing)
            {
                _tableName2TableAdapter.Clear();
                _entityName2TableAdapters.Clear();
                _observedEntitiesSchema.Clear();
                _schemaVersion = new Version();
                _lock.Dispose();
                ((IDisposable)_schemaMonitor).Dispose();
                _schemaProvider.Dispose();
            }
            pDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SchemaAdapterClient() { Dispose(false); }
    }
}
