using System.Collections.Generic;
using System.IO;
using CalnoRix.ZalriVio.Uploader;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// What a table writer is created from: the file it writes, the table's name and alias, and
    /// either the activity factory whose crypto stream the file is written through or the
    /// table's columns.
    /// </summary>
    public class TableWriterCreationArgs
    {
        /// <summary>
        /// A writer of an activity package: <paramref name="filePath"/> is the table's file and
        /// <paramref name="relPath"/> its relative path, which names the table.
        /// </summary>
        public TableWriterCreationArgs(IHistoricalReportingFactory factory, string alias, string filePath, string relPath, bool isOnPrem)
        {
            Factory = factory;
            Alias = alias;
            FilePath = filePath;
            RelPath = relPath;
            TableName = relPath;
            IsOnPrem = isOnPrem;
        }

        /// <summary>
        /// A writer of a table in a folder: the file is named after the table.
        /// </summary>
        public TableWriterCreationArgs(string tableName, string folderPath, List<InputColumnMap> columns)
        {
            TableName = tableName;
            FilePath = Path.Combine(folderPath, tableName);
            Columns = columns;
        }

        public IHistoricalReportingFactory Factory { get; private set; }

        public string Alias { get; private set; }

        public string FilePath { get; private set; }

        public string RelPath { get; private set; }

        public string TableName { get; private set; }

        public bool IsOnPrem { get; private set; }

        public List<InputColumnMap> Columns { get; private set; }
    }
}
