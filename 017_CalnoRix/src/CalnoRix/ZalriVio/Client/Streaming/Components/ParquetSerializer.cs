/*
 * Buffers records for one table as in-memory Parquet rows and writes them out as a Gzip-compressed
 * Parquet file on demand. Append turns each summary's field values into a row of the shared table.
 * Flush encodes the whole table into a memory stream, empties the table and hands the stream to
 * the file-system operator. Both take the same lock, so appends and the encode-and-clear step
 * don't interleave, while the file write itself runs outside the lock.
 */
using Parquet;
using Parquet.Data;
using Parquet.Data.Rows;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class ParquetSerializer : IRecordSerializer
    {
        /// <summary>
        /// Shared by the table and by the writer in GetMemoryStreamOfData, so the file is written
        /// with the same columns the rows were built for.
        /// </summary>
        private readonly Schema                 _schema;
        private readonly Table                  _table;
        private readonly string                 _tableName;
        /// <summary>
        /// Guards _table across Append and Flush.
        /// </summary>
        private readonly object                 _syncRoot = new object();
        private readonly ILog                   _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.ParquetSerializer");
        private readonly ISecuredSystemIOOperator _management = new SecuredSystemIOOperator();

        public ParquetSerializer(string tableName, params Field[] fields)
        {
            _tableName = tableName;
            _schema = new Schema(fields);
            _table = new Table(_schema);
        }

        public string TableName { get { return _tableName; } }

        public int RowsCount { get { return _table.Count; } }

        public void Append(IEnumerable<SchemaRecordSummary> schemaRecordSummaries)
        {
            lock (_syncRoot)
            {
                try
                {
                    foreach (var schemaRecordSummary in schemaRecordSummaries)
                    {
                        // One row per summary: the values of FieldName2Data, in that collection's
                        // enumeration order, become the row's cells, so that order has to line up
                        // with the schema's fields.
                        Row row = new Row(((IEnumerable<IValueTypePair>)schemaRecordSummary.FieldName2Data.Values).Select(c => c.Value));
                        _table.Add(row);
                    }
                }
                catch (Exception exception)
                {
                    // If one summary fails, rows added before it stay in the table; the exception
                    // is logged and rethrown.
                    _logger.Error(exception);
                    throw;
                }
            }

        }

        public long Flush(string fullFilePath)
        {
            try
            {
                MemoryStream memStream = null;
                lock (_syncRoot)
                {
                    // An empty table writes nothing and reports 0, for example on a second Flush
                    // with no Append in between.
                    if (_table.Count == 0)
                    {
                        _logger.Warn("Flush - _table is empty." + "TableName=" + TableName + " fullFilePath=" + fullFilePath);
                        return 0;
                    }

                    memStream = GetMemoryStreamOfData();

                    // Clearing inside the lock right after encoding sends rows appended later to
                    // the next flush; because this happens before the write, a failing write
                    // doesn't bring these rows back.
                    _table.Clear();
                }
                // The write runs outside the lock, so Append isn't held up by file I/O.
                return _management.WriteToFileSystem(fullFilePath, memStream);
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                throw;
            }
        }

        private MemoryStream GetMemoryStreamOfData()
        {
            MemoryStream memStream = new MemoryStream();
            // Disposing the writer at the end of the using block finishes the Parquet data in
            // memStream before the stream is returned.
            using (ParquetWriter parquetWriter = new ParquetWriter(_schema, memStream)
                                                 {
                                                     CompressionMethod = CompressionMethod.Gzip
                                                 })
            {
                parquetWriter.Write(_table);
            }
            return memStream;
        }

    }
}
