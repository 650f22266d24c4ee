using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;
using static CalnoRix.ZalriVio.Client.Streaming.Components.StreamingSplunkLogger;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    /// <summary>
    /// Reports streaming events, errors and statuses to Splunk. Methods that take obj with a class
    /// constraint let obj default to null. ReportEvent has no such constraint, so obj must always
    /// be passed. Extra parameters travel as name/value tuples. ReportStats takes
    /// Func&lt;object&gt; values, so each value is produced when the logger invokes it, not when
    /// the call is made. The ReportSchemaStatus overload that takes versions returns a
    /// SchemaStatusReporter for the caller to use.
    /// </summary>
    public interface IStreamingSplunkLogger
    {
        /// <summary>
        /// Report any custom event to the Splunk
        /// </summary>
        void ReportEvent<T>(string eventName, T obj, Tuple<string, object>[] extraParams = null);

        /// <summary>
        /// Report an error to the Splunk 
        /// </summary>
        void ReportError<T>(string eventName, Exception ex, T obj = null, params Tuple<string, object>[] extraParams) where T : class;

        /// <summary>
        /// Report a Package Status Error to the Splunk.
        /// Call this method always within OnLoggingException / OnUploadingException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportPackageStatusError<T>(Exception ex, string errorInfo, T obj = null) where T : class;

        /// <summary>
        /// Report a Package Status Error to the Splunk.
        /// Call this method always within OnLoggingException / OnUploadingException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportPackageStatusError(Exception ex, string errorInfo);

        /// <summary>
        /// Report a File Status Error to the Splunk.
        /// Call this method always within OnLoggingException / OnUploadingException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportFileStatusError(Exception ex, string errorInfo, PacketDescription packetDescription, FileForUpload fileForUpload);

        /// <summary>
        /// Report a Session Status Error to the Splunk.
        /// Call this method always within OnLoggingSessionException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportSessionStatusError<T>(Exception ex, string errorInfo, T obj = null) where T : class;

        /// <summary>
        /// Report a Schema Status Error to the Splunk.
        /// Call this method always within OnSchemaChangedException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportSchemaStatusError(Exception ex, params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Report a Schema Status Warn to the Splunk.
        /// Call this method always within OnSchemaChangedException to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportSchemaStatusWarn(Exception ex, params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Report a Schema Status Info to the Splunk.
        /// Call this method always within OnSchemaChanged to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportSchemaStatus(params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Report a Schema Status Info to the Splunk.
        /// Call this method always within OnSchemaChanged to add the relevant extra parameters that are required by Splunk
        /// </summary>
        SchemaStatusReporter ReportSchemaStatus(string monitorVersion, string orgId, Version currSchemaVersion);
        /// <summary>
        /// Report an Is Alive Status Info to the Splunk.
        /// </summary>
        void ReportIsAliveStatus(params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Report statistics to the Splunk.
        /// </summary>
        void ReportStats(params Tuple<string, Func<object>>[] tuples);

        /// <summary>
        /// Report a Package Status Info to the Splunk.
        /// Call this method always within 1.OnSessionUploadWaiting, 2.OnPurged and 3.OnUploaded to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportPackageStatus(PacketDescription packetDescription, params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Report a File Status to the Splunk.
        /// Call this method always within 1.CreateFile and 2.DoSerialize to add the relevant extra parameters that are required by Splunk
        /// </summary>
        void ReportFileStatus(PacketDescription packetDescription, FileForUpload fileForUpload);

        /// <summary>
        /// Report an uploaded file status to the Splunk
        /// </summary>
        void ReportFileStatusWithUploadResult(PacketDescription packetDescription, FileForUpload fileForUpload, UploadFileResult uploadFileResult);

        /// <summary>
        /// Report a Session to the Splunk
        /// </summary>
        void ReportSessionEvent(ZalriVioSession session, params Tuple<string, object>[] extraParams);

        /// <summary>
        /// Receives both the raw summary and its schema-adapted form. elapsedMilli and
        /// splitMilliseconds are durations in milliseconds, for example 1500 for one and a half
        /// seconds.
        /// </summary>
        void ReportIntervalSummary(RawIntervalSummary summary, SchemaIntervalSummary schemaAdaptedSummary, long elapsedMilli, long splitMilliseconds);
    }
}
