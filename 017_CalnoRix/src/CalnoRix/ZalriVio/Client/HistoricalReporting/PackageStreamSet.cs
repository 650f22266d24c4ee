/*
 * Keeps one table writer per relative table path for a package, with keys compared
 * case-insensitively. CreateWriter returns the cached writer, or else resolves the table's alias
 * through the schema adapter and asks the IO provider factory for a new one. FlushAll and Dispose
 * then act on every cached writer. CreateWriter, FlushAll and Dispose share one lock, while the
 * size queries read the dictionary without it.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using libSecureStream;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class PackageStreamSet : IWritersProvider
    {
        #region Fields

        private readonly IHistoricalReportingFactory _hrFactory;
        private readonly IIOProviderFactory _ioProviderFactory;
        private readonly ActivitySchemaAdapterClient _schemaAdapterClient;
        /// <summary>
        /// Keyed by relPath, not by directory, so a second request for the same table returns the
        /// first writer even if path differs.
        /// </summary>
        private readonly Dictionary<string, TableWriterBase> _recordsByTitle = new Dictionary<string, TableWriterBase>(StringComparer.InvariantCultureIgnoreCase);
        private readonly object _sync = new object();

        #endregion

        #region Ctor

        public PackageStreamSet(IHistoricalReportingFactory hrFactory, IIOProviderFactory iOProviderFactory, ActivitySchemaAdapterClient schemaAdapterClient)
        {
            if (schemaAdapterClient == null)
            {
                throw new ArgumentNullException("schemaAdapterClient");
            }

            _hrFactory = hrFactory ?? throw new ArgumentNullException(nameof(hrFactory));
            _ioProviderFactory = iOProviderFactory ?? throw new ArgumentNullException(nameof(iOProviderFactory));
            _schemaAdapterClient = schemaAdapterClient;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live dictionary itself, so changes made by callers affect the cached
        /// writers.
        /// </summary>
        public Dictionary<string, TableWriterBase> RecordsByTitle
        {
            get
            {
                return _recordsByTitle;
            }
        }

        #endregion

        #region Methods

        public TableWriterBase CreateWriter(string path, string relPath, bool isOnPrem, DateTime startedTime)
        {
            lock (_sync)
            {
                // The directory is created before the cache lookup, so it is ensured on every
                // call.
                if (!Directory.Exists(path))
                {
                    SecureStream.CreateDirectory(path);
                }

                TableWriterBase result;
                if (_recordsByTitle.TryGetValue(relPath, out result))
                {
                    return result;
                }

                var alias = _schemaAdapterClient.GetTableAlias(relPath);
                if (string.IsNullOrEmpty(alias))
                {
                    // A table with no alias in the schema mapping fails here and nothing is
                    // cached, so a later call checks the mapping again.
                    throw new ArgumentException($"Wasn't able to find the desired input table in the mapping.\r\nTable name: '{relPath}'.");
                }

                result = _ioProviderFactory.CreateTableWriter(new TableWriterCreationArgs(_hrFactory, alias, path, relPath, isOnPrem));
                _recordsByTitle[relPath] = result;
                return result;
            }
        }


        public long GetTotalDataSize()
        {
            return _recordsByTitle.Values.Sum(item => item.DataSize);
        }

        public void Dispose()
        {
            lock (_sync)
            {
                foreach (var table in _recordsByTitle.Values)
                {
                    table.Dispose();
                }

                _recordsByTitle.Clear();
            }
        }

        /// <summary>
        /// Returns the sum of the sizes each writer reports from Flush; writeToDisk is passed
        /// through unchanged.
        /// </summary>
        public long FlushAll(bool writeToDisk)
        {
            long totalSize = 0;

            lock (_sync)
            {
                foreach (var table in _recordsByTitle.Values)
                {
                    totalSize += table.Flush(writeToDisk);
                }
            }

            return totalSize;
        }

        public Dictionary<string, long> GetFileSizes()
        {
            // Keyed by alias; two writers with the same alias make ToDictionary throw
            // ArgumentException.
            var sizes = _recordsByTitle.Values.ToDictionary(record => record.Alias, _ => _.DataSize);

            return sizes;
        }

        #endregion
    }

}
