/*
 * Keeps an activity schema descriptor in an XML file cache named by a caller-supplied postfix. The
 * descriptor is wrapped in HistoricalReportingCacheFile before saving and unwrapped after loading.
 * Delete, load and save take a lock that subclasses can also take, and the load and save methods
 * can be overridden.
 */
using log4net;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class ZalriVioActivitySchemaProviderBase
    {
        protected readonly ILog _log;

        private readonly HistoricalReportingCache<HistoricalReportingCacheFile> _fileCache;

        protected readonly object _fileCacheGuard = new object();

        public ZalriVioActivitySchemaProviderBase(string uniqueSchemaFilePostFix,  ILog log)
        {
            _log = log;
            //user of this instance must ensure that the uniqueSchemaFilePostFix is applicable for the reload cache. we will not verify this extra effort level here //
            _fileCache = new HistoricalReportingCache<HistoricalReportingCacheFile>(
                uniqueSchemaFilePostFix,
                new XmlFileSerializer<HistoricalReportingCacheFile>()
                );
        }

        public void ResetSchema()
        {
            lock (_fileCacheGuard)
            {
                _fileCache.DeleteCache();
            }
        }

        protected virtual ZalriVioActivitySchemaDescriptor LoadSchemaDescriptor()
        {
            lock (_fileCacheGuard)
            {
                var isFileRead = _fileCache.TryLoad();

            }

            // A null Data yields null rather than throwing; the TryLoad result is not checked.
            return _fileCache.Data?.SchemaDescriptor;
        }

        protected virtual void SaveSchemaDescriptor(ZalriVioActivitySchemaDescriptor schemaDescriptor)
        {
            lock (_fileCacheGuard)
            {
                // A new wrapper is built on every save, so only the descriptor is persisted.
                var cacheToSave = new HistoricalReportingCacheFile
                {
                    SchemaDescriptor = schemaDescriptor
                };
                _fileCache.Save(cacheToSave);
            }
        }
    }
}
