/*
 * Keeps a single schema descriptor in a file cache named by a caller-supplied postfix and stored
 * as JSON. Delete, load and save each run under one private lock, so subclasses can read and write
 * the same file from several threads.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class ActivitySchemaProviderBase
    {
        protected readonly ILog _log;

        private readonly HistoricalReportingCache<ZalriVioSchemaDescriptor> _fileCache;

        private readonly object _fileCacheGuard = new object();

        protected ActivitySchemaProviderBase(string uniqueSchemaFilePostFix, ILog log)
        {
            _log = log;
            //user of this instance must ensure that the uniqueSchemaFilePostFix is applicable for the reload cache. we will not verify this extra effort level here //
            _fileCache = new HistoricalReportingCache<ZalriVioSchemaDescriptor>(
                uniqueSchemaFilePostFix,
                new JsonFileSerializer<ZalriVioSchemaDescriptor>()
                );
        }

        public void ResetSchema()
        {
            lock (_fileCacheGuard)
            {
                _fileCache.DeleteCache();
            }
        }

        protected ZalriVioSchemaDescriptor LoadSchemaDescriptor()
        {
            lock (_fileCacheGuard)
            {
                var fileRead = _fileCache.TryLoad();
                // The boolean from TryLoad is not checked, so callers must judge the descriptor
                // from Data itself.
                return _fileCache.Data;
            }
        }

        protected void SaveSchemaDescriptor(ZalriVioSchemaDescriptor schemaDescriptor)
        {
            lock (_fileCacheGuard)
            {
                _fileCache.Save(schemaDescriptor);

            }

            // This runs after the lock is released and is reached only when Save returned without
            // throwing.
            _log.Info("SaveSchemaDescriptor succeeded");
        }
    }
}
