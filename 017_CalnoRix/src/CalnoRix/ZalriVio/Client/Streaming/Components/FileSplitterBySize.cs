/*
 * Cuts one table's linked list of record summaries into consecutive chunks of at most MaxRows
 * records and wraps each chunk in a FileForUpload with a new Guid id, a path under the given
 * folder and status Created. Split copies the list into a List, lets SplitList yield range slices
 * in order, and numbers the resulting files from zero. Only a FileInfo is built for each path, so
 * no file is written to disk here.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    /// <summary>
    /// Splits the records of a table into files for upload
    /// </summary>
    public class FileSplitterBySize : IFileSplitter
    {
        private const int DEFAULT_MAX_ROWS = 30 * 1000;
        private static readonly ILog _log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.FileSplitterBySize");
        private readonly int _defaultMaxRows = DEFAULT_MAX_ROWS;

        public FileSplitterBySize(int maxRows)
        {
            // Zero or negative values are logged and ignored, so the field keeps its initializer
            // of 30,000 rows and MaxRows stays positive.
            if (maxRows <= 0)
            {
                _log.Warn($"FileSplitterBySize ctor invalid arg maxRows={maxRows}, MaxRows will be set to the default value of {DEFAULT_MAX_ROWS} rows");
                return;
            }
            _defaultMaxRows = maxRows;
        }

        public int MaxRows => _defaultMaxRows;

        public IList<FileForUpload> Split(string folderPath, KeyValuePair<string, LinkedList<SchemaRecordSummary>> tableName2Records)
        {
            IList<FileForUpload> result = new List<FileForUpload>();
            string tableName = tableName2Records.Key;
            _log.Debug($"Split start folderPath={folderPath}, keyValuePair.Key={tableName}, keyValuePair.Value.Count={tableName2Records.Value.Count}, " +
                $"MaxRows={MaxRows}");
            try
            {
                int counter = 0;
                // For 70,001 records and MaxRows 30,000, SplitList yields slices of 30,000, 30,000
                // and 10,001; an empty list yields none, so an empty result is returned.
                foreach (var lst in SplitList(tableName2Records.Value.ToList(), MaxRows))
                {
                    _log.Debug($"SplitList array[{counter}].Count={lst.Count}");
                    Guid fileId = Guid.NewGuid();
                    // The name joins table name, chunk index and Guid, for example T_2_<guid>, so
                    // names stay distinct even when Split runs again for the same table.
                    FileInfo fi = new FileInfo(Path.Combine(folderPath, $"{tableName}_{counter}_{fileId}"));
                    var file = new FileForUpload()
                    {
                        ID = fileId.ToString(),
                        FullFileName = fi.FullName,
                        Status = FileUploadStatusEnum.Created,
                        TableName = tableName,
                        NumOfRecords = lst.Count,
                        Records = lst
                    };
                    result.Add(file);

                    counter++;
                } 
            }
            catch (Exception exp)
            {
                _log.Error($"Split failed on folderPath={folderPath}, keyValuePair.Key={tableName}, keyValuePair.Value.Count={tableName2Records.Value.Count}, " +
                    $"MaxRows={MaxRows}", exp);
                // The failure is logged together with its inputs and rethrown unchanged, so
                // callers still receive the original exception.
                throw;
            }
            _log.Debug($"Split finished on folderPath={folderPath}, keyValuePair.Key={tableName}, keyValuePair.Value.Count={tableName2Records.Value.Count}, " +
                   $"MaxRows={MaxRows}, splittedFiles.Count={result.Count}");
            return result;
        }


        /// <summary>
        /// Lazy iterator: each slice comes from List.GetRange, starting at i and holding at most
        /// nSize items. Split always passes MaxRows here, which the constructor keeps above zero.
        /// </summary>
        public static IEnumerable<IList<T>> SplitList<T>(List<T> items, int nSize)
        {
            for (int i = 0; i < items.Count; i += nSize)
            {
                // Math.Min trims the last slice to the items left; with 70,001 items and nSize
                // 30,000, i=60,000 gives a count of 10,001.
                yield return items.GetRange(i, Math.Min(nSize, items.Count - i));
            }
        }
    }
}
