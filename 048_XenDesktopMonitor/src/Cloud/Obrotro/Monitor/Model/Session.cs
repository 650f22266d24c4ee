/*
 * Models a user session with its state codes, timestamps, owning user and machine, and the
 * connections, failures, metrics, processes and application instances attached to it. Several
 * read-only properties derive display values from User and Machine and fall back to null or an
 * empty string when those are not loaded. A session counts as active while its connection state is
 * not 3 and it has no EndDate. The snapshot keeps active sessions plus ones that failed within the
 * last hour. Its key is the SessionKey GUID as text, and its last-update date is the latest of
 * five timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class Session : IEquatable<Session>, WelteRel.API.ISnapshotEntity<string>
    {
        public Session() {}

        /// <summary>
        /// Fills the non-nullable columns. Optional dates, IDs and all related lists stay null.
        /// </summary>
        public static Session CreateSession(Guid sessionKey, int exitCode, int connectionState, System.DateTimeOffset connectionStateChangeDate, int lifecycleState, int sessionType, bool isAnonymous, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Session session = new Session();
            session.SessionKey = sessionKey;
            session.ExitCode = exitCode;
            session.ConnectionState = connectionState;
            session.ConnectionStateChangeDate = connectionStateChangeDate;
            session.LifecycleState = lifecycleState;
            session.SessionType = sessionType;
            session.IsAnonymous = isAnonymous;
            session.CreatedDate = createdDate;
            session.ModifiedDate = modifiedDate;
            return session;
        }

        public Guid SessionKey { get; set; }

        public System.DateTimeOffset? StartDate { get; set; }

        public int? LogOnDuration { get; set; }

        public System.DateTimeOffset? EndDate { get; set; }

        public int ExitCode { get; set; }

        public System.DateTimeOffset? FailureDate { get; set; }

        public int ConnectionState { get; set; }

        public System.DateTimeOffset? SessionIdleTime { get; set; }

        public System.DateTimeOffset ConnectionStateChangeDate { get; set; }

        public int LifecycleState { get; set; }

        public long? CurrentConnectionId { get; set; }

        public long? UserId { get; set; }

        public Guid? MachineId { get; set; }

        public int SessionType { get; set; }

        public bool IsAnonymous { get; set; }

        public System.DateTimeOffset CreatedDate { get; set; }

        public ConnectionFailureCategory Failure { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public Connection CurrentConnection { get; set; }

        public User User { get; set; }

        public Machine Machine { get; set; }

        public List<Connection> Connections { get; set; }

        public List<ConnectionFailureLog> ConnectionFailureLogs { get; set; }

        public List<SessionMetrics> SessionMetrics { get; set; }

        public List<ProcessInfo> Processes { get; set; }

        public List<ApplicationInstance> ApplicationInstances { get; set; }

        public List<ApplicationFault> ApplicationFaults { get; set; }

        public List<ApplicationError> ApplicationErrors { get; set; }

        public List<ProbeLog> ProbeLogs { get; set; }

        public List<LogOnMetric> LogOnMetrics { get; set; }

        public string DownLevelLogonName
        {
            get { return this.User == null ? null : this.User.Domain + "\\" + this.User.UserName; }
        }

        public string Upn
        {
            get => User?.Upn;
        }

        /// <summary>
        /// SessionType 1 marks an application session and 0 a desktop session. Any other value
        /// makes both properties false.
        /// </summary>
        public bool IsApplicationSession => SessionType == 1;

        public bool IsDesktopSession => SessionType == 0;

        public List<string> NamesOfAppInUse { get; set; }

        public List<string> ApplicationIds { get; set; }

        public List<string> PathsOfAppsInUse { get; set; }

        public int AppInstanceCount { get; set; }

        /// <summary>
        /// Empty when Machine is not loaded.
        /// </summary>
        public string DeliveryGroupId
        {
            get { return Machine?.DesktopGroupId.ToString() ?? string.Empty; }
        }

        /// <summary>
        /// Besides the stored columns, it compares the current connection and the user by Id only,
        /// and both being absent counts as equal. Collections, Machine and Failure are not
        /// compared.
        /// </summary>
        public bool Equals(Session session)
        {
            return SessionKey.Equals(session.SessionKey) &&
                   StartDate == session.StartDate &&
                   LogOnDuration == session.LogOnDuration &&
                   EndDate == session.EndDate &&
                   ExitCode == session.ExitCode &&
                   FailureDate == session.FailureDate &&
                   ConnectionState == session.ConnectionState &&
                   SessionIdleTime == session.SessionIdleTime &&
                   ConnectionStateChangeDate == session.ConnectionStateChangeDate &&
                   LifecycleState == session.LifecycleState &&
                   CurrentConnectionId == session.CurrentConnectionId &&
                   UserId == session.UserId &&
                   MachineId == session.MachineId &&
                   SessionType == session.SessionType &&
                   IsAnonymous == session.IsAnonymous &&
                   CreatedDate == session.CreatedDate &&
                   ModifiedDate == session.ModifiedDate && 
                   CurrentConnection?.Id == session.CurrentConnection?.Id &&
                   User?.Id == session.User?.Id;
        }

        public bool SatisfySnapshotCriteria
        {
            get
            {
                // A null FailureDate makes the lifted comparison false, so an inactive session
                // without a failure is excluded. For example, at 12:00 UTC an ended session that
                // failed at 11:20 is kept, while one that failed at 10:40 is not.
                return IsSessionActive || (FailureDate > DateTime.UtcNow.AddHours(-1));
            }
        }

        public bool IsSessionActive
        {
            get
            {
                return (ConnectionState != 3) && (!EndDate.HasValue);
            }
        }

        public System.DateTimeOffset? LastUpdateDate
        {
            get
            {
                // Max over nullable values skips nulls, so a missing CurrentConnection simply
                // drops its two dates. The three non-nullable dates guarantee that a result is
                // always present.
                return new[]
                {
                    CreatedDate,
                    ModifiedDate,
                    ConnectionStateChangeDate,
                    CurrentConnection?.CreatedDate,
                    CurrentConnection?.ModifiedDate,
                }.Max();
            }
        }

        /// <summary>
        /// Guid.ToString uses the default hyphenated format, so the key is stable for a given
        /// SessionKey.
        /// </summary>
        public string GetKey()
        {
            return SessionKey.ToString();
        }
    }
}
