/*
 * Drains a queue of packet descriptions one packet per timer tick, uploading each packet's files
 * and deciding the packet's final state. Control runs from the tick through the per-packet step
 * and the per-file loop, then down to a retrying read-and-send routine and the HTTP content
 * builder and uploader. A packet whose files all end Uploaded, or whose file list empties after
 * missing and invalid files are dropped, is reported through PacketDescriptionUploadedEvent. Any
 * other packet is written back to the packet store and re-queued at the tail for a later tick.
 * Counters and event delegates are updated with Interlocked operations because ticks and
 * subscribers may run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using libSecureStream;
using Newtonsoft.Json;
using CalnoRix.BasicUtils;
using CalnoRix.General;
using CalnoRix.ZalriVio.Database;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Api.Client.Common;
using CalnoRix.ZalriVio.Api.Client.Common.Client;
using CalnoRix.ZalriVio.Api.Client.Common.Uploader;
using CalnoRix.ZalriVio.Client.Common.Telemetry;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.DataMessageConvertor;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Infra;
using CalnoRix.ZalriVio.Infra.ConfigurationCenter;
using CalnoRix.ZalriVioMiddleware.Store;
using Timer = System.Timers.Timer;
using File = System.IO.File;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public partial class AutoPacketDescriptorUploader : TickAtATimeTimerBase
    {
        /// <summary>
        /// Interlocked.Read and Interlocked.Exchange keep each 64-bit read and write atomic, so a
        /// value is never seen half-written on 32-bit platforms. A ++ through the property is still
        /// a separate read followed by a separate write.
        /// </summary>
        public long UploadingPacketsCount { get { return Interlocked.Read(ref _uploadingPacketsCount); } set { Interlocked.Exchange(ref _uploadingPacketsCount, value); } }
        public long UploadedPacketsCount { get { return Interlocked.Read(ref _uploadedPacketsCount); } set { Interlocked.Exchange(ref _uploadedPacketsCount, value); } }
        public long ErrorPacketsCount { get { return Interlocked.Read(ref _errorPacketsCount); } set { Interlocked.Exchange(ref _errorPacketsCount, value); } }
        public long RollbackPacketsCount { get { return Interlocked.Read(ref _rollbackPacketsCount); } set { Interlocked.Exchange(ref _rollbackPacketsCount, value); } }
        /// <summary>
        /// Lock-free add and remove: a new combined delegate is built from the snapshot and swapped
        /// in only if the field still holds that snapshot. Otherwise the loop retries with the
        /// value another thread stored, so no concurrent subscription is lost.
        /// </summary>
        public event Action<FileForUpload> InvalidFileFoundEvent
        {
            add
            {
                Action<FileForUpload> oldHandler;
                Action<FileForUpload> currentHandler = _invalidFileFoundEvent;
                do
                {
                    oldHandler = currentHandler;
                    Action<FileForUpload> newHandler = (Action<FileForUpload>)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _invalidFileFoundEvent, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove
            {
                Action<FileForUpload> oldHandler;
                Action<FileForUpload> currentHandler = _invalidFileFoundEvent;
                do
                {
                    oldHandler = currentHandler;
                    Action<FileForUpload> newHandler = (Action<FileForUpload>)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _invalidFileFoundEvent, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }
        /// <summary>
        /// Uses the same compare-and-swap retry pattern as InvalidFileFoundEvent. Raised once per
        /// packet that reaches a final state, either Uploaded or Error.
        /// </summary>
        public event Action<PacketDescription> PacketDescriptionUploadedEvent
        {
            add
            {
                Action<PacketDescription> oldHandler;
                Action<PacketDescription> currentHandler = _packetDescriptionUploadedEvent;
                do
                {
                    oldHandler = currentHandler;
                    Action<PacketDescription> newHandler = (Action<PacketDescription>)Delegate.Combine(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _packetDescriptionUploadedEvent, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove
            {
                Action<PacketDescription> oldHandler;
                Action<PacketDescription> currentHandler = _packetDescriptionUploadedEvent;
                do
                {
                    oldHandler = currentHandler;
                    Action<PacketDescription> newHandler = (Action<PacketDescription>)Delegate.Remove(oldHandler, value);
                    currentHandler = Interlocked.CompareExchange(ref _packetDescriptionUploadedEvent, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Each tick processes at most one queued packet.
        /// </summary>
        protected override async Task OnTickAsync(CancellationToken token)
        {
            await UploadPackets(token);
        }
        /// <summary>
        /// Dequeues a single packet and uploads it. Cancellation is logged and rethrown to the
        /// caller. Any other exception is logged and swallowed, so later ticks keep processing the
        /// queue.
        /// </summary>
        private async Task UploadPackets(CancellationToken cancelationToken)
        {
            try
            {
                cancelationToken.ThrowIfCancellationRequested();
                _log.Debug($@"UploadPackets started _uploadingQ.Count={_uploadingQ.Count}");
                // An empty queue is not an error and only produces a debug line. A packet
                // re-queued by RollBackPackage comes back out here after every packet ahead of it.
                if (_uploadingQ.TryDequeue(out PacketDescription packetDescription))
                {
                    _log.Debug($"UploadPackets uploading PacketDescriptor {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}");
                    await UploadPacketDescriptorAsync(cancelationToken, packetDescription);
                }
                else
                {
                    _log.Debug($@"UploadPackets no packets to upload _uploadingQ.Count={_uploadingQ.Count}");
                }
            }
            catch (OperationCanceledException ex)
            {
                _log.Warn("UploadPackets operation cancelled manually", ex);
                throw;
            }
            catch (Exception ex)
            {
                _log.Error("UploadPackets failed.", ex);
            }
        }

        /// <summary>
        /// Decides the packet's fate from three outcomes. If every remaining file is Uploaded, the
        /// packet is marked Uploaded and reported. If no files are left after cleanup, it is marked
        /// Error and reported. Otherwise it is rolled back and re-queued. Packets that fail
        /// validation are marked Error and reported without any file being touched.
        /// </summary>
        private async Task UploadPacketDescriptorAsync(CancellationToken cancelationToken, PacketDescription packetDescription)
        {
            // Counted before the null check, so a null entry taken from the queue also increments
            // this counter.
            UploadingPacketsCount++;
            if (packetDescription == null)
            {
                _log.Error(new ArgumentNullException(nameof(packetDescription)));
                return;
            }
            if (_packetDescriptorValidator.IsValid(packetDescription) == false)
            {
                ErrorPacketsCount++;
                _log.Error(new ArgumentNullException($"{nameof(packetDescription.Files2Upload)}"));
                packetDescription.Status = PacketStatusEnum.Error;
                RaisePacketDescriptionUploadedEvent(packetDescription);
                return;
            }
            var isUploadPacketSucceeded = await TryUploadPacketAsync(packetDescription, cancelationToken);
            if (isUploadPacketSucceeded)
            {
                UploadedPacketsCount++;
                if (_log.IsDebugEnabled)
                    _log.Debug($"UploadingPacketDescriptor successfully uploaded PacketDescriptor {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}");
                else
                    _log.Info($"UploadingPacketDescriptor successfully uploaded PacketDescriptor.Id={packetDescription.ID} FolderPath={packetDescription.FolderPath}");
                packetDescription.Status = PacketStatusEnum.Uploaded;
                RaisePacketDescriptionUploadedEvent(packetDescription);
            }
            else if (IsThereNoFileToUpoad(packetDescription))
            {
                ErrorPacketsCount++;
                _log.Error($"UploadingPacketDescriptor failed. No files left to upload PacketDescriptor.Id={packetDescription.ID} FolderPath={packetDescription.FolderPath}");
                packetDescription.Status = PacketStatusEnum.Error;
                RaisePacketDescriptionUploadedEvent(packetDescription);
            }
            else
            {
                RollbackPacketsCount++;
                RollBackPackage(packetDescription);
            }
        }

        /// <summary>
        /// Persists the packet's current progress to the store and then puts the packet back on the
        /// in-memory queue. The stored record keeps per-file statuses and try counts, and the next
        /// attempt resumes from the same in-memory object.
        /// </summary>
        private void RollBackPackage(PacketDescription packetDescription)
        {
            _log.Warn($"HandlePacketDescriptorUploadingFlow failed to fully upload PacketDescriptor {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}");
            // Matches the stored document by ID and copies only Status, Files2Upload and
            // UploadTries. Files removed as invalid or missing are therefore dropped from the
            // stored record too.
            _packetDescriptionStore.TryUpdateField(packetDescriptorInStore => packetDescriptorInStore.ID == packetDescription.ID,
                document => ((IDbDocument)document).ID,
                (storedPacketDescriptor) =>
                {
                    storedPacketDescriptor.Status = packetDescription.Status;
                    storedPacketDescriptor.Files2Upload = packetDescription.Files2Upload;
                    storedPacketDescriptor.UploadTries = packetDescription.UploadTries;
                });
            _log.Debug($"RollBackPackage adding PacketDescriptor.ID={packetDescription.ID} back to the uploading Q Count={_uploadingQ.Count}");
            // Enqueued at the tail, so other waiting packets get a turn before this one is tried
            // again.
            _uploadingQ.Enqueue(packetDescription);
            _log.Debug($"RollBackPackage added PacketDescriptor.ID={packetDescription.ID} back to the uploading Q Count={_uploadingQ.Count}");
        }

        private bool IsThereNoFileToUpoad(PacketDescription packetDescription)
        {
            return packetDescription.Files2Upload.Count == 0;
        }
        /// <summary>
        /// Uploads every file not yet Uploaded, one after another, and reports telemetry per file.
        /// It then removes Invalid and FileNotFound files and returns true only if every remaining
        /// file is Uploaded. Any exception outside the per-file handling is logged and turns into
        /// false.
        /// </summary>
        private async Task<bool> TryUploadPacketAsync(PacketDescription packetDescription, CancellationToken cancelationToken = default(CancellationToken))
        {
            if (_log.IsDebugEnabled) _log.Debug($"TryUploadPacket trying to upload PacketDescriptor {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}");
            else _log.Info($"TryUploadPacket trying to upload PacketDescriptor.Id={packetDescription.ID} FolderPath={packetDescription.FolderPath}");
            try
            {
                // Counts whole-packet attempts. This is separate from the per-file UploadTries
                // incremented inside ReadAndUploadFileAsync.
                packetDescription.UploadTries += 1;
                foreach (var fileForUpload in packetDescription.Files2Upload)
                {
                    // Files uploaded on an earlier attempt of a rolled-back packet are not sent
                    // again.
                    if (fileForUpload.Status == FileUploadStatusEnum.Uploaded)
                        continue;
                    fileForUpload.Status = FileUploadStatusEnum.Uploading;

                    // A fresh request id per file per packet attempt. The same id is passed to the
                    // uploader and attached to the result reported to telemetry.
                    var requestId = Guid.NewGuid().ToString();
                    var fileUploadStopWatch = Stopwatch.StartNew();
                    UploadFileResult fileUploadResult = null;

                    try
                    {
                        fileUploadResult = await UploadFileAsync(packetDescription, fileForUpload, requestId, cancelationToken);
                        _log.Debug($"TryUploadPacket file {fileForUpload.FullFileName} finished UploadFileAsync FileUploadStatus={fileUploadResult.FileUploadStatus}");
                        fileForUpload.Status = fileUploadResult.FileUploadStatus;
                        fileUploadResult.RequestId = requestId;
                    }
                    catch (Exception ex)
                    {
                        _log.Debug($"TryUploadPacket file {fileForUpload.FullFileName} before TryUploadFile_exception");
                        fileForUpload.Status = FileUploadStatusEnum.Error;
                        _log.Error(ex);
                        var exceptionMessage = sxDebug.GetRecursiveException(ex);
                        // Bounds the reported text. A 1500-character message becomes its first
                        // 1000 characters followed by the truncation marker.
                        if (exceptionMessage != null && exceptionMessage.Length > 1000)
                        {
                            exceptionMessage = exceptionMessage.Substring(0, 1000) + "...[truncated]";
                        }
                        fileUploadResult = new UploadFileResult(FileUploadStatusEnum.Error) { RequestId = requestId, ExceptionMessage = exceptionMessage };
                        _log.Debug($"TryUploadPacket file {fileForUpload.FullFileName} after TryUploadFile_exception");
                    }
                    finally
                    {
                        _log.Debug($"TryUploadPacket file {fileForUpload.FullFileName} before ReportFileStatus");
                        // Runs on both success and failure. The measured latency covers the whole
                        // UploadFileAsync call, including every retry and delay.
                        if (fileUploadResult != null)
                        {
                            fileUploadResult.Latency ??= new FileUploadLatency();
                            fileUploadResult.Latency.UploadLatencyInMilliseconds = fileUploadStopWatch.ElapsedMilliseconds;
                            _telemetryReporter.ReportFileStatusWithUploadResult(packetDescription, fileForUpload, fileUploadResult);
                        }
                        _log.Debug($"TryUploadPacket file {fileForUpload.FullFileName} after ReportFileStatus");
                    }
                }
                // Must run before the success check, because a removed file no longer counts
                // against all-Uploaded.
                RemoveInvalidFilesFromPacketDescriptor(packetDescription);
                var retVal = IsPacketDescriptorUploadedSuccessfully(packetDescription);
                return retVal;
            }
            catch (Exception ex)
            {
                _log.Error($"TryUploadPacket failed to upload file {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}.", ex);
            }

            return false;
        }
        /// <summary>
        /// An empty list returns false, so a packet with no files left is never reported as
        /// Uploaded. It falls to the no-files branch of UploadPacketDescriptorAsync instead.
        /// </summary>
        private bool IsPacketDescriptorUploadedSuccessfully(PacketDescription packetDescription)
        {
            if (packetDescription.Files2Upload.Count > 0)
            {
                if (packetDescription.Files2Upload.All(f => f.Status == FileUploadStatusEnum.Uploaded))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This methods removes all invalid and missing files from the list and raises an event on each invalid file
        /// </summary>
        private void RemoveInvalidFilesFromPacketDescriptor(PacketDescription packetDescription)
        {
            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // element into the current slot.
            for (int fileIndex = 0; fileIndex < packetDescription.Files2Upload.Count;)
            {
                var fileForUpload = packetDescription.Files2Upload[fileIndex];
                // Invalid files raise InvalidFileFoundEvent before removal. FileNotFound files are
                // removed silently.
                if (fileForUpload.Status == FileUploadStatusEnum.Invalid)
                {
                    RaiseInvalidFileFoundEvent(fileForUpload);
                    packetDescription.Files2Upload.RemoveAt(fileIndex);
                }
                else if (fileForUpload.Status == FileUploadStatusEnum.FileNotFound)
                {
                    packetDescription.Files2Upload.RemoveAt(fileIndex);
                }
                else
                {
                    fileIndex++;
                }
            }
        }

        private void RaiseInvalidFileFoundEvent(FileForUpload fileForUpload)
        {
            _log.Info($"RaiseInvalidFileFoundEvent on file {JsonConvert.SerializeObject(fileForUpload, Formatting.Indented)}");
            _invalidFileFoundEvent?.Invoke(fileForUpload);
        }

        /// <summary>
        /// Will upload file, try 3 times before giving up. 
        /// </summary>
        private async Task<UploadFileResult> ReadAndUploadFileAsync(PacketDescription packetDescription, FileForUpload fileData, string requestId, CancellationToken cancellationToken)
        {
            _log.Debug($@"ReadAndUploadFileAsync trying to upload file {fileData.FullFileName}");

            var tryCounter = 0;
            var retryReadLatencies = new List<long>();
            var retryFileUploadLatencies = new List<long>();
            var retryAttemptExceptions = new List<string>();
            var fileUploadResult = new UploadFileResult(FileUploadStatusEnum.Uploading);
            try
            {
                // The counter is incremented in the condition, so it is 1, 2 and 3 inside the body
                // on the three attempts and 4 when the loop exits.
                while (tryCounter++ < 3)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Incremented per attempt, so a file's UploadTries grows across rolled-back
                    // packet attempts as well.
                    fileData.UploadTries = fileData.UploadTries + 1;
                    var fileReadTimeMonitor = Stopwatch.StartNew();
                    try
                    {
                        try
                        {
                            _log.Debug($@"ReadAndUploadFileAsync file {fileData.FullFileName} calling SecureStream.GetFileStream");
                            using (FileStream fs = SecureStream.GetFileStream(fileData.FullFileName, FileMode.Open))
                            {
                                _log.Debug($@"ReadAndUploadFileAsync file {fileData.FullFileName} finished SecureStream.GetFileStream fs.Length={fs.Length}");
                                var sw = Stopwatch.StartNew();
                                try
                                {
                                    // An exception thrown here, including cancellation, is caught
                                    // by the catch below. fileUploadResult then keeps the value
                                    // from the previous attempt, or the initial Uploading result
                                    // on the first attempt.
                                    fileUploadResult = await TryUploadFileAsync(fs, fileData, packetDescription, requestId, cancellationToken);
                                }
                                finally
                                {
                                    retryFileUploadLatencies.Add(sw.ElapsedMilliseconds);
                                }
                                _log.Debug($@"ReadAndUploadFileAsync file {fileData.FullFileName} finished TryUploadFileAsync HttpStatusCode={fileUploadResult.HttpStatusCode}");
                                if (fileUploadResult.HttpStatusCode == HttpStatusCode.OK)
                                {
                                    fileUploadResult.FileUploadStatus = FileUploadStatusEnum.Uploaded;
                                    if (_log.IsDebugEnabled)
                                    {
                                        var msg = $"ReadAndUploadFile successfully uploaded fileData.FullFileName={fileData.FullFileName} on try number={fileData.UploadTries}. " +
                                                  $"ReadAndUploadFile.ElapsedMilliseconds={fileReadTimeMonitor.ElapsedMilliseconds}" +
                                                  $"TryUploadFile.ElapsedMilliseconds={sw.ElapsedMilliseconds}";
                                        _log.Debug(msg);
                                    }
                                    // Returning passes through the finally below, so the delay for
                                    // this attempt is awaited even on success before the result
                                    // reaches the caller.
                                    return fileUploadResult;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error($@"ReadAndUploadFile failed to upload fileData.FullFileName={fileData.FullFileName}.", ex);
                            retryAttemptExceptions.Add(sxDebug.GetRecursiveException(ex));
                        }
                    }
                    finally
                    {
                        // An is-alive probe of the API endpoint is made after each attempt that
                        // did not get 200, and its outcome is sent to telemetry.
                        if (fileUploadResult.HttpStatusCode != HttpStatusCode.OK)
                        {
                            TryIsAliveCheck(fileData, _apiEndpointsUriProvider.GetUrl());
                        }
                        // The backoff grows with the attempt number: 5000 ms after the first,
                        // 10000 ms after the second and 15000 ms after the third. The 20000 ms cap
                        // is never reached with three attempts. Passing the token makes a pending
                        // cancellation throw OperationCanceledException out of the method.
                        await Task.Delay(Math.Min(5000 * tryCounter, 20000), cancellationToken);
                        retryReadLatencies.Add(fileReadTimeMonitor.ElapsedMilliseconds);
                    }
                    _log.Warn($@"ReadAndUploadFile failed to upload fileData.FullFileName={fileData.FullFileName} on try number={fileData.UploadTries}");
                }
            }
            finally
            {
                // In a finally, so latencies and exception texts are attached even when
                // cancellation ends the loop early.
                AddLatency(retryReadLatencies, retryFileUploadLatencies, retryAttemptExceptions, fileUploadResult);
            }
            if (fileUploadResult != null)
            {
                // Reached only when all three attempts ended without a 200 response.
                fileUploadResult.FileUploadStatus = FileUploadStatusEnum.Error;
            }
            _log.Debug($@"ReadAndUploadFileAsync file {fileData.FullFileName} finished uploadFileResult={JsonConvert.SerializeObject(fileUploadResult, Formatting.Indented)}");
            return fileUploadResult;
        }

        /// <summary>
        /// Reports nothing when the provider returns null for the status.
        /// </summary>
        private void TryIsAliveCheck(FileForUpload fileData, string apiUrlValue)
        {
            IsAliveStatus isAliveStatus2 = _apiClientProvider.TryIsAliveCheck(apiUrlValue);
            if (isAliveStatus2 != null)
            {
                _telemetryReporter.ReportIsAliveStatus(
                    new Tuple<string, object>("function", "TryIsAliveCheck"),
                    new Tuple<string, object>("IsMonitorReceiverConnected", isAliveStatus2.IsAlive),
                    new Tuple<string, object>("HttpStatus", isAliveStatus2.HttpStatus),
                    new Tuple<string, object>("RequestDurationInSeconeds", isAliveStatus2.RequestDurationInSeconeds),
                    new Tuple<string, object>("FileName", fileData.FullFileName));
            }
        }

        /// <summary>
        /// Tries to upload one file by setting the correct parameters and using _fileUploader.
        /// </summary>
        /// <param name="fileStream"> File that is been uploaded. </param>
        /// <param name="fileData"> FileForUpload that contain data about the file. </param>
        /// <param name="packetDesc"> PacketDescription that contain the packet of the file. Used to get data like PacketType. </param>
        /// <param name="requestId"> Request Id. </param>
        public async Task<UploadFileResult> TryUploadFileAsync(FileStream fileStream, FileForUpload fileData, PacketDescription packetDesc, string requestId, CancellationToken cancellationToken)
        {
            _log.Debug($@"TryUploadFileAsync file {fileData.FullFileName}");
            try
            {
                _log.Debug($@"TryUploadFileAsync file {fileData.FullFileName} calling _dataMessageConverter.BuildContent");
                using (var httpContentBuild = _dataMessageConverter.BuildContent(fileStream, fileData, packetDesc))
                {
                    _log.Debug($@"TryUploadFileAsync file {fileData.FullFileName} finished _dataMessageConverter.BuildContent httpContent={httpContentBuild}");
                    _log.Debug($@"TryUploadFileAsync file {fileData.FullFileName} calling _fileUploader.TryUploadFileAsync");
                    var fileUploadResult = await _fileUploader.TryUploadFileAsync(requestId, httpContentBuild, cancellationToken);
                    _log.Debug($@"TryUploadFileAsync file {fileData.FullFileName} finished _fileUploader.TryUploadFileAsync FileUploadStatus={fileUploadResult.FileUploadStatus} ResponseStr={fileUploadResult.ResponseStr}");
                    return fileUploadResult;
                }
            }
            catch (OperationCanceledException ex)
            {
                _log.Warn($@"TryUploadFile operation has been canceled. file {fileData.FullFileName} ", ex);
                throw;
            }
        }

        /// <summary>
        /// A missing file yields a FileNotFound result, which causes its removal from the packet. A
        /// file whose hash check fails throws ArgumentException, which the caller turns into Error.
        /// Only a file that passes both checks goes on to the read-and-upload retries.
        /// </summary>
        private async Task<UploadFileResult> UploadFileAsync(PacketDescription packetDescription, FileForUpload fileData, string requestId, CancellationToken cancelationToken)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"UploadFileAsync trying to upload file {JsonConvert.SerializeObject(fileData, Formatting.Indented)}");
            }
            cancelationToken.ThrowIfCancellationRequested();
            if (!File.Exists(fileData.FullFileName))
            {
                _log.Error($"UploadFileAsync will not upload file {JsonConvert.SerializeObject(fileData, Formatting.Indented)} because its doesn't exists.");
                return new UploadFileResult(FileUploadStatusEnum.FileNotFound);
            }
            _log.Debug($"UploadFileAsync file {fileData.FullFileName} exists");
            // info is filled by the hasher and is used only in the exception message when
            // validation fails.
            if (_fileHasher.IsValid(fileData.FullFileName, fileData.Hash, out var info))
            {
                _log.Debug($"UploadFileAsync will upload file {fileData.FullFileName}");
                cancelationToken.ThrowIfCancellationRequested();
                return await ReadAndUploadFileAsync(packetDescription, fileData, requestId, cancelationToken);
            }

            throw new ArgumentException($"UploadFileAsync will not upload file {JsonConvert.SerializeObject(fileData, Formatting.Indented)} because its {info}. Maybe some of the file data has been modified after sealing the package. " +
                                        $"The file will be deleted");
        }

        /// <summary>
        /// Copies the per-attempt lists into arrays on the result, creating the latency holder if
        /// needed. An empty list leaves its target untouched. For example, three failed attempts
        /// give three entries in each latency array.
        /// </summary>
        private static void AddLatency(
            List<long> retryReadLatencies,
            List<long> retryFileUploadLatencies,
            List<string> retryAttemptExceptions,
            UploadFileResult uploadFileResult)
        {
            if (uploadFileResult.Latency == null)
            {
                uploadFileResult.Latency = new FileUploadLatency();
            }

            if (retryFileUploadLatencies != null && retryFileUploadLatencies.Count > 0)
            {
                uploadFileResult.Latency.TryUploadFileElapsedMilliseconds = retryFileUploadLatencies.ToArray();
            }

            if (retryReadLatencies != null && retryReadLatencies.Count > 0)
            {
                uploadFileResult.Latency.ReadAndUploadFileElapsedMilliseconds = retryReadLatencies.ToArray();
            }

            if (retryAttemptExceptions != null && retryAttemptExceptions.Count > 0)
            {
                uploadFileResult.RetryAttemptExceptions = retryAttemptExceptions.ToArray();
            }
        }

        private void RaisePacketDescriptionUploadedEvent(PacketDescription packetDescription)
        {
            _log.Info($"RaisePacketDescriptionUploadedEvent on PacketDescription {JsonConvert.SerializeObject(packetDescription, Formatting.Indented)}");
            _packetDescriptionUploadedEvent?.Invoke(packetDescription);
        }

        /// <summary>
        /// Disposes the base timer first, presumably so no further tick starts, and then disposes
        /// the configuration center client this class holds.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _configurationCenterClient.Dispose();
        }
    }
}
