/*
 * Base for per-table writers. It keeps the file path, alias and table name from the creation
 * arguments and leaves appending rows, flushing and disposing to subclasses.
 */
using CalnoRix.ZalriVio.Uploader;
using System;
using System.Collections.Generic;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public abstract class TableWriterBase : IDisposable
    {
        protected string _path;

        protected List<InputColumnMap> _columns = new List<InputColumnMap>();
        /// <summary>
        /// Rows appended so far; StreamTableWriter writes its header when this is 0.
        /// </summary>
        protected long count;

        public string FilePath { get => _path; }

        public string TableName { get; protected set; }

        public long DataSize { get; protected set; }

        public string Alias { get; protected set; }

        public TableWriterBase(TableWriterCreationArgs args)
        {
            _path = args.FilePath;
            Alias = args.Alias;
            TableName = args.TableName;
        }

        public abstract void Append(UpdateEntryBase update);

        public abstract void Dispose();

        /// <summary>
        /// Returns a size that PackageStreamSet.FlushAll adds up across writers.
        /// </summary>
        public abstract long Flush(bool writeToDisk);
    }
}
