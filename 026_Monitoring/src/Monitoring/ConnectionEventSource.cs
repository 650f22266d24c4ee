/*
 * Writes monitoring-connection events to Event Tracing for Windows through one static
 * EventProvider that holds one prebuilt EventDescriptor per event kind. Each public Log method
 * sends the connection's id and name first and then its own fields. Bools, durations, nullable
 * dates and exceptions pass through private ToStr overloads, so the payload holds only numbers and
 * strings. Events 1000–1002 are informational, 2000–2002 are warnings and 3000–3002 are errors. A
 * consumer decoding them must expect the exact field order of each WriteEvent call.
 */
using System;
using System.Diagnostics.Eventing;
using System.Net;
using ObviNex.API;
using MonitorData = ObviNex.API.MonitorData;

namespace Monitoring
{
    internal static class ConnectionEventSource
    {
        /// <summary>
        /// The values 2, 3 and 4 are the standard ETW levels for error, warning and informational.
        /// Opcode 0 and task 0 leave the events without a specific opcode or task grouping.
        /// </summary>
        private const int LevelError = 2;
        private const int LevelWarning = 3;
        private const int LevelInformational = 4;
        private const int OpcodeInfo = 0;
        private const int TaskNone = 0;

        /// <summary>
        /// This GUID identifies the provider to ETW, and a trace session must enable this exact
        /// GUID to receive any of the events below.
        /// </summary>
        private static readonly EventProvider provider = new EventProvider(new Guid("9A5DEAAB-F43C-4B7E-BF11-72319AF2D8E0"));

        /// <summary>
        /// These fields are static but not readonly because WriteEvent takes each descriptor by
        /// ref. Event ids must stay unique and stable, since consumers tell the events apart by
        /// them.
        /// </summary>
        private static EventDescriptor sessionStartEvent = CreateInformationalDescriptor(1000);
        private static EventDescriptor sessionEndEvent = CreateInformationalDescriptor(1001);
        private static EventDescriptor sessionMetricsEvent = CreateInformationalDescriptor(1002);
        private static EventDescriptor entityWarningEvent = CreateWarningDescriptor(2000);
        private static EventDescriptor entityStateEvent = CreateWarningDescriptor(2001);
        private static EventDescriptor entityFailureEvent = CreateWarningDescriptor(2002);
        private static EventDescriptor httpErrorEvent = CreateErrorDescriptor(3000);
        private static EventDescriptor operationExceptionEvent = CreateErrorDescriptor(3001);
        private static EventDescriptor fatalErrorEvent = CreateErrorDescriptor(3002);

        public static void LogSessionStart(ConnectionInfo connection)
        {
            provider.WriteEvent(ref sessionStartEvent, connection.ConnectionId, connection.ConnectionName);
        }

        public static void LogSessionEnd(ConnectionInfo connection)
        {
            provider.WriteEvent(ref sessionEndEvent, connection.ConnectionId, connection.ConnectionName);
        }

        /// <summary>
        /// The payload order is id, name, success as 1 or 0, duration text, then the nine counts in
        /// parameter order.
        /// </summary>
        public static void LogSessionMetrics(ConnectionInfo connection, bool success, TimeSpan duration, int machineCount, int updatedMachinesCount, int sessionCount, int updatedSessionsCount, int machineFaultCount, int hostedMachinesCount, int hostedMachinesLifecycleCount, int connectionFailureLogRecordsCount, int adminActivityLogRecordsCount)
        {
            provider.WriteEvent(ref sessionMetricsEvent, connection.ConnectionId, connection.ConnectionName, success.ToStr(), duration.ToStr(), machineCount, updatedMachinesCount, sessionCount, updatedSessionsCount, machineFaultCount, hostedMachinesCount, hostedMachinesLifecycleCount, connectionFailureLogRecordsCount, adminActivityLogRecordsCount);
        }

        public static void LogEntityWarning(ConnectionInfo connection, MonitorData.EntityType entityType, string commandDesc)
        {
            provider.WriteEvent(ref entityWarningEvent, connection.ConnectionId, connection.ConnectionName, entityType.ToStr(), commandDesc);
        }

        public static void LogEntityState(ConnectionInfo connection, MonitorData.EntityType entityType, bool success, int infoRecorded, TimeSpan duration)
        {
            provider.WriteEvent(ref entityStateEvent, connection.ConnectionId, connection.ConnectionName, entityType.ToStr(), success.ToStr(), infoRecorded, duration.ToStr());
        }

        /// <summary>
        /// Although it is logged at warning level, it carries the full set of counts, the earliest
        /// history date as a FILETIME number (0 when null) and the exception text or "N/A".
        /// </summary>
        public static void LogEntityFailure(ConnectionInfo connection, bool success, TimeSpan duration, DateTime? earliestHistoryDate, int machineCount, int updatedMachinesCount, int sessionCount, int updatedSessionsCount, int machineFaultCount, int hostedMachinesCount, int hostedMachinesLifecycleCount, int connectionFailureLogRecordsCount, int adminActivityLogRecordsCount, Exception ex)
        {
            provider.WriteEvent(ref entityFailureEvent, connection.ConnectionId, connection.ConnectionName, success.ToStr(), duration.ToStr(), earliestHistoryDate.ToStr(), machineCount, updatedMachinesCount, sessionCount, updatedSessionsCount, machineFaultCount, hostedMachinesCount, hostedMachinesLifecycleCount, connectionFailureLogRecordsCount, adminActivityLogRecordsCount, ex.ToStr());
        }

        public static void LogHttpError(ConnectionInfo connection, MonitorData.EntityType entityType, string commandDesc, HttpStatusCode httpResponseCode)
        {
            // Calls ToString directly, which gives the same enum name as the ToStr overload. The
            // status code is written as its integer, so NotFound becomes 404.
            provider.WriteEvent(ref httpErrorEvent, connection.ConnectionId, connection.ConnectionName, entityType.ToString(), commandDesc, (int)httpResponseCode);
        }

        public static void LogOperationException(ConnectionInfo connection, bool success, TimeSpan duration, Exception ex)
        {
            provider.WriteEvent(ref operationExceptionEvent, connection.ConnectionId, connection.ConnectionName, success.ToStr(), duration.ToStr(), ex.ToStr());
        }

        public static void LogFatalError(ConnectionInfo connection, Exception ex)
        {
            provider.WriteEvent(ref fatalErrorEvent, connection.ConnectionId, connection.ConnectionName, ex.ToStr());
        }

        private static EventDescriptor CreateInformationalDescriptor(int eventId)
        {
            // The arguments are id, version 0, channel 0, level, opcode, task and a keyword mask
            // of 0. Only the id and level differ between the three factory methods.
            return new EventDescriptor(eventId, 0, 0, LevelInformational, OpcodeInfo, TaskNone, 0L);
        }

        private static EventDescriptor CreateWarningDescriptor(int eventId)
        {
            return new EventDescriptor(eventId, 0, 0, LevelWarning, OpcodeInfo, TaskNone, 0L);
        }

        private static EventDescriptor CreateErrorDescriptor(int eventId)
        {
            return new EventDescriptor(eventId, 0, 0, LevelError, OpcodeInfo, TaskNone, 0L);
        }

        private static string ToStr(this MonitorData.EntityType entityType)
        {
            return entityType.ToString();
        }

        private static string ToStr(this TimeSpan timeSpan)
        {
            // Hours come from TotalHours cast to int, so a span longer than a day does not wrap.
            // For example, 1 day 2 h 3 min 4.005 s gives "26:03:04.005".
            return string.Format("{0}:{1:D2}:{2:D2}.{3:D3}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        }

        /// <summary>
        /// Returns an int rather than text, so booleans go into the payload as 1 or 0.
        /// </summary>
        private static int ToStr(this bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// A Local date is shifted to UTC first, because ToFileTimeUtc does not convert by itself.
        /// The result counts 100-ns ticks since 1601 UTC, and a missing date is written as 0.
        /// </summary>
        private static long ToStr(this DateTime? date)
        {
            if (!date.HasValue)
                return 0L;
            return date.Value.ToUniversalTime().ToFileTimeUtc();
        }

        private static string ToStr(this Exception ex)
        {
            // A null exception yields "N/A", so this string field is never null in the payload.
            return ex?.ToString() ?? "N/A";
        }
    }
}
