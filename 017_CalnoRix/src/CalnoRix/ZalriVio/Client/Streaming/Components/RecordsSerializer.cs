/*
 * Turns a packet of per-table record batches into Parquet files on disk and, when at least one
 * file is written, stores the packet in the database and queues it. Serialize runs under a lock
 * and calls TryRecordPacket. WriteToDisk appends each file's records to the provider's serializer
 * for its table, flushes them to the file path, and then UpdateFileStatusAndHash records status,
 * hash and size; failed files are dropped from the packet. TryRecordPacket then marks the packet
 * Closed and inserts it, or on an exception marks it Error, deletes its record and removes its
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using CalnoRix.ZalriVio.CommonTypes;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Database;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class RecordsSerializer
    {
        private static readonly ILog                            _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.RecordsSerializer");
        /// <summary>
        /// Packets that were written and stored go here; Count reports its size.
        /// </summary>
        private readonly        ConcurrentDeque<PacketDescription> _concurrentDeque;
        private readonly        IDBCollection<PacketDescription>   _packetDescriptorsIdb;
        private readonly        IStreamingSerializersProvider   _streamingSerializersProvider;
        private readonly        StreamingSplunkLogger           _splunkLogger = new StreamingSplunkLogger();
        private readonly        ISecuredSystemIOOperator          _management = new SecuredSystemIOOperator();
        /// <summary>
        /// Makes whole Serialize calls run one at a time, so packets pass through the provider's
        /// serializers in turn.
        /// </summary>
        private readonly        object                          _syncRoot = new object();

        public RecordsSerializer(IStreamingSerializersProvider streamingSerializersProvider,
            IDBCollection<PacketDescription> packetDescriptorsIdb,
            ConcurrentDeque<PacketDescription> blockingCollection)
        {
            _packetDescriptorsIdb = packetDescriptorsIdb;
            _concurrentDeque = blockingCollection;
            _streamingSerializersProvider = streamingSerializersProvider;
            // Starts from a cleared provider, the same state each successful packet leaves behind.
            _streamingSerializersProvider.Clear();
        }

        public int Count { get { return _concurrentDeque.Count; } }

        public void Clear()
        {
            _streamingSerializersProvider.Clear();
        }

        public void Serialize(PacketDescription desc)
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("Serialize(ID={0} TimeStamp={1}, RecordsCount={2}, monitorId={3}) called", desc.ID, desc.TimeStamp, desc.RecordsCount, desc.MonitorId));
            }

            lock (_syncRoot)
            {
                // Only a packet that kept at least one file and was inserted into the database is
                // queued; any other outcome is only logged here.
                if (TryRecordPacket(desc))
                {
                    _concurrentDeque.Enqueue(desc);
                    // Clear the provider after each stored packet, as the constructor does, so the
                    // next packet starts from the same state.
                    _streamingSerializersProvider.Clear();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("Serialize  desc.ID=" + desc.ID + " finished successfully");
                    }
                }
                else
                {
                    _logger.Error(string.Format("Serialize failed on (ID={0} TimeStamp={1}, RecordsCount={2}, monitorId={3}) called", desc.ID, desc.TimeStamp, desc.RecordsCount, desc.MonitorId));
                }
            }
        }

        private bool TryRecordPacket(PacketDescription packetDescr)
        {
            try
            {
                WriteToDisk(packetDescr);
                // Example: three files where one fails in WriteToDisk and is removed leave two, so
                // the packet is Closed and inserted; if all three fail the count is 0, and the
                // packet is ignored with a warning and false is returned without touching the
                // database or the folder.
                if (packetDescr.Files2Upload.Count > 0)
                {
                    packetDescr.Status = PacketStatusEnum.Closed;
                    // The second argument selects the packet's ID as its document key.
                    _packetDescriptorsIdb.InsertOne(packetDescr, packetDescription => ((IDbDocument)packetDescription).ID);
                    return true;
                }
                _logger.Warn(string.Format("Packet {0} from {1} have no files therefore it will be ignored", packetDescr.ID, packetDescr.TimeStamp));
            }
            catch (Exception exception)
            {
                // Reached when WriteToDisk or the insert throws; per-file failures are caught
                // inside WriteToDisk and don't end up here.
                packetDescr.Status = PacketStatusEnum.Error;
                _logger.Error(string.Format("Packet {0} from {1} have error", packetDescr.ID, packetDescr.TimeStamp), exception);
                //report the entire exception once (usually when unable to write)
                _splunkLogger.ReportPackageStatusError(exception, "TryRecordPacket failed", packetDescr);

                // Attempts to remove any stored record with this ID and the packet's folder, so an
                // errored packet isn't left half stored.
                _packetDescriptorsIdb.TryDeleteOne(descriptor => descriptor.ID == packetDescr.ID, p => ((IDbDocument)p).ID);
                _management.TryRemoveFolder(packetDescr.FolderPath, false);
            }
            return false;

        }

        private void WriteToDisk(PacketDescription packetDescription)
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug(string.Format("WriteToDisk stating on packetDescription.ID={0} packetDescription.TableName={1} packetDescription.RecordsCount={2} packetDescription.TimeStamp={3}", packetDescription.ID, packetDescription.TableName, packetDescription.RecordsCount, packetDescription.TimeStamp));
            }
            // Failed files are collected here and removed after the loop rather than while
            // Files2Upload is being enumerated.
            var removedFiles = new System.Collections.Generic.List<FileForUpload>();
            foreach (var file2Upload in packetDescription.Files2Upload)
            {
                try
                {
                    // The provider supplies the serializer for this file's table; the Flush that
                    // follows writes what was appended to the file's own path.
                    var parquetSerializer = _streamingSerializersProvider.GetSerializer(file2Upload.TableName);
                    // One stopwatch, restarted between steps, gives three separate durations:
                    // Append, Flush and the status/hash update.
                    var stopwatch = Stopwatch.StartNew();
                    parquetSerializer.Append(file2Upload.Records);
                    file2Upload.AppendDuration = stopwatch.ElapsedMilliseconds;
                    stopwatch.Restart();
                    var bytes = parquetSerializer.Flush(file2Upload.FullFileName);
                    file2Upload.FlushDuration = stopwatch.ElapsedMilliseconds;
                    stopwatch.Restart();
                    UpdateFileStatusAndHash(file2Upload);
                    file2Upload.UpdateMetadataDuration = stopwatch.ElapsedMilliseconds;
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("WriteToDisk packetDescription.ID=" + packetDescription.ID + " " +
                                      string.Format("packetDescription.TimeStamp={0} ", packetDescription.TimeStamp) +
                                      string.Format("Append elapsedMilliseconds={0} ", file2Upload.AppendDuration) +
                                      string.Format("Flush elapsedMilliseconds={0} ", file2Upload.FlushDuration) +
                                      string.Format("UpdateMetaData elapsedMilliseconds={0}", file2Upload.UpdateMetadataDuration));
                    }
                    _splunkLogger.ReportFileStatus(packetDescription, file2Upload);
                }
                catch (Exception exception)
                {
                    // A failed file is marked Error and reported, but the loop goes on with the
                    // packet's other files.
                    file2Upload.Status = FileUploadStatusEnum.Error;
                    var message = string.Format("WriteToDisk failed on file2Upload.TableName={0} file2Upload.Records.Count={1}", file2Upload.TableName, file2Upload.Records.Count);
                    _logger.Error(message, exception);
                    _splunkLogger.ReportFileStatusError(exception, message, packetDescription, file2Upload);
                    removedFiles.Add(file2Upload);
                }
            }

            foreach (var fileForUpload in removedFiles)
            {
                // A false result is only logged and doesn't stop the remaining removals.
                if (!packetDescription.Files2Upload.Remove(fileForUpload))
                {
                    _logger.Error("failed to remove file of " + fileForUpload.FullFileName + " from Files2Upload list");
                }
            }
                
            
        }

        /// <summary>
        /// Must run after Flush has written the file, since the hash and the size are read from the
        /// file on disk.
        /// </summary>
        private static void UpdateFileStatusAndHash(FileForUpload file2Upload)
        {
            file2Upload.Status = FileUploadStatusEnum.Serialized;
            var fileInfo = new FileInfo(file2Upload.FullFileName);
            file2Upload.Hash = HashProvider.CalcHash(fileInfo);
            file2Upload.TotalBytes = fileInfo.Length;
            // Set only after the hash and size are read, so a failure before this point leaves
            // Records in place for the error message in WriteToDisk.
            file2Upload.Records = null; //release memory
        }
    }
}
