/*
 * Runs as a periodic timer job that takes one packet description off a shared concurrent deque per
 * tick and uploads each of its pending files. Each file is checked for existence and hash, opened
 * through SecureStream, turned into HTTP form content and sent, with up to three attempts. After a
 * pass, invalid and missing files are dropped from the packet. The packet is then marked Uploaded
 * or Error and announced through an event, or saved back to the database collection and
 * re-enqueued for a later tick. Progress counters and per-file timing are updated along the way.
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
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.CommonTypes;
using CalnoRix.ZalriVio.Database;
using CalnoRix.ZalriVio.Infra;
using Newtonsoft.Json;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
	public class AutoPacketDescriptorUploader : TickAtATimeTimerBase
	{
		private readonly FormDataMessageConverter _dataMessageConverter;
		private readonly IFileDataUploader _fileUploader;
		private readonly IFileValidator _fileDataValidator;
		/// <summary>
		/// Written to only in RollBackPackage, so a packet's partial progress is stored before it
		/// goes back on the queue.
		/// </summary>
		private readonly IDBCollection<PacketDescription> _uploadedPacketsDBCollection;
		/// <summary>
		/// Shared with whatever fills it. This class removes one entry per tick and puts packets
		/// that still have files to retry back into it.
		/// </summary>
		private readonly ConcurrentDeque<PacketDescription> _uploadingQ;
		/// <summary>
		/// Queried only after an attempt that did not end in HTTP OK, and only for reporting; its
		/// answer never changes the retry flow.
		/// </summary>
		private readonly IUrlVerifier _isAliveChecker;
		private readonly IDataValidator<PacketDescription> _packetDescriptionValidator;

		/// <summary>
		/// The counters are stored in long fields and read and written through Interlocked, so
		/// other threads read whole 64-bit values.
		/// </summary>
		public long UploadingPacketsCount
		{
			get => Interlocked.Read(ref _uploadingPacketsCount);
			set => Interlocked.Exchange(ref _uploadingPacketsCount, value);
		}

		public long UploadedPacketsCount
		{
			get => Interlocked.Read(ref _uploadedPacketsCount);
			set => Interlocked.Exchange(ref _uploadedPacketsCount, value);
		}

		public long ErrorPacketsCount
		{
			get => Interlocked.Read(ref _errorPacketsCount);
			set => Interlocked.Exchange(ref _errorPacketsCount, value);
		}

		/// <summary>
		/// Counts packets that went through RollBackPackage and were queued again.
		/// </summary>
		public long RollbackPacketsCount
		{
			get => Interlocked.Read(ref _rollbackPacketsCount);
			set => Interlocked.Exchange(ref _rollbackPacketsCount, value);
		}

		private long _uploadingPacketsCount;
		private long _errorPacketsCount;
		private long _uploadedPacketsCount;
		private long _rollbackPacketsCount;
		/// <summary>
		/// Backing delegate for the explicit event accessors below. It is invoked from
		/// RemoveFilesThatInvalid when a file ends with status Invalid.
		/// </summary>
		private Action<FileForUpload> _invalidFileFoundEvent;
		private Action<PacketDescription> _packetDescriptionUploadedEvent;
		private readonly StreamingSplunkLogger _streamingSplunkLogger = new StreamingSplunkLogger();


		/// <summary>
		/// The uploader passed in is disposed by this class's Dispose, so the caller hands over its
		/// ownership.
		/// </summary>
		public AutoPacketDescriptorUploader(IDBCollection<PacketDescription> packetsDbCollection, ConcurrentDeque<PacketDescription> uploadingQ, IFileDataUploader fileUploader, FileValidator fileValidator, FormDataMessageConverter formDataMessageConverter, IUrlVerifier isAliveChecker, IDataValidator<PacketDescription> packetDescriptorValidator)
			: base(1000, LogManager.GetLogger(typeof(AutoPacketDescriptorUploader)))
		{
			this._uploadedPacketsDBCollection = packetsDbCollection;
			this._uploadingQ = uploadingQ;
			_fileDataValidator = fileValidator;
			_fileUploader = fileUploader;
			_dataMessageConverter = formDataMessageConverter;
			_isAliveChecker = isAliveChecker;
			_packetDescriptionValidator = packetDescriptorValidator;
		}

		public event Action<FileForUpload> InvalidFileFoundEvent
		{
			add => this._invalidFileFoundEvent += value;
			remove => this._invalidFileFoundEvent -= value;
		}

		public event Action<PacketDescription> PacketDescriptionUploadedEvent
		{
			add => this._packetDescriptionUploadedEvent += value;
			remove => this._packetDescriptionUploadedEvent -= value;
		}

		/// <summary>
		/// Try to upload a file to datastream. 
		/// </summary>
		/// <param name="fileStream">The file stream.</param>
		/// <param name="fileData">The file data.</param>
		/// <param name="packetDesc">The packet desc.</param>
		/// <param name="requestId">UploadFile request id</param>
		/// <returns></returns>
		public async Task<UploadFileResult> TryUploadFileAsync(FileStream fileStream, FileForUpload fileData, PacketDescription packetDesc,
			string requestId, CancellationToken cancellationToken)
		{
			this._log.DebugFormat("TryUploadFileAsync file {0}", fileData.FullFileName);

			// Starts as null so the finally block disposes content only if BuildContent succeeded.
			// The file stream stays owned by the caller and is not disposed here.
			HttpContent httpContent = null;
			try
			{
				this._log.DebugFormat("TryUploadFileAsync file {0} calling _dataMessageConverter.BuildContent", fileData.FullFileName);
				httpContent = this._dataMessageConverter.BuildContent(fileStream, fileData, packetDesc);
				this._log.DebugFormat("TryUploadFileAsync file {0} finished _dataMessageConverter.BuildContent httpContent={1}", fileData.FullFileName, httpContent);

				this._log.DebugFormat("TryUploadFileAsync file {0} calling _fileUploader.TryUploadFileAsync", fileData.FullFileName);
				var uploadResult = await _fileUploader.TryUploadFileAsync(requestId, httpContent, cancellationToken);
				this._log.DebugFormat("TryUploadFileAsync file {0} finished _fileUploader.TryUploadFileAsync FileUploadStatus={1} ResponseStr={2}", fileData.FullFileName, uploadResult.FileUploadStatus, uploadResult.ResponseStr);
				return uploadResult;
			}
			catch (OperationCanceledException oce)
			{
				this._log.Warn("TryUploadFile operation has been canceled. file " + fileData.FullFileName + " ", oce);
				throw;
			}
			finally
			{
				// Runs only after the awaited upload has finished, so the content stays alive for
				// the whole request whether it succeeds, is cancelled or throws.
				httpContent?.Dispose();
			}
		}

		#region TickAtATimeTimerBase override

		/// <summary>
		/// Each tick awaits a whole packet, including every retry delay, so a single tick can last
		/// many seconds.
		/// </summary>
		protected override async Task OnTickAsync(CancellationToken token)
		{
			await UploadPacketsAsync(token);
		}

		private async Task UploadPacketsAsync(CancellationToken token)
		{
			try
			{
				// Cancellation is rethrown to the timer base. Any other exception is logged and
				// swallowed here, so one failing packet does not escape the tick.
				token.ThrowIfCancellationRequested();
				_log.Debug($"UploadPackets started _uploadingQ.Count={_uploadingQ.Count}");
				// At most one packet is handled per tick; an empty queue only produces a debug
				// log.
				if (_uploadingQ.TryDequeue(out var packetDescription))
				{
					_log.Debug("UploadPackets uploading PacketDescriptor " + JsonConvert.SerializeObject(packetDescription, Formatting.Indented));
					await UploadingPacketDescriptor(token, packetDescription);
				}
				else
				{
					_log.Debug($"UploadPackets no packets to upload _uploadingQ.Count={_uploadingQ.Count}");
				}
			}
			catch (OperationCanceledException oce)
			{
				_log.Warn("UploadPackets operation cancelled manually", oce);
				throw;
			}
			catch (Exception ex)
			{
				this._log.Error("UploadPackets failed.", ex);
			}
		}

		private async Task UploadingPacketDescriptor(CancellationToken token, PacketDescription packetDescription)
		{
			// Incremented before the null check, so null entries are counted too. They are then
			// dropped with no event and no requeue.
			UploadingPacketsCount++;
			if (packetDescription == null)
			{
				_log.Error(new ArgumentNullException("packetDescription"));
				return;
			}

			// A description that fails validation is marked Error and reported through the
			// uploaded event. It is never queued again.
			if (!_packetDescriptionValidator.IsValid(packetDescription))
			{
				ErrorPacketsCount++;
				_log.Error(new ArgumentNullException("Files2Upload"));
				packetDescription.Status = PacketStatusEnum.Error;
				this.RaisePacketDescriptionUploadedEvent(packetDescription);
				return;
			}

			// Three outcomes follow. Example with two files: if both end Uploaded, the packet is
			// Uploaded. If both were Invalid, both are removed, the list is empty and the packet
			// is Error. If one is Uploaded and one is Error, it is rolled back, and the next pass
			// sends only the Error file.
			var uploadedSuccessfully = await TryUploadPacketAsync(packetDescription, token);

			if (uploadedSuccessfully)
			{
				UploadedPacketsCount++;
				if (this._log.IsDebugEnabled)
				{
					this._log.Debug("UploadingPacketDescriptor successfully uploaded PacketDescriptor " + JsonConvert.SerializeObject(packetDescription, Formatting.Indented));
				}
				else
				{
					this._log.Info("UploadingPacketDescriptor successfully uploaded PacketDescriptor.Id=" + packetDescription.ID + " FolderPath=" + packetDescription.FolderPath);
				}
				packetDescription.Status = PacketStatusEnum.Uploaded;
				this.RaisePacketDescriptionUploadedEvent(packetDescription);
			}
			else if (IsAllFilesUploaded(packetDescription))
			{
				ErrorPacketsCount++;
				this._log.Error("UploadingPacketDescriptor failed. No files left to upload PacketDescriptor.Id=" + packetDescription.ID + " FolderPath=" + packetDescription.FolderPath);
				packetDescription.Status = PacketStatusEnum.Error;
				this.RaisePacketDescriptionUploadedEvent(packetDescription);
			}
			else
			{
				RollbackPacketsCount++;
				RollBackPackage(packetDescription);
			}
		}

		/// <summary>
		/// The packet's status is not changed here; whatever status it has is persisted as it is.
		/// </summary>
		private void RollBackPackage(PacketDescription packetDescription)
		{
			this._log.Warn("HandlePacketDescriptorUploadingFlow failed to fully upload PacketDescriptor " + JsonConvert.SerializeObject(packetDescription, Formatting.Indented));
			// Copies status, file list and try count from the in-memory description onto the
			// stored record with the same ID.
			this._uploadedPacketsDBCollection.TryUpdateField(x => x.ID == packetDescription.ID, x => ((IDbDocument)x).ID, val =>
			{
				val.Status = packetDescription.Status;
				val.Files2Upload = packetDescription.Files2Upload;
				val.UploadTries = packetDescription.UploadTries;
			});
			this._log.Debug($"RollBackPackage adding PacketDescriptor.ID={packetDescription.ID} back to the uploading Q Count={this._uploadingQ.Count}");
			// The same object is queued again. Files already marked Uploaded keep that status, so
			// the next pass skips them.
			this._uploadingQ.Enqueue(packetDescription);
			this._log.Debug($"RollBackPackage added PacketDescriptor.ID={packetDescription.ID} back to the uploading Q Count={this._uploadingQ.Count}");
		}

		private bool IsAllFilesUploaded(PacketDescription packetDescription)
		{
			// Reached only after a failed pass. Zero means nothing is left to retry, for example
			// when every file was removed as Invalid or FileNotFound.
			return packetDescription.Files2Upload.Count == 0;
		}

		private async Task<bool> TryUploadPacketAsync(PacketDescription packetDescription, CancellationToken token = default)
		{
			if (this._log.IsDebugEnabled)
			{
				this._log.Debug("TryUploadPacket trying to upload PacketDescriptor " + JsonConvert.SerializeObject(packetDescription, Formatting.Indented));
			}
			else
			{
				this._log.Info("TryUploadPacket trying to upload PacketDescriptor.Id=" + packetDescription.ID + " FolderPath=" + packetDescription.FolderPath);
			}

			try
			{
				// Counts passes over the packet, not file attempts. RollBackPackage persists this
				// value.
				packetDescription.UploadTries++;

				foreach (var fileData in packetDescription.Files2Upload)
				{
					// Skipping finished files lets a re-queued packet resume where it stopped.
					if (fileData.Status == FileUploadStatusEnum.Uploaded)
					{
						continue;
					}

					fileData.Status = FileUploadStatusEnum.Uploading;
					// One request id per file per pass. It is shared by all three attempts in
					// ReadAndUploadFileAsync and stamped on the result for reporting.
					var requestId = Guid.NewGuid().ToString();
					// Measures the whole UploadFileAsync call for this file, including retries and
					// their delays.
					Stopwatch sw = Stopwatch.StartNew();
					UploadFileResult uploadResult = null;
					try
					{
						uploadResult = await this.UploadFileAsync(packetDescription, fileData, requestId, token);
						this._log.Debug($"TryUploadPacket file {fileData.FullFileName} finished UploadFileAsync FileUploadStatus={uploadResult.FileUploadStatus}");
						// The status here can be Uploaded, Error, FileNotFound or whatever the
						// uploader returned.
						fileData.Status = uploadResult.FileUploadStatus;
						uploadResult.RequestId = requestId;
					}
					catch (Exception ex)
					{
						this._log.Debug(($"TryUploadPacket file {fileData.FullFileName} before TryUploadFile_exception"));
						fileData.Status = FileUploadStatusEnum.Error;
						this._log.Error(ex);
						var msg = sxDebug.GetRecursiveException(ex);
						// Long messages are cut. For example, a 1500-character message keeps 1000
						// characters plus the suffix, 1014 in total. A null message skips the
						// check.
						const int MaxLength = 1000;
						if (msg?.Length > MaxLength)
						{
							msg = msg.Substring(0, MaxLength) + "...[truncated]";
						}

						uploadResult = new UploadFileResult(FileUploadStatusEnum.Error) { RequestId = requestId, ExceptionMessage = msg };
						this._log.Debug($"TryUploadPacket file {fileData.FullFileName} after TryUploadFile_exception");
					}
					finally
					{
						this._log.Debug($"TryUploadPacket file {fileData.FullFileName} before ReportFileStatus");
						// Latency is created if the result lacks one. Its total is then
						// overwritten with this pass's stopwatch time before the result is
						// reported.
						if (uploadResult != null)
						{
							if (uploadResult.Latency == null)
							{
								uploadResult.Latency = new FileUploadLatency();
							}

							uploadResult.Latency.UploadLatencyInMilliseconds = sw.ElapsedMilliseconds;

							_streamingSplunkLogger.ReportFileStatusWithUploadResult(packetDescription, fileData, uploadResult);
						}
						this._log.Debug($"TryUploadPacket file {fileData.FullFileName} after ReportFileStatus");
					}
				}

				// Removal happens after the foreach, because changing Files2Upload while
				// enumerating it would throw.
				this.RemoveFilesThatInvalid(packetDescription);
				var result = this.IsPacketFullyUploaded(packetDescription);
				return result;
			}
			catch (Exception e)
			{
				// Catches failures outside the per-file handling, such as an event handler or
				// logging throwing. The packet then counts as not uploaded.
				this._log.Error("TryUploadPacket failed to upload file " +
				                 JsonConvert.SerializeObject(packetDescription, Formatting.Indented) + ".", e);
			}

			return false;
		}

		private bool IsPacketFullyUploaded(PacketDescription packetDescription)
		{
			// An empty list is treated as not uploaded, which sends the packet to the Error branch
			// in UploadingPacketDescriptor.
			return packetDescription.Files2Upload.Count > 0 &&
			       packetDescription.Files2Upload.All(file => file.Status == FileUploadStatusEnum.Uploaded);
		}

		private void RemoveFilesThatInvalid(PacketDescription packetDescription)
		{
			// The index advances only when an item is kept, because RemoveAt shifts the next item
			// into the current slot. For example, with [Invalid, Error], index 0 is removed, the
			// Error file moves to index 0 and is kept, and the index becomes 1.
			for (var index = 0; index < packetDescription.Files2Upload.Count;)
			{
				var fileData = packetDescription.Files2Upload[index];
				if (fileData.Status == FileUploadStatusEnum.Invalid)
				{
					// The event fires before removal, so handlers still see the file in the
					// packet. FileNotFound files are dropped without any event.
					RaiseInvalidFileFoundEvent(fileData);
					packetDescription.Files2Upload.RemoveAt(index);
				}
				else if (fileData.Status == FileUploadStatusEnum.FileNotFound)
				{
					packetDescription.Files2Upload.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}
		}

		private void RaiseInvalidFileFoundEvent(FileForUpload invalidFile)
		{
			this._log.Info("RaiseInvalidFileFoundEvent on file " +
			               JsonConvert.SerializeObject(invalidFile, Formatting.Indented));
			this._invalidFileFoundEvent?.Invoke(invalidFile);
		}

		private async Task<UploadFileResult> UploadFileAsync(PacketDescription packetDesc, FileForUpload fileData, string requestId, CancellationToken cancellationToken)
		{
			if (this._log.IsDebugEnabled)
			{
				this._log.Debug("UploadFileAsync trying to upload file " +
				               JsonConvert.SerializeObject(fileData, Formatting.Indented));
			}

			// A missing file returns a FileNotFound result instead of throwing, so it is removed
			// after the pass rather than retried.
			cancellationToken.ThrowIfCancellationRequested();

			if (!File.Exists(fileData.FullFileName))
			{
				this._log.Error("UploadFileAsync will not upload file " + JsonConvert.SerializeObject(fileData, Formatting.Indented) + " because its doesn't exists.");
				var fileNotFoundResult = new UploadFileResult(FileUploadStatusEnum.FileNotFound);
				return fileNotFoundResult;
			}

			this._log.Debug("UploadFileAsync file " + fileData.FullFileName + " exists");

			// A hash mismatch throws instead of returning a status, so TryUploadPacketAsync's
			// catch records it.
			if (!this._fileDataValidator.IsValid(fileData.FullFileName, fileData.Hash, out var error))
			{
				throw new ArgumentException("UploadFileAsync will not upload file " + JsonConvert.SerializeObject(fileData, Formatting.Indented) + " because its " + error + ". Maybe some of the file data has been modified after sealing the package. The file will be deleted");
			}

			this._log.Debug("UploadFileAsync will upload file " + fileData.FullFileName);
			cancellationToken.ThrowIfCancellationRequested();
			var result = await ReadAndUploadFileAsync(packetDesc, fileData, requestId, cancellationToken);
			return result;
		}

		/// <summary>
		/// Reports only when the checker returns a status; a null result is ignored.
		/// </summary>
		private void TryIsAliveCheck(FileForUpload fileData, string url)
		{
			var isAliveStatus = _isAliveChecker.TryIsAliveCheck(url);
			if (isAliveStatus != null)
			{
				_streamingSplunkLogger.ReportIsAliveStatus(new[]
				{
					Tuple.Create<string, object>("function", "TryIsAliveCheck"),
					Tuple.Create<string, object>("IsMonitorReceiverConnected", isAliveStatus.IsAlive),
					Tuple.Create<string, object>("HttpStatus", isAliveStatus.HttpStatus),
					Tuple.Create<string, object>("RequestDurationInSeconeds", isAliveStatus.RequestDurationInSeconeds),
					Tuple.Create<string, object>("FileName", fileData.FullFileName)
				});
			}
		}

		private async Task<UploadFileResult> ReadAndUploadFileAsync(PacketDescription packetDesc, FileForUpload fileData, string requestId, CancellationToken cancellationToken)
		{
			this._log.Debug("ReadAndUploadFileAsync trying to upload file " + fileData.FullFileName);
			// The check currentNumberOfTries++ < 3 passes for 0, 1 and 2, so there are exactly
			// three attempts numbered 1 to 3 inside the loop.
			int currentNumberOfTries = 0;
			List<long> tryUploadLatencyInMilliseconds = new List<long>();
			List<long> readAndUploadLatencyInMilliseconds = new List<long>();
			List<string> retryAttemptExceptions = new List<string>();
			// Starts non-null so the finally blocks and SetLatencyAndException can read it even if
			// the first attempt throws before any response.
			UploadFileResult uploadFileResult = new UploadFileResult(FileUploadStatusEnum.Uploading);

			try
			{
				while (currentNumberOfTries++ < 3)
				{
					cancellationToken.ThrowIfCancellationRequested();

					// Counts individual attempts across all passes. The success log reports this
					// cumulative number.
					fileData.UploadTries++;
					var sw = Stopwatch.StartNew();
					try
					{
						try
						{
							this._log.Debug($"ReadAndUploadFileAsync file {fileData.FullFileName} calling SecureStream.GetFileStream");
							using (var fs = SecureStream.GetFileStream(fileData.FullFileName, FileMode.Open))
							{
								this._log.Debug($"ReadAndUploadFileAsync file {fileData.FullFileName} finished SecureStream.GetFileStream fs.Length={fs.Length}");
								var tryUploadFileStopwatch = Stopwatch.StartNew();
								try
								{
									uploadFileResult = await this.TryUploadFileAsync(fs, fileData, packetDesc, requestId, cancellationToken);
									this._log.Debug($"ReadAndUploadFileAsync file {fileData.FullFileName} finished TryUploadFileAsync HttpStatusCode={uploadFileResult.HttpStatusCode}");
								}
								finally
								{
									tryUploadLatencyInMilliseconds.Add(tryUploadFileStopwatch.ElapsedMilliseconds);
								}

								if (uploadFileResult.HttpStatusCode == HttpStatusCode.OK)
								{
									uploadFileResult.FileUploadStatus = FileUploadStatusEnum.Uploaded;

									if (this._log.IsDebugEnabled)
									{
										var logMsg = $"ReadAndUploadFile successfully uploaded fileData.FullFileName={fileData.FullFileName} on try number={fileData.UploadTries}. " +
										             $"ReadAndUploadFile.ElapsedMilliseconds={sw?.ElapsedMilliseconds}" +
										             $"TryUploadFile.ElapsedMilliseconds={tryUploadFileStopwatch.ElapsedMilliseconds}";
										this._log.Debug(logMsg);
									}

									return uploadFileResult;
								}
							}
						}
						catch (Exception e)
						{
							// Open and send failures, cancellation included, are recorded per
							// attempt, and the loop goes on to the finally block.
							this._log.Error($"ReadAndUploadFile failed to upload fileData.FullFileName={fileData.FullFileName}.", e);
							var error = sxDebug.GetRecursiveException(e);
							retryAttemptExceptions.Add(error);
						}
					}
					finally
					{
						// After an exception this still holds the previous attempt's result or the
						// initial one, so the liveness check runs unless an earlier response was
						// OK.
						if (uploadFileResult.HttpStatusCode != HttpStatusCode.OK)
						{
							TryIsAliveCheck(fileData, _fileUploader.GetUrl());
						}

						// Waits 5000, 10000 and then 15000 ms for attempts 1, 2 and 3; the 20000
						// cap is not reached with three attempts. Because it is in finally, the
						// wait also runs after a successful attempt before returning. A cancelled
						// token makes it throw out of the loop.
						await Task.Delay(Math.Min(5000 * currentNumberOfTries, 20000), cancellationToken);

						// This entry includes the delay. When opening the file throws, no
						// try-upload entry is added, so the two latency lists can differ in
						// length.
						readAndUploadLatencyInMilliseconds.Add(sw.ElapsedMilliseconds);
					}

					this._log.Warn($"ReadAndUploadFile failed to upload fileData.FullFileName={fileData.FullFileName} on try number={fileData.UploadTries}");
				}
			}
			finally
			{
				// Runs even when cancellation leaves the method, so timing and exception details
				// are attached to the result either way.
				SetLatencyAndException(readAndUploadLatencyInMilliseconds, tryUploadLatencyInMilliseconds, retryAttemptExceptions, uploadFileResult);
			}

			if (uploadFileResult != null)
			{
				// After three attempts without HTTP OK the file becomes Error. The last response's
				// HTTP status stays in the result.
				uploadFileResult.FileUploadStatus = FileUploadStatusEnum.Error;
			}

			this._log.Debug("ReadAndUploadFileAsync file " + fileData.FullFileName + " finished uploadFileResult=" +
			               JsonConvert.SerializeObject(uploadFileResult, Formatting.Indented));
			return uploadFileResult;
		}

		/// <summary>
		/// Each list replaces its field only when it has entries; empty lists leave any earlier
		/// values in place.
		/// </summary>
		private static void SetLatencyAndException(List<long> readAndUploadLatencyInMilliseconds, List<long> tryUploadLatencyInMilliseconds, List<string> retryAttemptExceptions, UploadFileResult fileUploaderResult)
		{
			if (fileUploaderResult.Latency == null)
			{
				fileUploaderResult.Latency = new FileUploadLatency();
			}

			if (tryUploadLatencyInMilliseconds != null && tryUploadLatencyInMilliseconds.Count>0)
			{
				fileUploaderResult.Latency.TryUploadFileElapsedMilliseconds = tryUploadLatencyInMilliseconds.ToArray();
			}

			if (readAndUploadLatencyInMilliseconds != null && readAndUploadLatencyInMilliseconds.Count > 0)
			{
				fileUploaderResult.Latency.ReadAndUploadFileElapsedMilliseconds = readAndUploadLatencyInMilliseconds.ToArray();
			}

			if (retryAttemptExceptions != null && retryAttemptExceptions.Count>0)
			{
				fileUploaderResult.RetryAttemptExceptions = retryAttemptExceptions.ToArray();
			}
		}
		
		private void RaisePacketDescriptionUploadedEvent(PacketDescription packetDescription)
		{
			this._log.Info("RaisePacketDescriptionUploadedEvent on PacketDescription " +
			               JsonConvert.SerializeObject(packetDescription, Formatting.Indented));
			// Handlers run synchronously inside the tick, before the next packet is dequeued.
			this._packetDescriptionUploadedEvent?.Invoke(packetDescription);
		}

		#endregion // TickAtATimeTimerBase override

		public override void Dispose()
		{
			// The base is disposed first, then the uploader that was handed over in the
			// constructor.
			base.Dispose();
			_fileUploader.Dispose();
		}
	}
}
