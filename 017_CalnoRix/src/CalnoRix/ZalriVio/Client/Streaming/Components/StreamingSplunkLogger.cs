using System;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Stats;
using System.IO;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    /// <summary>
    /// StreamingSplunkLogger - send log to Splunk
    /// </summary>
    public class StreamingSplunkLogger : IStreamingSplunkLogger
    {
        const string IntervalSummaryEvent = "IntervalSummary";
        const string ErrorInfoKey = "error_info";
        const string UploadDetailsKey = "upload_details";

        const string SessionStatus = "SessionStatus";
        const string SchemaStatus = "SchemaStatus";
        const string StreamingStatsEvent = "StreamingStats";
        const string MonitorReceiverIsAliveStatus = "MonitorReceiverIsAliveStatus";
        const string PackageStatus = "PackageStatus";

        private readonly MillisecondsEpochFormatter _millisecondsEpochConverter = new MillisecondsEpochFormatter();

        protected static readonly ILog s_log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.StreamingSplunkLogger");

        public StreamingSplunkLogger() {}

        public string ModuleName => "StreamingActivity";

        public void ReportEvent<T>(String eventName, T obj, Tuple<string, object>[] extraParams = null)
        {
            try
            {
                // The list is built fresh for each call, so adding extraParams never changes the
                // caller's object.
                IList<Tuple<string, object>> tuples = GetAttributesFromValues(obj);

                if (tuples == null)
                    return;

                if (extraParams != null)
                    tuples.AddMany(extraParams);

                // GetController may return null, in which case the event is silently dropped;
                // every failure here is only logged as a warning so telemetry never breaks the
                // caller.
                StatsController.GetController()?.ReportEvent(eventName, ModuleName, null, tuples.ToArray());
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }

        /// <summary>
        /// get <see cref="obj" /> parameters as <see cref="List{T}" />.
        /// </summary>
        /// <param name="obj">obj</param>
        /// <typeparam name="T">generic parameter</typeparam>
        /// <returns><see cref="List{T}" /></returns>
        private static IList<Tuple<string, object>> GetAttributesFromValues<T>(T obj)
        {
            // A null reference or a default value type yields null, and ReportEvent then sends
            // nothing at all.
            if (EqualityComparer<T>.Default.Equals(obj, default))
                return null;
            var jObj = JObject.FromObject(obj);
            var lstTuple = new List<Tuple<string, object>>();
            foreach (var property in jObj)
            {
                // Keys are lower-cased so anonymous-object property names and extra parameters
                // share one naming style; each value is passed on as its JSON token, not as the
                // original object.
                lstTuple.Add(Tuple.Create(property.Key.ToLower(), (object)property.Value));
            }

            return lstTuple;
        }

        /// <summary>
        /// Reports an error event to the statistics controller, optionally with an object and additional parameters.
        /// </summary>
        /// <typeparam name="T">The type of the object being reported.</typeparam>
        /// <param name="eventName">The name of the event to report.</param>
        /// <param name="ex">The exception to report.</param>
        /// <param name="obj">Optional object to include in the event details.</param>
        /// <param name="extraParams">Additional parameters to include in the event.</param>
        public void ReportError<T>(string eventName, Exception ex, T obj = null, params Tuple<string, object>[] extraParams) where T : class
        {
            try
            {
                IList<Tuple<string, object>> tuples = null;
                // Without an object the error still goes out with just the extra parameters.
                if (obj != null)
                    tuples = GetAttributesFromValues(obj);
                else
                    tuples = new List<Tuple<string, object>>();

                if (extraParams != null)
                    tuples.AddMany(extraParams);

                StatsController.GetController()?.ReportError(eventName, ModuleName, null, ex, tuples.ToArray());
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }

        #region Package Status Error Reporting
        /// <summary>
        /// Reports a package status error with an object.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="ex">The exception to report.</param>
        /// <param name="errorInfo">Additional error information.</param>
        /// <param name="obj">The object related to the error.</param>
        public void ReportPackageStatusError<T>(Exception ex, string errorInfo, T obj = null) where T : class
        {
            try
            {
                Tuple<string, object> extraParam = Tuple.Create<string, object>(ErrorInfoKey, errorInfo);
                ReportError(PackageStatus, ex, obj, extraParam);
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }
        /// <summary>
        /// Reports a package status error without an object.
        /// </summary>
        /// <param name="ex">The exception to report.</param>
        /// <param name="errorInfo">Additional error information.</param>
        public void ReportPackageStatusError(Exception ex, string errorInfo)
        {
            try
            {
                Tuple<string, object> extraParam = Tuple.Create<string, object>(ErrorInfoKey, errorInfo);
                ReportError<object>(PackageStatus, ex, null, extraParam);
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }
        /// <summary>
        /// Reports a file status error.
        /// </summary>
        public void ReportFileStatusError(Exception ex, string errorInfo, PacketDescription packetDescription, FileForUpload fileForUpload)
        {
            try
            {
                // The converted timestamp is not used here; GetFileUploadStatus converts it again
                // itself.
                _millisecondsEpochConverter.TryConvert(packetDescription.TimeStamp, typeof(long), out object timeStamp);
                Tuple<string, object> extraParam = Tuple.Create<string, object>(ErrorInfoKey, errorInfo);
                // Errors always use the Full level and the Error status regardless of the file's
                // own status, so every detail is sent with failures.
                var status = GetFileUploadStatus(packetDescription, fileForUpload, FileUploadStatusEnum.Error, FileUploadLogLevel.Full);
                ReportError(PackageStatus, ex, status, extraParam);
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }
        #endregion

        #region File Status Metrics/Reporting
        /// <summary>
        /// Gets the file upload status for reporting.
        /// </summary>
        /// <param name="packetDescription">The packet description including timestamp, schema version, etc.</param>
        /// <param name="fileForUpload">The file to upload with its metadata.</param>
        /// <param name="fileUploadStatus">The current status of the file upload.</param>
        /// <param name="logLevel">The logging level to use for filtering metrics (default: Full).</param>
        /// <returns>An object containing the file upload status information formatted for reporting.</returns>
        private object GetFileUploadStatus(PacketDescription packetDescription, FileForUpload fileForUpload, FileUploadStatusEnum fileUploadStatus, FileUploadLogLevel logLevel)
        {
            // The Full shape casts this result to long; if the conversion leaves it null, the cast
            // throws and the caller's catch only logs a warning.
            _millisecondsEpochConverter.TryConvert(packetDescription.TimeStamp, typeof(long), out object timeStamp);
            string fileName = Path.GetFileName(fileForUpload.FullFileName);

            // Minimal and Retry send a small subset of fields to keep reports from routine uploads
            // small; any other level sends the full record.
            return logLevel switch
            {
                FileUploadLogLevel.Minimal =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        table_name = packetDescription.TableName,
                        file_num_rows = fileForUpload.NumOfRecords
                    },
                FileUploadLogLevel.Retry =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        file_upload_tries = fileForUpload.UploadTries,
                        table_name = packetDescription.TableName,
                        file_num_rows = fileForUpload.NumOfRecords
                    },
                _ =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        schema_version = packetDescription.SchemaVersion.ToString(),
                        timestamp = (long)timeStamp / 1000,
                        packet_upload_tries = packetDescription.UploadTries,
                        packet_status = packetDescription.Status.ToString(),
                        table_name = packetDescription.TableName,
                        file_total_bytes = fileForUpload.TotalBytes,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        file_name = fileName,
                        file_upload_tries = fileForUpload.UploadTries,
                        file_num_rows = fileForUpload.NumOfRecords,
                        upload_file_append_duration_milli = fileForUpload.AppendDuration,
                        upload_file_flush_duration_milli = fileForUpload.FlushDuration,
                        update_file_metadata_duration_milli = fileForUpload.UpdateMetadataDuration,
                    }
            };
        }
        /// <summary>
        /// Gets the file upload status for reporting, without the file duration metrics.
        /// </summary>
        /// <param name="packetDescription">The packet description including timestamp, schema version, etc.</param>
        /// <param name="fileForUpload">The file to upload with its metadata.</param>
        /// <param name="fileUploadStatus">The current status of the file upload.</param>
        /// <param name="logLevel">The logging level to use for filtering metrics.</param>
        /// <returns>An object containing the file upload status information formatted for reporting.</returns>
        private object GetFileUploadStatusWithoutDurations(PacketDescription packetDescription, FileForUpload fileForUpload, FileUploadStatusEnum fileUploadStatus, FileUploadLogLevel logLevel)
        {
            _millisecondsEpochConverter.TryConvert(packetDescription.TimeStamp, typeof(long), out object timeStamp);
            string fileName = Path.GetFileName(fileForUpload.FullFileName);

            return logLevel switch
            {
                FileUploadLogLevel.Minimal =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        table_name = packetDescription.TableName,
                        file_num_rows = fileForUpload.NumOfRecords
                    },
                FileUploadLogLevel.Retry =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        file_upload_tries = fileForUpload.UploadTries,
                        table_name = packetDescription.TableName,
                        file_num_rows = fileForUpload.NumOfRecords
                    },
                _ =>
                    new
                    {
                        packet_id = packetDescription.ID,
                        schema_version = packetDescription.SchemaVersion.ToString(),
                        timestamp = (long)timeStamp / 1000,
                        packet_upload_tries = packetDescription.UploadTries,
                        packet_status = packetDescription.Status.ToString(),
                        table_name = packetDescription.TableName,
                        file_total_bytes = fileForUpload.TotalBytes,
                        file_id = fileForUpload.ID,
                        file_status = fileUploadStatus.ToString(),
                        file_name = fileName,
                        file_upload_tries = fileForUpload.UploadTries,
                        file_num_rows = fileForUpload.NumOfRecords,
                    }
            };
        }
        /// <summary>
        /// Reports the status of a file for upload.
        /// </summary>
        /// <param name="packetDescription">The packet description</param>
        /// <param name="fileForUpload">The file for upload</param>
        public void ReportFileStatus(PacketDescription packetDescription, FileForUpload fileForUpload)
        {
            try
            {
                // The level depends on the file's status and tries, so first-try successes produce
                // the smallest event.
                var logLevel = ComputeLogLevel(fileForUpload);
                var sourceObject = GetFileUploadStatusWithoutDurations(packetDescription, fileForUpload, fileForUpload.Status, logLevel);
                ReportEvent(PackageStatus, sourceObject);
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }

        /// <summary>
        /// Reports file status with upload result details.
        /// </summary>
        /// <param name="packetDescription">The packet description</param>
        /// <param name="fileForUpload">The file for upload</param>
        /// <param name="uploadFileResult">The upload result containing latency details</param>
        public void ReportFileStatusWithUploadResult(PacketDescription packetDescription, FileForUpload fileForUpload, UploadFileResult uploadFileResult)
        {
            // Nothing is reported when either the file or the result is missing.
            if (fileForUpload == null || uploadFileResult == null)
                return;
            try
            {
                var logLevel = ComputeLogLevel(fileForUpload);
                if (logLevel == FileUploadLogLevel.Minimal)
                {
                    if (uploadFileResult.Latency != null)
                    {
                        // for minimal level, we don't care about those milliseconds
                        uploadFileResult.Latency.TryUploadFileElapsedMilliseconds = null;
                        uploadFileResult.Latency.ReadAndUploadFileElapsedMilliseconds = null;
                    }
                }
                var sourceObject = GetFileUploadStatusWithoutDurations(packetDescription, fileForUpload, fileForUpload.Status, logLevel);
                // The whole result object is attached under upload_details and serialized by the
                // stats controller.
                Tuple<string, object>[] extraParams = new Tuple<string, object>[] {Tuple.Create(UploadDetailsKey, (object)uploadFileResult)};
                ReportEvent(PackageStatus, sourceObject, extraParams);
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }
        // helper method to compute log level
        private static FileUploadLogLevel ComputeLogLevel(CalnoRix.ZalriVio.Client.Streaming.DataTypes.FileForUpload fileForUpload)
        {
            if (fileForUpload.Status == CalnoRix.ZalriVio.Client.Streaming.DataTypes.FileUploadStatusEnum.Uploaded)
            {
                if (fileForUpload.UploadTries == 1)
                    return FileUploadLogLevel.Minimal;
            }
            if (fileForUpload.Status == CalnoRix.ZalriVio.Client.Streaming.DataTypes.FileUploadStatusEnum.Uploaded)
            {
                if (fileForUpload.UploadTries > 1)
                    return FileUploadLogLevel.Retry;
            }
            return FileUploadLogLevel.Full;
        }
        #endregion

        #region Session Status Metrics/Reporting
        /// <summary>
        /// Reports the status of a session.
        /// </summary>
        public void ReportSessionStatusError<T>(Exception ex, string errorInfo, T obj = null) where T : class
        {
            try
            {
                Tuple<string, object> extraParam = Tuple.Create<string, object>(ErrorInfoKey, errorInfo);
                ReportError(SessionStatus, ex, obj, extraParam);
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }

        }
        /// <summary>
        /// Reports the status of a session event.
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="extraParams">Extra parameters</param>
        public void ReportSessionEvent(ZalriVioSession session, params Tuple<string, object>[] extraParams)
        {
            try
            {
                ReportEvent(
                    SessionStatus,
                    new 
                    {
                        session_id = session.SessionContext.SessionId,
                        upload_mode = session.OrganizationContext.OrgInfo.UploadMode.ToString(),
                        should_upload_file_by_license = session.SessionContext.ShouldUploadFileByLicense,
                        license_expire_at = session.SessionContext.License.LicenseExpireAt,
                    },
                    extraParams);
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }
        #endregion
        #region Schema Status Reporting

        /// <summary>
        /// Reports the status of a schema.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="extraParams">Extra parameters.</param>
        public void ReportSchemaStatusError(Exception ex, params Tuple<string, object>[] extraParams)
        {
            try
            {
                // Copy to avoid mutating the caller's array.
                var tuples = Copy(extraParams);
                StatsController.GetController()?.ReportError(SchemaStatus, ModuleName, null, ex, tuples);
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }
        /// <summary>
        /// Reports a warning status of a schema.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="extraParams">Extra parameters.</param>
        public void ReportSchemaStatusWarn(Exception ex, params Tuple<string, object>[] extraParams)
        {
            try
            {
                // Copy to avoid mutating the caller's array.
                var tuples = new List<Tuple<string, object>>(Copy(extraParams));
                // Exception details are flattened into tuples because a warning is sent as a
                // normal event, not as an error.
                tuples.Add(Tuple.Create("error_message", (object)ex.Message));
                tuples.Add(Tuple.Create("error_type", (object)ex.GetType().Name));
                if (ex.StackTrace != null)
                {
                    tuples.Add(Tuple.Create("error_stack_trace", (object)ex.StackTrace));
                }
                if (ex.InnerException != null)
                {
                    tuples.Add(Tuple.Create("inner_exception", (object)ex.InnerException.Message));
                }
                // The message text is prefixed so the event stands out as a warning.
                StatsController.GetController()?.ReportEvent(SchemaStatus, ModuleName, "WARN: " + ex.Message, tuples.ToArray());
            }
            catch (Exception ex2)
            {
                s_log.Warn(ex2);
            }
        }
        /// <summary>
        /// A shallow copy of the array; the tuples themselves are shared. A null source throws,
        /// which the callers catch and log.
        /// </summary>
        private static Tuple<string, object>[] Copy(Tuple<string, object>[] source)
        {
            Tuple<string, object>[] destination = new Tuple<string, object>[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                destination[i] = source[i];
            }

            return destination;
        }

        /// <summary>
        /// Reports the status of a schema.
        /// </summary>
        /// <param name="extraParams">Extra parameters.</param>
        public void ReportSchemaStatus(params Tuple<string, object>[] extraParams)
        {
            try
            {
                // extraParams is passed through as is, without copying.
                StatsController.GetController()?.ReportEvent(SchemaStatus, ModuleName, null, extraParams);
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }
        /// <summary>
        /// Returns a new <see cref="SchemaStatusReporter"/> instance for reporting schema status.
        /// </summary>
        /// <param name="monitorVersion">The monitor version.</param>
        /// <param name="orgId">The organization ID.</param>
        /// <param name="currSchemaVersion">The current schema version.</param>
        /// <returns>A new <see cref="SchemaStatusReporter"/> instance.</returns>
        public SchemaStatusReporter ReportSchemaStatus(string monitorVersion, string orgId, Version currSchemaVersion)
        {
            return new SchemaStatusReporter(this, monitorVersion, orgId, currSchemaVersion);
        }

        /// <summary>
        /// Built for a using block: create it, optionally set a new version and status, and the
        /// dispose decides whether to report. Reports are sent only when the version, status or an
        /// error changes, or when an hour has passed since the last report.
        /// </summary>
        public class SchemaStatusReporter : IDisposable
        {
            private static DateTime _lastReportedAt = DateTime.MinValue;
            private static Version _lastReportedVersion;
            private static string _lastReportedStatus;
            static readonly object _syncRoot = new object();
            private static readonly TimeSpan s_throttleDuration = TimeSpan.FromHours(1);
            private readonly IStreamingSplunkLogger _logger;
            private readonly Version _prevSchemaVersion;
            private readonly Stopwatch _stopwatch;
            private Version _currSchemaVersion;
            private string _status;
            private Exception _exception;
            private bool _disposed;

            /// <summary>
            /// Initializes a new instance of the <see cref="SchemaStatusReporter"/> class.
            /// </summary>
            /// <param name="logger">The streaming splunk logger.</param>
            /// <param name="monitorVersion">The monitor version.</param>
            /// <param name="orgId">The organization ID.</param>
            /// <param name="currSchemaVersion">The current schema version.</param>
            public SchemaStatusReporter(IStreamingSplunkLogger logger, string monitorVersion, string orgId, Version currSchemaVersion)
            {
                _logger = logger;
                // The constructor version is kept as the baseline; monitorVersion and orgId are
                // accepted but not stored.
                _prevSchemaVersion = currSchemaVersion;
                _stopwatch = Stopwatch.StartNew();
                // Status defaults to "success", so a caller that only sets a version still reports
                // success.
                _status = "success";
            }
            /// <summary>
            /// Sets the new schema version.
            /// </summary>
            /// <param name="newSchemaVersion">The new schema version.</param>
            public void SetNewSchemaVersion(Version newSchemaVersion)
            {
                _currSchemaVersion = newSchemaVersion;
            }
            /// <summary>
            /// Sets the status and exception for the schema status reporter.
            /// </summary>
            /// <param name="status">The status.</param>
            /// <param name="exception">The exception.</param>
            public void SetStatus(string status, Exception exception = null)
            {
                _status = status;
                _exception = exception;
            }
            private bool ShouldReport()
            {
                // The last-reported fields are static and shared by every reporter instance, so
                // the check and the later update both take the same lock.
                lock (_syncRoot)
                {
                    var utcNow = DateTime.UtcNow;
                    // The version compared is the newly set one if any, else the one passed at
                    // construction; a reporter that never called SetNewSchemaVersion is judged by
                    // its starting version.
                    var currVersion = _currSchemaVersion ?? _prevSchemaVersion;
                    var status = _status;
                    // Any attached exception forces a report, so errors are never throttled away
                    // even inside the hour.
                    if (_exception != null) return true;
                    // A null version cannot trigger a report on its own; only a known version that
                    // differs from the last reported one does.
                    if (currVersion != null && currVersion != _lastReportedVersion) return true;
                    // The first report after startup always passes here, because the last reported
                    // status starts as null and the status starts as "success".
                    if (status != _lastReportedStatus) return true;
                    // _lastReportedAt starts at DateTime.MinValue, so the first check after
                    // startup also passes on elapsed time; afterwards identical results are sent
                    // at most once per hour.
                    if (utcNow - _lastReportedAt >= s_throttleDuration) return true;
                    return false;
                }
            }

            /// <summary>
            /// Disposes the SchemaStatusReporter and reports the schema status if necessary.
            /// </summary>
            public void Dispose()
            {
                // Dispose is idempotent; the flag is set before any work so a second call never
                // sends a duplicate report, even if the first one threw.
                if (_disposed)
                    return;

                _disposed = true;

                // The stopwatch runs from construction to dispose, so duration_milli covers the
                // whole using block around the schema lookup, including any throttled runs that
                // send nothing.
                _stopwatch.Stop();
                
                try
                {
                    if (!ShouldReport())
                    {
                        return;
                    }
                    
                    // Combine required and optional parameters
                    var tuples = new List<Tuple<string, object>>
                    {
                        Tuple.Create("component", (object)"SchemaMonitor"),
                        Tuple.Create("operation", (object)"GetCurrentSchemaVersion"),
                        Tuple.Create("status", (object)_status),
                        Tuple.Create("curr_schema_version", (object)_prevSchemaVersion?.ToString() ?? "null"),
                        Tuple.Create("duration_milli", (object)_stopwatch.ElapsedMilliseconds)
                    };
                    
                    // new_schema_version is added only when a new version was set and differs from
                    // the starting one, so an unchanged result shows one version field.
                    if (_currSchemaVersion != null && _currSchemaVersion != _prevSchemaVersion)
                    {
                        tuples.Add(Tuple.Create("new_schema_version", (object)_currSchemaVersion.ToString()));
                    }
                    
                    // With an exception the tuples go out as an error event; otherwise as a plain
                    // schema status event.
                    if (_exception != null)
                    {
                        _logger.ReportSchemaStatusError(_exception, tuples.ToArray());
                    }
                    else
                    {
                        _logger.ReportSchemaStatus(tuples.ToArray());
                    }

                    // The shared state is updated only after the report call returns without
                    // throwing; if reporting throws, the next reporter is not throttled by this
                    // attempt.
                    lock (_syncRoot)
                    {
                        _lastReportedAt = DateTime.UtcNow;
                        // This must use the same fallback as ShouldReport, or the version
                        // comparison there would keep firing on every dispose.
                        _lastReportedVersion = _currSchemaVersion ?? _prevSchemaVersion;
                        _lastReportedStatus = _status;
                    }
                }
                catch (Exception ex)
                {
                    StreamingSplunkLogger.s_log.Warn(ex);
                }
            }
        }
        #endregion

        #region IsAlive Status Reporting

        public void ReportIsAliveStatus(params Tuple<string, object>[] extraParams)
        {
            try
            {
                StatsController.GetController()?.ReportEvent(MonitorReceiverIsAliveStatus, ModuleName, null, extraParams);
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }
        #endregion

        #region Performance Statistics Reporting

        /// <summary>
        /// Reports performance statistics with the specified tuples.
        /// </summary>
        /// <param name="tuples">The tuples containing the statistic name and a function to retrieve the value.</param>
        public void ReportStats(params Tuple<string, Func<object>>[] tuples)
        {
            IList<Tuple<string, object>> results = new List<Tuple<string, object>>();
            foreach (var tuple in tuples)
            {
                // Each value function is called right away, in order; an exception from any of
                // them is not caught here and reaches the caller, and then nothing is sent.
                results.Add(Tuple.Create(tuple.Item1, tuple.Item2.Invoke()));
            }

            StatsController.GetController()?.ReportEvent(StreamingStatsEvent, ModuleName, null, results.ToArray());
        }

        #endregion

        #region Existing Reporting Methods

        /// <summary>
        /// Reports the status of a package.
        /// </summary>
        /// <param name="packetDescription">The packet description</param>
        /// <param name="extraParams">Extra parameters</param>
        public void ReportPackageStatus(PacketDescription packetDescription, params Tuple<string, object>[] extraParams)
        {
            try
            {
                _millisecondsEpochConverter.TryConvert(packetDescription.TimeStamp, typeof(long), out object timeStamp);

                // One event is sent per file in the packet, each with the same extra parameters; a
                // packet with no files sends nothing.
                foreach (var fileForUpload in packetDescription.Files2Upload)
                {
                    var sourceObject = GetFileUploadStatus(packetDescription, fileForUpload, fileForUpload.Status, FileUploadLogLevel.Full);
                    ReportEvent(PackageStatus, sourceObject, extraParams);
                }
            }
            catch (Exception ex)
            {
                s_log.Warn(ex);
            }
        }
        #endregion

        #region Interval summary
        /// <summary>
        /// Reports the interval summary.
        /// </summary>
        /// <param name="summary">The raw interval summary</param>
        /// <param name="schemaAdaptedSummary">The schema adapted summary</param>
        /// <param name="elapsedMilli">Elapsed milliseconds</param>
        /// <param name="splitMilliseconds">Split milliseconds</param>
        public void ReportIntervalSummary(RawIntervalSummary summary, SchemaIntervalSummary schemaAdaptedSummary, long elapsedMilli, long splitMilliseconds)
        {
            // The interval timestamp is converted to ulong milliseconds, unlike the file events,
            // which use seconds.
            _millisecondsEpochConverter.TryConvert(schemaAdaptedSummary.TimeStamp, typeof(ulong), out object timestamp);

            var tuples =
                schemaAdaptedSummary.RecordsSummariesByTable
                .Select(keyValue => Tuple.Create(keyValue.Key + "_count", (object)keyValue.Value.Count))
                .ToArray();

            var sourceObject = new
            {
                interval_id = schemaAdaptedSummary.ID,
                schema_version = schemaAdaptedSummary.SchemaVersion.ToString(),
                interval_timestamp = timestamp,
                monitor_sent_records_count = schemaAdaptedSummary.RecordsCount,
                file_exporter_sent_records_count = schemaAdaptedSummary.FilteredRecordsCount,
                duration_since_processing_milli = (DateTime.UtcNow - summary.TimeStamp).TotalMilliseconds,
                elapsed_milli = elapsedMilli,
                split_milli = splitMilliseconds
            };
            ReportEvent(IntervalSummaryEvent, sourceObject, tuples);
        }
        #endregion

    }
}
