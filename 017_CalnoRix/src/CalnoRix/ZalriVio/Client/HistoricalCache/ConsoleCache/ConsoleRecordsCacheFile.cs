/*
 * Keeps a per-computer cache of snapshot tables and change events inside one zip package reached
 * through PackageCacheProvider. Each computer has a table file per record type, headed by its
 * column list. It also has an events file, and two shared files track which computers exist.
 * Writes run only while Enabled is true, and each write opens the package, works under m_syncRoot
 * and closes it in a finally block. AddSnapshot and RemoveComputer log timestamped lines to the
 * sequence file. RollingFiles replays that log up to a cutoff time into the computer list, then
 * rewrites each listed computer's events file without the events at or before the cutoff.
 */
using log4net;
using CalnoRix.ZalriVio.Client.FilterSnapshotsExtensions;
using CalnoRix.ZalriVio.Client.HistoricalCache.EventsUpdateManager;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.HistoricalCache;
using CalnoRix.ZalriVio.HistoricalCache.Interfaces;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Text;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
    /// <summary>
    /// Instances hold an open-and-close package provider, so Dispose should be called once the
    /// cache is no longer used; after that every package access throws ObjectDisposedException or
    /// reads nothing.
    /// </summary>
    public class ConsoleRecordsCacheFile : IDisposable
    {
        private PackageCacheProvider m_cacheProvider;
        private bool m_disposed;
        private int m_rollingTime;
        private int m_rollingIntervalTime;
        /// <summary>
        /// Stays DateTime.MinValue until SetLastRollingTime is called, so a first RollingFiles call
        /// uses a cutoff of MinValue plus the interval and trims almost nothing.
        /// </summary>
        private DateTime m_lastRollingTime;
        private CompressionOption m_compressionOption;
        /// <summary>
        /// Applied both when a table header is written and when rows are formatted; the header is
        /// written only when a table file is created, so it reflects the filter in force at that
        /// moment.
        /// </summary>
        private SchemaRole m_schemaRoleFilter;
        private string m_fileName;
        private string m_directoryPath;
        /// <summary>
        /// Defaults to false, and every write path returns at once while it is false; reads do not
        /// check it.
        /// </summary>
        private bool m_enabled;
        /// <summary>
        /// Only feeds the debug log line in UpdateEvents.
        /// </summary>
        private long m_eventCounter;
        /// <summary>
        /// ulong.MaxValue means no size limit, which makes UpdateEvents skip its length check
        /// entirely.
        /// </summary>
        private ulong m_maxLength = ulong.MaxValue;
        /// <summary>
        /// Per-table schema cache filled lazily by GetTableSchema.
        /// </summary>
        private Dictionary<string, ZalriVioTableSchema> m_tableSchemas = new Dictionary<string, ZalriVioTableSchema>();
        /// <summary>
        /// C# lock is re-entrant on the same thread, which is what lets public methods hold this
        /// lock while calling helpers that lock it again.
        /// </summary>
        private object m_syncRoot = new object();
        /// <summary>
        /// BackupFile keeps list indexes 0 to 4 as numbered backups and deletes anything sorted
        /// after them.
        /// </summary>
        private int m_maxBackupFiles = 5;
        /// <summary>
        /// Receives the formatted event lines from UpdateEvents together with their event time and
        /// computer id.
        /// </summary>
        private ConsoleCahceEventsUpdateManager m_eventsUpdateManager;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const String ComputerListFileName = "ComputersList";
        private const String ComputerSequalFileName = "ComputersSequal";
        private const String InformationEventsFileName = "InformationEvents";

        /// <summary>
        /// The default package is RecordsCache.zip in the application base directory; SetPath can
        /// replace it later.
        /// </summary>
        public ConsoleRecordsCacheFile()
        {
            // The trailing backslash is trimmed so the format below does not produce a doubled
            // separator.
            this.DirectoryPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
            this.FileName = "RecordsCache";
            String path = String.Format("{0}\\{1}.zip", this.DirectoryPath, this.FileName);
            this.CompressionOption = CompressionOption.Normal;
            this.m_cacheProvider = new PackageCacheProvider(path);
            this.m_eventsUpdateManager = new ConsoleCahceEventsUpdateManager();
        }

        /// <summary>
        /// The parameterless constructor runs first and builds the provider, and only then is the
        /// given compression option stored.
        /// </summary>
        public ConsoleRecordsCacheFile(CompressionOption compressionOption)
          : this()
        {
            this.CompressionOption = compressionOption;
        }

        /// <summary>
        /// Closes the package from the finalizer if Dispose was never called; the disposing flag
        /// does not change what Dispose(bool) does.
        /// </summary>
        ~ConsoleRecordsCacheFile()
        {
            this.Dispose(false);
        }

        public SchemaRole SchemaRoleFilter
        {
            get
            {
                return this.m_schemaRoleFilter;
            }
            set
            {
                this.m_schemaRoleFilter = value;
            }
        }

        public String FileName
        {
            get
            {
                return this.m_fileName;
            }
            private set
            {
                this.m_fileName = value;
            }
        }

        public String DirectoryPath
        {
            get
            {
                return this.m_directoryPath;
            }
            private set
            {
                this.m_directoryPath = value;
            }
        }

        /// <summary>
        /// Taken from the provider, so after SetPath it reflects the new path rather than
        /// DirectoryPath and FileName.
        /// </summary>
        public String FullPath
        {
            get
            {
                return this.m_cacheProvider.Path;
            }
        }

        public Boolean Enabled
        {
            get
            {
                return this.m_enabled;
            }
            set
            {
                this.m_enabled = value;
            }
        }

        public ulong MaxLength
        {
            get
            {
                return this.m_maxLength;
            }
            set
            {
                this.m_maxLength = value;
            }
        }

        public CompressionOption CompressionOption
        {
            get
            {
                return this.m_compressionOption;
            }
            private set
            {
                this.m_compressionOption = value;
            }
        }

        /// <summary>
        /// Checks the file system directly, so it can be false before the provider has written
        /// anything.
        /// </summary>
        public Boolean Exists
        {
            get
            {
                return File.Exists(this.m_cacheProvider.Path);
            }
        }

        /// <summary>
        /// Compared with MaxLength in UpdateEvents to decide whether new events are dropped.
        /// </summary>
        public long Length
        {
            get
            {
                return this.m_cacheProvider.Length;
            }
        }

        /// <summary>
        /// Creates the target directory if needed, then swaps in a new provider for that path; the
        /// name parts are split out of the path for BackupFile and FileName.
        /// </summary>
        public void SetPath(string path)
        {
            this.DirectoryPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(this.DirectoryPath))
            {
                libSecureStream.SecureStream.CreateDirectory(this.DirectoryPath);
            }
            this.FileName = Path.GetFileNameWithoutExtension(path);
            // Files already cached under the previous provider are not carried over to the new
            // path.
            this.m_cacheProvider = new PackageCacheProvider(path);
        }

        /// <summary>
        /// Called inside the public write methods before any file access; it throws after disposal,
        /// and those methods catch the exception and return.
        /// </summary>
        private void OpenPackage()
        {
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                this.m_cacheProvider.Open();
            }
        }

        /// <summary>
        /// Paired with OpenPackage in the finally blocks; Dispose also calls it and ignores any
        /// failure.
        /// </summary>
        private void ClosePackage()
        {
            lock (this.m_syncRoot)
            {
                this.m_cacheProvider.Close();
            }
        }

        /// <summary>
        /// Copies every part of the package into dirPath, using each part URI as a relative file
        /// name. The package is closed again even if a copy fails.
        /// </summary>
        public void ExtractTo(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                DirectoryInfo dirInfo = libSecureStream.SecureStream.CreateDirectory(dirPath);
            }
            try
            {
                this.OpenPackage();
                foreach (PackagePart part in this.m_cacheProvider.GetParts())
                {
                    String partNameString = part.Uri.ToString().TrimStart(new char[] { '/', '\\' });
                    String extractFilePath = String.Format("{0}\\{1}", dirPath.TrimEnd('\\'), partNameString);
                    // The target is opened with OpenOrCreate, which does not truncate, so an
                    // existing file is deleted first; otherwise a shorter new part would leave old
                    // trailing bytes.
                    if (File.Exists(extractFilePath))
                    {
                        libSecureStream.SecureStream.DeleteFile(extractFilePath);
                    }
                    using (Stream source = part.GetStream())
                    {
                        using (Stream target = libSecureStream.SecureStream.GetFileStream(extractFilePath, FileMode.OpenOrCreate))
                        {
                            // Copies in 1024-byte chunks until Read returns 0, the end of the part
                            // stream.
                            Byte[] num = new Byte[1024];
                            Int32 num1 = 0;
                            while ((num1 = source.Read(num, 0, (Int32)num.Length)) > 0)
                            {
                                target.Write(num, 0, num1);
                            }
                        }
                    }
                }
            }
            finally
            {
                this.ClosePackage();
            }
        }

        /// <summary>
        /// Rebuilds a snapshot from the computer's table files: the first Computers row becomes
        /// Machine, and every row of the other tables fills its collection.
        /// </summary>
        public ComputerSnapshot ReadSnapshot(String computerId)
        {
            ComputerSnapshot cs = new ComputerSnapshot();
            lock (this.m_syncRoot)
            {
                // ReadRecords goes through GetTableFile, which creates a missing table with just
                // its header, so reading an unknown computer leaves empty table files and an unset
                // Machine.
                List<ZalriVioRecordData> lines = this.ReadRecords("Computers", computerId);
                if (lines.Count > 0)
                {
                    cs.Machine = lines[0];
                }
                lines = this.ReadRecords("Sessions", computerId);
                cs.Sessions = new RecordDataCollection();
                foreach (ZalriVioRecordData line in lines)
                {
                    cs.Sessions.Add(line);
                }
                lines = this.ReadRecords("Processes", computerId);
                cs.Processes = new RecordDataCollection();
                foreach (ZalriVioRecordData line in lines)
                {
                    cs.Processes.Add(line);
                }
                lines = this.ReadRecords("LogicalDisks", computerId);
                cs.LogicalDisks = new RecordDataCollection();
                foreach (ZalriVioRecordData line in lines)
                {
                    cs.LogicalDisks.Add(line);
                }
                lines = this.ReadRecords("FsLogixDisks", computerId);
                cs.FsLogixDisks = new RecordDataCollection();
                foreach (ZalriVioRecordData line in lines)
                {
                    cs.FsLogixDisks.Add(line);
                }
                lines = this.ReadRecords("BrowserURL", computerId);
                cs.BrowserURLs = new RecordDataCollection();
                foreach (ZalriVioRecordData line in lines)
                {
                    cs.BrowserURLs.Add(line);
                }
            }
            return cs;
        }

        /// <summary>
        /// Parses events from the computer's events file starting at the given offset; RollingFiles
        /// passes 0 and -1 to read the whole file. Each result pairs the parsed metadata, with its
        /// end-of-row file offset, with the event parsed against its table's columns.
        /// </summary>
        public List<KeyValuePair<RecordEventMetaData, RecordEvent>> ReadEvents(long start, int count, String computerId)
        {
            List<KeyValuePair<RecordEventMetaData, RecordEvent>> list = new List<KeyValuePair<RecordEventMetaData, RecordEvent>>();
            lock (this.m_syncRoot)
            {
                Dictionary<String, List<String>> columnsMapping = new Dictionary<String, List<String>>();
                ICacheFile eventsFile = this.GetEventsFile(computerId);
                // Each entry is the raw line text and the file offset where that line ends.
                List<KeyValuePair<String, long>> events = ReadLines(eventsFile, start, count);
                foreach (KeyValuePair<String, long> line in events)
                {
                    RecordEventMetaData metaData = ZalriVioSchemaFactory.Factory.ParseRecordEventMetaData(line.Key);
                    metaData.FileOffsetOnRowEnd = line.Value;
                    List<String> columns = null;
                    // Column lists are looked up once per table for this call, so ten events of
                    // the same table read that table's header only once.
                    if (!columnsMapping.TryGetValue(metaData.TableName, out columns))
                    {
                        columns = ReadTableColumns(metaData.TableName, computerId);
                        columnsMapping[metaData.TableName] = columns;
                    }
                    RecordEvent evt = ZalriVioSchemaFactory.Factory.ParseRecordEvent(metaData, columns, SerializationContext.Empty);
                    list.Add(new KeyValuePair<RecordEventMetaData, RecordEvent>(metaData, evt));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the header of the table file, whose first line lists the column names separated
        /// by commas, as GetTableFile writes it.
        /// </summary>
        private List<String> ReadTableColumns(String tableName, String computerId)
        {
            StringBuilder line = new StringBuilder();
            List<String> columns = new List<String>();
            ICacheFile columnsFile = this.GetTableFile(tableName, computerId);
            long start = this.ReadText(columnsFile, 0L, 1, line);
            // Line breaks are split characters too, so the newline that ends the header line does
            // not end up in the last column name.
            columns.AddRange(line.ToString().Split(new char[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            return columns;
        }

        /// <summary>
        /// Events live at "computerId/InformationEvents" and the file is created empty on first
        /// access.
        /// </summary>
        private ICacheFile GetEventsFile(String computerId)
        {
            String path = computerId + "/" + ConsoleRecordsCacheFile.InformationEventsFileName;
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                if (!this.m_cacheProvider.FileExists(path))
                {
                    this.m_cacheProvider.CreateFile(path);
                }
                return this.m_cacheProvider.GetFile(path);
            }
        }

        /// <summary>
        /// A missing file is not an error; the call just returns.
        /// </summary>
        private void DeleteCacheFile(String path)
        {
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                if (!this.m_cacheProvider.FileExists(path))
                {
                    return;
                }
                this.m_cacheProvider.DeleteFile(path);
            }
        }

        /// <summary>
        /// Used by RewriteEvents so the events file can be built again from scratch.
        /// </summary>
        private void DeleteEventsFile(String computerId)
        {
            String path = computerId + "/" + ConsoleRecordsCacheFile.InformationEventsFileName;
            this.DeleteCacheFile(path);
        }

        private void DeleteTableFile(String tableName, String computerId)
        {
            String path = computerId + "/" + tableName;
            this.DeleteCacheFile(path);
        }

        /// <summary>
        /// Shared by all computers; each line is "time,type,computerId" and records an add or
        /// remove action.
        /// </summary>
        private ICacheFile GetComputerSequalFile()
        {
            String path = ConsoleRecordsCacheFile.ComputerSequalFileName;
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                if (!this.m_cacheProvider.FileExists(path))
                {
                    this.m_cacheProvider.CreateFile(path);
                }
                return this.m_cacheProvider.GetFile(path);
            }
        }

        private ICacheFile GetComputerListFile()
        {
            String path = ConsoleRecordsCacheFile.ComputerListFileName;
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                if (!this.m_cacheProvider.FileExists(path))
                {
                    this.m_cacheProvider.CreateFile(path);
                }
                return this.m_cacheProvider.GetFile(path);
            }
        }

        /// <summary>
        /// Opens "computerId/tableName". On first use the file is created and its column header is
        /// written, so every table file starts with a header line that ReadRecords and
        /// ReadTableColumns depend on.
        /// </summary>
        private ICacheFile GetTableFile(String tableName, String computerId)
        {
            String path = computerId + "/" + tableName;
            ZalriVioTableSchema schemaTable = this.GetTableSchema(tableName);
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    throw new ObjectDisposedException(this.FileName);
                }
                // An existing file is returned without checking its header against the current
                // schema or filter.
                if (this.m_cacheProvider.FileExists(path))
                {
                    return this.m_cacheProvider.GetFile(path);
                }
                // The header is written with WriteText right after creation, before any caller
                // appends rows.
                this.m_cacheProvider.CreateFile(path);
                StringBuilder line = new StringBuilder();
                ZalriVioSchemaFactory.AppendTableColumns(line, schemaTable, this.SchemaRoleFilter);
                ICacheFile cachedFile = this.m_cacheProvider.GetFile(path);
                this.WriteText(cachedFile, line);
                return cachedFile;
            }
        }

        /// <summary>
        /// Dispatches queued work in list order; snapshots are always written with
        /// SnapshotOptions.Columns, and item types other than the three listed are ignored.
        /// </summary>
        public void HandleItems(List<ConsoleRecordsEventsQueueItem> collection)
        {
            foreach (ConsoleRecordsEventsQueueItem item in collection)
            {
                switch (item.ItemType)
                {
                    case ConsoleRecordsEventQueueItemType.AddSnapshot:
                        this.AddSnapshot(item.Snapshot, SnapshotOptions.Columns, item.ComputerId);
                        break;
                    case ConsoleRecordsEventQueueItemType.RemoveComputer:
                        this.RemoveComputer(item.ComputerId);
                        break;
                    case ConsoleRecordsEventQueueItemType.UpdateEvent:
                        this.UpdateEvents(item.UpdateEventCollection, item.ComputerId);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends the snapshot's machine row and its record collections to the computer's tables,
        /// then logs an AddSnapshot line to the sequence file. Any exception, including disposal,
        /// is swallowed and the package is still closed.
        /// </summary>
        public void AddSnapshot(ComputerSnapshot snapshot, SnapshotOptions sendOptions, String computerId)
        {
            if (!this.Enabled)
            {
                return;
            }
            lock (this.m_syncRoot)
            {
                try
                {
                    this.OpenPackage();
                    const String MachinesTable = "Computers";
                    // Creating the table here on first use also writes its header, so the machine
                    // row lands after it.
                    ICacheFile computerFile = this.GetTableFile(MachinesTable, computerId);
                    ZalriVioTableSchema tableSchema = this.GetTableSchema(MachinesTable);
                    StringBuilder line = new StringBuilder();
                    ZalriVioSchemaFactory.Factory.FormatRecordData(snapshot.Machine, tableSchema, this.SchemaRoleFilter, SerializationContext.Empty, line);
                    this.AppendText(computerFile, line);
                    this.AppendRecords("Sessions", snapshot.Sessions, computerId);
                    this.AppendRecords("Processes", snapshot.Processes, computerId);
                    this.AppendRecords("LogicalDisks", snapshot.LogicalDisks, computerId);
                    this.AppendRecords("FsLogixDisks", snapshot.FsLogixDisks, computerId);
                    this.AppendRecords("BrowserURL", snapshot.BrowserURLs, computerId);
                    ICacheFile eventsFile = this.GetComputerSequalFile();
                    line = new StringBuilder();
                    // The time is written with the invariant culture and the type with the enum
                    // name, for example "AddSnapshot".
                    line.AppendFormat("{0},{1},{2}\r\n", DateTime.Now.ToString(CultureInfo.InvariantCulture), ConsoleRecordsEventQueueItemType.AddSnapshot.ToString(), computerId);
                    this.AppendText(eventsFile, line);
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    this.ClosePackage();
                }
            }
        }

        /// <summary>
        /// Formats every record of one table into one builder and appends it in a single call.
        /// </summary>
        private void AppendRecords(
            String tableName,
            RecordDataCollection records,
            String computerId)
        {
            ICacheFile processesFile = this.GetTableFile(tableName, computerId);
            ZalriVioTableSchema tableSchema = this.GetTableSchema(tableName);
            StringBuilder line = new StringBuilder();
            // A null collection writes no rows, but the table file and its header have already
            // been created above.
            if (records != null)
            {
                foreach (ZalriVioRecordData record in records)
                {
                    ZalriVioSchemaFactory.Factory.FormatRecordData(record, tableSchema, this.SchemaRoleFilter, SerializationContext.Empty, line);
                }
                this.AppendText(processesFile, line);
            }
        }

        /// <summary>
        /// Deletes the named table files of the computer; each missing file is skipped by
        /// DeleteCacheFile.
        /// </summary>
        public void RemoveSnapahot(string computerId)
        {
            this.DeleteTableFile("Computers", computerId);
            this.DeleteTableFile("Sessions", computerId);
            this.DeleteTableFile("Processes", computerId);
            this.DeleteTableFile("Events", computerId);
        }

        /// <summary>
        /// Does not delete any data; it only logs a RemoveComputer line, which RollingFiles later
        /// applies to the computer list.
        /// </summary>
        public void RemoveComputer(String computerId)
        {
            if (!this.Enabled)
            {
                return;
            }
            lock (this.m_syncRoot)
            {
                try
                {
                    this.OpenPackage();
                    ICacheFile versionFile = this.GetComputerSequalFile();
                    StringBuilder line = new StringBuilder();
                    line.AppendFormat("{0},{1},{2}\r\n", DateTime.Now.ToString(CultureInfo.InvariantCulture), ConsoleRecordsEventQueueItemType.RemoveComputer.ToString(), computerId);
                    this.AppendText(versionFile, line);
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    this.ClosePackage();
                }
            }
        }

        /// <summary>
        /// Formats each event against its table schema and hands the line to the events update
        /// manager rather than writing the package directly.
        /// </summary>
        public void UpdateEvents(RecordEventCollection recordEventCollection, String computerId)
        {
            if (!this.Enabled)
            {
                return;
            }

            // Skipped when no limit is set. For example, MaxLength 1,000,000 and Length 1,200,000
            // drop the whole batch, while a length exactly equal to the limit still writes.
            if (m_maxLength < UInt64.MaxValue)
            {
                if (m_maxLength < (ulong)Length)
                {
                    return;
                }
            }

            lock (this.m_syncRoot)
            {
                try
                {
                    this.OpenPackage();
                    Dictionary<String, ZalriVioTableSchema> tableSchemaMapping = new Dictionary<String, ZalriVioTableSchema>();
                    StringBuilder line = new StringBuilder();
                    // Schemas are cached per call, so each table is looked up and its file checked
                    // once per batch.
                    foreach (RecordEvent cue in recordEventCollection.Events)
                    {
                        ZalriVioTableSchema tableSchema = null;
                        // A new builder for every event, so each AppendEvent call gets only that
                        // event's text.
                        line = new StringBuilder();
                        if (!tableSchemaMapping.TryGetValue(cue.Data.TableName, out tableSchema))
                        {
                            // Called for its side effect: it makes sure the table file and header
                            // exist, which ReadEvents later needs to parse these events.
                            ICacheFile file = this.GetTableFile(cue.Data.TableName, computerId);
                            tableSchema = this.GetTableSchema(cue.Data.TableName);
                            tableSchemaMapping[cue.Data.TableName] = tableSchema;
                        }

                        DateTime eventTime = ZalriVioSchemaFactory.Factory.FormatRecordEvent(cue, tableSchema, this.SchemaRoleFilter, SerializationContext.Empty, line);
                        // The returned event time is passed along with the line and the computer
                        // id.
                        m_eventsUpdateManager.AppendEvent(line, eventTime, computerId);

                        log.DebugFormat("Event number: {0}", ++m_eventCounter);
                    }
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    this.ClosePackage();
                }
            }
        }

        /// <summary>
        /// Replaces the computer's events file with the given events in their array order. Each row
        /// is the quoted time stamp, event type, table name and record id, followed by the
        /// formatted record data.
        /// </summary>
        private void RewriteEvents(KeyValuePair<RecordEventMetaData, RecordEvent>[] events, String computerId)
        {
            if (!this.Enabled)
            {
                return;
            }
            lock (this.m_syncRoot)
            {
                // The old file is removed first, and GetEventsFile below creates it again empty,
                // so the rows are appended to a fresh file.
                this.DeleteEventsFile(computerId);
                Dictionary<String, ZalriVioTableSchema> tableSchemaMapping = new Dictionary<String, ZalriVioTableSchema>();
                StringBuilder dataLines = new StringBuilder();
                foreach (KeyValuePair<RecordEventMetaData, RecordEvent> eventData in events)
                {
                    RecordEvent evt = eventData.Value;
                    RecordEventMetaData metaData = eventData.Key;
                    ZalriVioTableSchema tableSchema = null;
                    if (!tableSchemaMapping.TryGetValue(evt.Data.TableName, out tableSchema))
                    {
                        // Ensures each referenced table file and its header exist so the rewritten
                        // events can still be parsed.
                        ICacheFile file = this.GetTableFile(evt.Data.TableName, computerId);
                        tableSchema = this.GetTableSchema(evt.Data.TableName);
                        tableSchemaMapping[evt.Data.TableName] = tableSchema;
                    }
                    StringBuilder sb = dataLines.Append(String.Format("\"{0}\",\"{1}\",\"{2}\",\"{3}\",", metaData.TimeStamp, evt.EventType, evt.Data.TableName, evt.Data.RecordId));
                    ZalriVioSchemaFactory.Factory.FormatRecordData(evt.Data, tableSchema, this.SchemaRoleFilter, SerializationContext.Empty, dataLines);
                }
                // With an empty array the result is an empty events file.
                ICacheFile tableCacheFile = GetEventsFile(computerId);
                this.AppendText(tableCacheFile, dataLines);
            }
        }

        /// <summary>
        /// Returns the cached schema or fetches it from ZalriVioSchemaFactory.Schema and caches it;
        /// repeated calls for one table hit the factory once.
        /// </summary>
        private ZalriVioTableSchema GetTableSchema(String tableName)
        {
            ZalriVioTableSchema schema = null;
            if (this.m_tableSchemas.TryGetValue(tableName, out schema))
            {
                return schema;
            }
            schema = ZalriVioSchemaFactory.Schema[tableName];
            this.m_tableSchemas[tableName] = schema;
            return schema;
        }

        /// <summary>
        /// Writes through the provider; used only for freshly created files, such as table headers
        /// and the rewritten list and sequence files.
        /// </summary>
        private void WriteText(ICacheFile file, StringBuilder text)
        {
            this.m_cacheProvider.WriteText(file, text);
        }

        /// <summary>
        /// Adds text after the file's current contents through the provider.
        /// </summary>
        private void AppendText(ICacheFile file, StringBuilder text)
        {
            this.m_cacheProvider.AppendText(file, text);
        }

        /// <summary>
        /// Parses a table file into records: the header line supplies the column names and every
        /// later non-empty line becomes one record.
        /// </summary>
        private List<ZalriVioRecordData> ReadRecords(String tableName, String computerId)
        {
            List<ZalriVioRecordData> list = new List<ZalriVioRecordData>();
            StringBuilder line = new StringBuilder();
            List<String> columns = new List<String>();
            List<String> data = new List<String>();
            Int64 offset = 0L;
            ICacheFile columnsFile = this.GetTableFile(tableName, computerId);
            // Reads one line from offset 0, the header, and keeps the returned offset so the data
            // read starts after it.
            offset = this.ReadText(columnsFile, offset, 1, line);
            columns.AddRange(line.ToString().Split(new char[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            line = new StringBuilder();
            // -1 is passed for the line count, the same value used by the other whole-file reads.
            offset = this.ReadText(columnsFile, offset, -1, line);
            data.AddRange(line.ToString().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (String lineData in data)
            {
                ZalriVioRecordData record = ZalriVioSchemaFactory.Factory.ParseRecordData(lineData, columns, tableName, SerializationContext.Empty);
                list.Add(record);
            }
            return list;
        }

        /// <summary>
        /// Returns -1 instead of reading once disposed, leaving the builder unchanged.
        /// </summary>
        private long ReadText(ICacheFile file, long offset, int lineCount, StringBuilder text)
        {
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    return -1L;
                }
                return this.m_cacheProvider.ReadText(file, offset, lineCount, text);
            }
        }

        /// <summary>
        /// Returns an empty list once disposed, so ReadEvents then yields no events.
        /// </summary>
        private List<KeyValuePair<String, long>> ReadLines(ICacheFile file, long offset, int lineCount)
        {
            lock (this.m_syncRoot)
            {
                if (this.m_disposed)
                {
                    return new List<KeyValuePair<String, long>>();
                }
                return this.m_cacheProvider.ReadLines(file, offset, lineCount);
            }
        }

        /// <summary>
        /// Closes the package and marks the instance disposed; further package calls then throw or
        /// read nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Failures while closing are ignored so the disposed flag is always set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (this.m_syncRoot)
            {
                try
                {
                    this.ClosePackage();
                }
                catch (Exception)
                {
                }
                this.m_disposed = true;
            }
        }

        /// <summary>
        /// Shifts existing cache files into numbered backups next to the cache path and deletes
        /// files beyond m_maxBackupFiles. Each file's failure is ignored and the rest continue.
        /// </summary>
        public void BackupFile()
        {
            List<String> files = new List<String>();
            DirectoryInfo dirInfo = new DirectoryInfo(this.DirectoryPath);
            foreach (FileInfo line in dirInfo.GetFiles(this.FileName + "*"))
            {
                files.Add(line.FullName);
            }
            // Sorted names put the base file first, for example RecordsCache.zip, then
            // RecordsCache.zip.1, RecordsCache.zip.2.
            files.Sort();
            // Walks from the last index down, so .zip.2 moves to .zip.3 before .zip.1 moves into
            // the freed .zip.2 name, and finally the base file becomes .zip.1.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                try
                {
                    if (i >= this.m_maxBackupFiles)
                    {
                        libSecureStream.SecureStream.DeleteFile(files[i]);
                    }
                    else
                    {
                        // Targets are built from the provider path, so index i becomes
                        // "<path>.<i+1>".
                        libSecureStream.SecureStream.MoveFile(files[i], String.Format("{0}.{1}", this.m_cacheProvider.Path, i + 1));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static String GetFileNameWithoutExtension(ConsoleRecordsCacheFile cache)
        {
            return cache.FileName;
        }

        /// <summary>
        /// Strips everything from the last dot. "a.b.zip" gives "a.b", while ".cache" stays as is
        /// because a dot at index 0 is kept; null or empty input is returned unchanged.
        /// </summary>
        public static String GetFileNameWithoutExtension(String fileName)
        {
            Int32 index = -1;
            if (!String.IsNullOrEmpty(fileName))
            {
                // The assignment inside the condition keeps the dot's index for the Substring
                // call.
                if ((index = fileName.LastIndexOf('.')) > 0)
                {
                    fileName = fileName.Substring(0, index);
                }
            }
            return fileName;
        }

        /// <summary>
        /// Builds a slash-separated form of the path without drive colons or extension. For
        /// example, "C:\Data\RecordsCache.zip" gives "C/Data/RecordsCache".
        /// </summary>
        public static String GetListenURIFormat(String path)
        {
            String fileName = GetFileNameWithoutExtension(Path.GetFileName(path));
            String dirPath = Path.GetDirectoryName(path);
            // Removes drive colons, turns backslashes into slashes and drops any trailing slash
            // before the file name is joined on.
            dirPath = dirPath.Replace(":", String.Empty).Replace('\\', '/').TrimEnd('/');
            return String.Format("{0}/{1}", dirPath, fileName);
        }


        /// <summary>
        /// Only the interval is read by the shown code; RollingFiles adds it, in milliseconds, to
        /// the last rolling time to get the cutoff.
        /// </summary>
        public void SetRollingTime(int rollingTime, int rollingIntervalTime)
        {
            this.m_rollingTime = rollingTime;
            this.m_rollingIntervalTime = rollingIntervalTime;
        }

        /// <summary>
        /// Starts the manager that takes the lines passed from UpdateEvents, with the given
        /// interval in milliseconds.
        /// </summary>
        public void StartEventUpdateManager(int intervalInMilliSec)
        {
            this.m_eventsUpdateManager.StartRegulate(intervalInMilliSec);
        }

        /// <summary>
        /// Marks the start of the current rolling window; RollingFiles calls it itself after
        /// computing its cutoff.
        /// </summary>
        public void SetLastRollingTime()
        {
            this.m_lastRollingTime = DateTime.Now;
        }

        /// <summary>
        /// Trims the cache up to a cutoff time. It applies sequence-file actions up to the cutoff
        /// to the computer list, then drops each listed computer's events at or before the cutoff.
        /// Finally it writes back the list and the sequence actions not yet applied. Errors are
        /// swallowed and the package is closed in finally.
        /// </summary>
        public void RollingFiles()
        {
            if (!this.Enabled)
            {
                return;
            }
            lock (this.m_syncRoot)
            {
                try
                {
                    this.OpenPackage();
                    DateTime rollingEventTime = DateTime.MinValue;
                    Dictionary<String, String> addComputerDictionary = new Dictionary<String, String>();
                    Dictionary<DateTime, HistoricalComputerSequalEvent> historicalHistoricalComputerSequalEventDictionary = new Dictionary<DateTime, HistoricalComputerSequalEvent>();
                    // For example, a last rolling time of 10:00:00 and an interval of 60000 give a
                    // cutoff of 10:01:00.
                    rollingEventTime = this.m_lastRollingTime.Add(TimeSpan.FromMilliseconds(this.m_rollingIntervalTime));
                    // The new last rolling time is taken only after the cutoff is computed from
                    // the old one.
                    this.SetLastRollingTime();

                    ReadComputerList(addComputerDictionary);
                    ReadComputerSequal(historicalHistoricalComputerSequalEventDictionary);

                    if (historicalHistoricalComputerSequalEventDictionary.Count > 0)
                    {
                        ApplySequalEvents(rollingEventTime, addComputerDictionary, historicalHistoricalComputerSequalEventDictionary);
                    }


                    // With no tracked computers the call returns before either file is rewritten.
                    if (addComputerDictionary.Count == 0)
                    {
                        return;
                    }

                    // ReadEvents runs inside this method's open package and lock; 0 and -1 ask for
                    // the whole events file.
                    foreach (String value in addComputerDictionary.Values)
                    {
                        List<KeyValuePair<RecordEventMetaData, RecordEvent>> events = ReadEvents(0, -1, value);
                        int count = events.Count;
                        int newStartIndex = count;

                        // Scans for the first event later than the cutoff and keeps that event and
                        // all after it. With five events and the first later one at index 2,
                        // indexes 2 to 4 are kept.
                        for (int i = 0; i < count; i++)
                        {
                            if ((events[i].Key.TimeStamp.CompareTo(rollingEventTime) > 0))
                            {
                                newStartIndex = i;
                                break;
                            }
                        }

                        // If no event is later than the cutoff, newStartIndex equals count and an
                        // empty array is written, which clears the file.
                        var newEvents = new KeyValuePair<RecordEventMetaData, RecordEvent>[count - newStartIndex];
                        events.CopyTo(newStartIndex, newEvents, 0, count - newStartIndex);
                        RewriteEvents(newEvents, value);
                    }

                    // Both files are rewritten only after every computer's events have been
                    // trimmed.
                    WriteComputerList(addComputerDictionary);
                    WriteComputerSequal(historicalHistoricalComputerSequalEventDictionary);

                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    this.ClosePackage();
                }
            }
        }

        /// <summary>
        /// Rebuilds the sequence file from the actions that ApplySequalEvents left unapplied, one
        /// "time,type,computerId" line each.
        /// </summary>
        private void WriteComputerSequal(Dictionary<DateTime, HistoricalComputerSequalEvent> sequalEvents)
        {
            this.DeleteCacheFile(ComputerSequalFileName);
            StringBuilder line = new StringBuilder();
            foreach (HistoricalComputerSequalEvent hce in sequalEvents.Values)
            {
                line.AppendFormat("{0},{1},{2}\r\n", hce.HistoricalEventTime, hce.HistoricalEventType.ToString(), hce.ComputerId);
            }
            ICacheFile computerList = this.GetComputerSequalFile();
            this.WriteText(computerList, line);
        }

        /// <summary>
        /// Rebuilds the computer list file with one computer id per line.
        /// </summary>
        private void WriteComputerList(Dictionary<String, String> computers)
        {
            this.DeleteCacheFile(ComputerListFileName);
            StringBuilder line = new StringBuilder();
            foreach (String computerId in computers.Values)
            {
                line.AppendFormat("{0}\r\n", computerId);
            }
            ICacheFile computerList = this.GetComputerListFile();
            this.WriteText(computerList, line);
        }

        /// <summary>
        /// Replays add and remove actions in the dictionary's value order until the first one later
        /// than the cutoff. Each applied action is removed from sequalEvents, so only the rest are
        /// written back.
        /// </summary>
        private static void ApplySequalEvents(
            DateTime rollingEventTime,
            Dictionary<String, String> computers,
            Dictionary<DateTime, HistoricalComputerSequalEvent> sequalEvents)
        {
            // The values are copied first so entries can be removed from the dictionary inside the
            // loop.
            HistoricalComputerSequalEvent[] eventArray = new HistoricalComputerSequalEvent[sequalEvents.Count];
            sequalEvents.Values.CopyTo(eventArray, 0);
            Int32 count = eventArray.Length;
            for (Int32 i = 0; i < count; i++)
            {
                HistoricalComputerSequalEvent item = eventArray[i];
                // Stops at the first action later than the cutoff; that action and every action
                // after it stay in sequalEvents.
                if (item.HistoricalEventTime.CompareTo(rollingEventTime) > 0)
                {
                    break;
                }
                switch (item.HistoricalEventType)
                {
                    case ConsoleRecordsEventQueueItemType.AddSnapshot:
                        computers[item.ComputerId] = item.ComputerId;
                        break;
                    case ConsoleRecordsEventQueueItemType.RemoveComputer:
                        if (computers.ContainsKey(item.ComputerId))
                        {
                            Boolean retRemove = computers.Remove(item.ComputerId);
                        }
                        break;
                    default:
                        break;
                }
                // Entries are keyed by time, so this drops the action just applied.
                sequalEvents.Remove(item.HistoricalEventTime);
            }
        }

        /// <summary>
        /// Parses the sequence file into actions keyed by their time. Lines with fewer than three
        /// fields, an unparsable time or an unknown type are skipped.
        /// </summary>
        private void ReadComputerSequal(Dictionary<DateTime, HistoricalComputerSequalEvent> sequalEvents)
        {
            ICacheFile versionsFile = this.GetComputerSequalFile();
            StringBuilder versionsList = new StringBuilder();
            this.ReadText(versionsFile, 0, -1, versionsList);
            String[] versions = versionsList.ToString().Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (versions.Length != 0)
            {
                foreach (String lineData in versions)
                {
                    String[] lineElements = lineData.Split(new Char[] { ',' });
                    // Only the first three comma-separated fields are used; extras are ignored.
                    if (lineElements.Length >= 3)
                    {
                        DateTime historicalDate;
                        // Parsed with DateTime.TryParse under the current culture.
                        if (DateTime.TryParse(lineElements[0], out historicalDate))
                        {
                            // UpdateEvent serves as the marker for an unknown type; only the
                            // literal types "Add" and "Remove" are mapped.
                            ConsoleRecordsEventQueueItemType hceType = ConsoleRecordsEventQueueItemType.UpdateEvent;
                            switch (lineElements[1])
                            {
                                case "Add":
                                    hceType = ConsoleRecordsEventQueueItemType.AddSnapshot;
                                    break;
                                case "Remove":
                                    hceType = ConsoleRecordsEventQueueItemType.RemoveComputer;
                                    break;
                                default:
                                    break;
                            }

                            if (hceType != ConsoleRecordsEventQueueItemType.UpdateEvent)
                            {
                                String computerId = lineElements[2];
                                HistoricalComputerSequalEvent hceu = new HistoricalComputerSequalEvent(historicalDate, hceType, computerId);
                                // Two lines with the same time collapse into one entry, and the
                                // later line wins.
                                sequalEvents[hceu.HistoricalEventTime] = hceu;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every non-empty line of the computer list; the id is both key and value, so
        /// duplicate ids collapse into one entry.
        /// </summary>
        private void ReadComputerList(Dictionary<String, String> computers)
        {
            ICacheFile computerFile = this.GetComputerListFile();
            StringBuilder computerList = new StringBuilder();
            this.ReadText(computerFile, 0, -1, computerList);
            String[] computerIds = computerList.ToString().Split(new Char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (computerIds.Length != 0)
            {
                Int32 count = computerIds.Length;
                for (Int32 i = 0; i < count; i++)
                {
                    computers[computerIds[i]] = computerIds[i];
                }
            }
        }
    }
}
