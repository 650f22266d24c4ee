/*
 * Converts telemetry reports and their responses between the internal model and gRPC messages, in
 * both directions and field by field. Strings go through the shared string helpers and timestamps
 * through TimestampMappings. A report whose timestamp uses a non-tick scale therefore fails on the
 * way in.
 */
using System.Collections.Generic;
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    internal static class TelemetryMappings
    {
        public static TelemetryReport FromGrpcTelemetryReport(this TelemetryReportRequestModuleData data)
        {
            // The metadata map is copied into a new dictionary, so later changes to the message do
            // not reach the report. A null or empty map yields an empty dictionary, so Metadata on
            // the result is never null.
            return new TelemetryReport
            {
                ReportId = StringExtensions.FromGrpcString(data.ReportId),
                Timestamp = TimestampMappings.FromProtoTimestamp(data.Timestamp),
                MachineName = StringExtensions.FromGrpcString(data.MachineName),
                ProcessId = data.ProcessId,
                EventType = StringExtensions.FromGrpcString(data.EventType),
                Module = StringExtensions.FromGrpcString(data.Module),
                ExceptionType = StringExtensions.FromGrpcString(data.ExceptionType),
                ExceptionMessage = StringExtensions.FromGrpcString(data.ExceptionMessage),
                StackTrace = StringExtensions.FromGrpcString(data.StackTrace),
                Metadata = data.Metadata != null && data.Metadata.Count > 0
                    ? new Dictionary<string, string>(data.Metadata)
                    : new Dictionary<string, string>()
            };
        }

        public static TelemetryReportResponse FromGrpcTelemetryReportResponse(this TelemetryReportResponseModuleData data)
        {
            return new TelemetryReportResponse
            {
                Success = data.Success,
                ErrorMessage = StringExtensions.FromGrpcString(data.ErrorMessage)
            };
        }

        /// <summary>
        /// Inverse of FromGrpcTelemetryReport; the DateTime Kind travels with the ticks, so UTC and
        /// local times keep their meaning.
        /// </summary>
        public static TelemetryReportRequestModuleData ToGrpcTelemetryReport(this TelemetryReport report)
        {
            var data = new TelemetryReportRequestModuleData
            {
                ReportId = StringExtensions.ToGrpcString(report.ReportId),
                Timestamp = TimestampMappings.ToProtoTimestamp(report.Timestamp),
                MachineName = StringExtensions.ToGrpcString(report.MachineName),
                ProcessId = report.ProcessId,
                EventType = StringExtensions.ToGrpcString(report.EventType),
                Module = StringExtensions.ToGrpcString(report.Module),
                ExceptionType = StringExtensions.ToGrpcString(report.ExceptionType),
                ExceptionMessage = StringExtensions.ToGrpcString(report.ExceptionMessage),
                StackTrace = StringExtensions.ToGrpcString(report.StackTrace)
            };
            // A null or empty Metadata is skipped, leaving the message's map empty instead of
            // failing on a null enumeration. Otherwise each pair is written through the indexer.
            if (report.Metadata != null && report.Metadata.Count > 0)
            {
                foreach (var pair in report.Metadata)
                    data.Metadata[pair.Key] = pair.Value;
            }
            return data;
        }

        public static TelemetryReportResponseModuleData ToGrpcTelemetryReportResponse(this TelemetryReportResponse response)
        {
            return new TelemetryReportResponseModuleData
            {
                Success = response.Success,
                ErrorMessage = StringExtensions.ToGrpcString(response.ErrorMessage)
            };
        }
    }
}
