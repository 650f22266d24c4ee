/*
 * Forwards each monitor-reporting callback to a matching static ConnectionEventSource logging
 * method and tags every event with the ConnectionInfo given at construction. Every method is a
 * single pass-through call, and the connection info is the only state. Flush records a
 * session-start event, and Reset records a session-end event.
 */
using System;
using System.Net;
using ObviNex.API;
using MonitorData = ObviNex.API.MonitorData;

namespace Monitoring
{
    internal class ConnectionEventReporter : IMonitorReporter
    {
        /// <summary>
        /// Set once in the constructor and never null, so every logged event carries the same
        /// connection.
        /// </summary>
        private readonly ConnectionInfo connectionInfo;

        public ConnectionEventReporter(ConnectionInfo connectionInfo)
        {
            // Rejecting null here means no reporting method needs its own check.
            if (connectionInfo == null)
            {
                throw new ArgumentNullException("connectionInfo");
            }
            this.connectionInfo = connectionInfo;
        }

        /// <summary>
        /// Flush maps to the session-start log call, not to any buffering, so calling it twice logs
        /// two starts.
        /// </summary>
        public void Flush()
        {
            ConnectionEventSource.LogSessionStart(this.connectionInfo);
        }

        /// <summary>
        /// Reset maps to the session-end log call.
        /// </summary>
        public void Reset()
        {
            ConnectionEventSource.LogSessionEnd(this.connectionInfo);
        }

        public void ReportStatistics(bool success, TimeSpan duration, int count1, int count2, int count3, int count4, int count5, int count6, int count7, int count8, int count9)
        {
            ConnectionEventSource.LogSessionMetrics(this.connectionInfo, success, duration, count1, count2, count3, count4, count5, count6, count7, count8, count9);
        }

        /// <summary>
        /// A removed entity is logged at warning level together with its type and id.
        /// </summary>
        public void ReportEntityRemoved(MonitorData.EntityType entityType, string entityId)
        {
            ConnectionEventSource.LogEntityWarning(this.connectionInfo, entityType, entityId);
        }

        public void ReportEntityMetrics(MonitorData.EntityType entityType, bool success, int count, TimeSpan duration)
        {
            ConnectionEventSource.LogEntityState(this.connectionInfo, entityType, success, count, duration);
        }

        /// <summary>
        /// All nine counts, the optional timestamp and the exception go through unchanged and in
        /// the same order.
        /// </summary>
        public void ReportFailure(bool success, TimeSpan duration, DateTime? timestamp, int count1, int count2, int count3, int count4, int count5, int count6, int count7, int count8, int count9, Exception exception)
        {
            ConnectionEventSource.LogEntityFailure(this.connectionInfo, success, duration, timestamp, count1, count2, count3, count4, count5, count6, count7, count8, count9, exception);
        }

        public void ReportHttpError(MonitorData.EntityType entityType, string entityId, HttpStatusCode statusCode)
        {
            ConnectionEventSource.LogHttpError(this.connectionInfo, entityType, entityId, statusCode);
        }

        public void ReportError(bool success, TimeSpan duration, Exception exception)
        {
            ConnectionEventSource.LogOperationException(this.connectionInfo, success, duration, exception);
        }

        public void LogException(Exception exception)
        {
            ConnectionEventSource.LogFatalError(this.connectionInfo, exception);
        }
    }
}
