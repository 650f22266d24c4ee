/*
 * Models one user session on a machine: its key, integer state codes, start, end and failure
 * times, and links to its current Connection, its User and its Machine. Besides data it offers
 * derived views: a domain-qualified logon name, session-type checks, an activity test, a
 * field-by-field equality check and the latest change time. Machine.LastUpdateDate reads
 * LastUpdateDate from each of its sessions, so changes here also affect the machine's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{

    public class Session : IEquatable<Session>
    {
        public Session()
        {
        }

        /// <summary>
        /// Sets the key, codes and dates that cannot be null; User, Machine, CurrentConnection and
        /// the app lists stay null.
        /// </summary>
        public static Session CreateSession(Guid sessionKey, int exitCode, int connectionState, DateTimeOffset connectionStateChangeDate, int lifecycleState, int sessionType, bool isAnonymous, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            Session session = new Session()
            {
                SessionKey = sessionKey,
                ExitCode = exitCode,
                ConnectionState = connectionState,
                ConnectionStateChangeDate = connectionStateChangeDate,
                LifecycleState = lifecycleState,
                SessionType = sessionType,
                IsAnonymous = isAnonymous,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
            return session;
        }

        public Guid SessionKey { get; set; }

        public Nullable<DateTimeOffset> StartDate { get; set; }

        public Nullable<int> LogOnDuration { get; set; }

        public Nullable<DateTimeOffset> EndDate { get; set; }

        public int ExitCode { get; set; }

        public Nullable<long> FailureId { get; set; }

        public Nullable<DateTimeOffset> FailureDate { get; set; }

        public int ConnectionState { get; set; }

        public Nullable<DateTimeOffset> SessionIdleTime { get; set; }

        public DateTimeOffset ConnectionStateChangeDate { get; set; }

        public int LifecycleState { get; set; }

        public Nullable<long> CurrentConnectionId { get; set; }

        public Nullable<long> UserId { get; set; }

        public Nullable<Guid> MachineId { get; set; }

        public int SessionType { get; set; }

        public bool IsAnonymous { get; set; }

        public Nullable<long> PublishedDesktopId { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public ConnectionFailureCategory Failure { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Connection CurrentConnection { get; set; }

        public User User { get; set; }

        public Machine Machine { get; set; }

        /// <summary>
        /// Null when no User is attached; otherwise it joins Domain, a backslash and UserName, and
        /// a null part is joined as an empty string, so a null Domain gives a lone backslash before
        /// the user name.
        /// </summary>
        public string DownLevelLogonName { get => this.User == null ? (string)null : this.User.Domain + "\\" + this.User.UserName; }

        public string Upn { get => this.User?.Upn; }

        /// <summary>
        /// SessionType 1 and 0 are the only values these two properties recognize, and any other
        /// value makes both false.
        /// </summary>
        public bool IsApplicationSession
        {
            get
            {
                return SessionType == 1;
            }
        }

        public bool IsDesktopSession
        {
            get
            {
                return SessionType == 0;
            }
        }

        public List<string> NamesOfAppInUse { get; set; }

        public List<string> ApplicationIds { get; set; }

        public int AppInstanceCount { get; set; }


        /// <summary>
        /// Compares scalar fields one by one, and compares the linked CurrentConnection and User
        /// only by Id. Machine, Failure, the app name and id lists and AppInstanceCount are not
        /// compared. The argument must not be null, since its members are read directly.
        /// </summary>
        public bool Equals(Session session)
        {
            return
                SessionKey.Equals(session.SessionKey)
                && StartDate == session.StartDate
                && LogOnDuration == session.LogOnDuration
                && EndDate == session.EndDate
                && ExitCode == session.ExitCode
                && FailureId == session.FailureId
                && FailureDate == session.FailureDate
                && ConnectionState == session.ConnectionState
                && SessionIdleTime == session.SessionIdleTime
                && ConnectionStateChangeDate == session.ConnectionStateChangeDate
                && LifecycleState == session.LifecycleState
                && CurrentConnectionId == session.CurrentConnectionId
                && UserId == session.UserId
                && MachineId == session.MachineId
                && SessionType == session.SessionType
                && IsAnonymous == session.IsAnonymous
                && PublishedDesktopId == session.PublishedDesktopId
                && CreatedDate == session.CreatedDate
                && ModifiedDate == session.ModifiedDate
                && CurrentConnection?.Id == session.CurrentConnection?.Id
                && User?.Id == session.User?.Id
                ;
        }

        public bool SatisfySnapshotCriteria
        {
            get
            {
                return
                        IsSessionActive;

            }
        }

        /// <summary>
        /// True only while ConnectionState is not 3 and no EndDate is recorded; if either condition
        /// fails, SatisfySnapshotCriteria also excludes the session.
        /// </summary>
        public bool IsSessionActive
        {
            get
            {
                return
                    ConnectionState != 3
                    && EndDate == null;

            }
        }

        /// <summary>
        /// Get the most recent date of changes
        /// </summary>
        public DateTimeOffset? LastUpdateDate
        {
            get
            {

                // Max over nullable values skips nulls, so a missing CurrentConnection only drops
                // its two dates. Example: created 09:00, modified 09:30, state changed 10:15 and
                // connection modified 10:20 gives 10:20.
                return new DateTimeOffset?[] {
                     CreatedDate,
                     ModifiedDate,
                     ConnectionStateChangeDate,
                     CurrentConnection?.CreatedDate,
                     CurrentConnection?.ModifiedDate,
                }.Max();

            }
        }

        /// <summary>
        /// Returns the key in the default hyphenated Guid format, the same form Machine.GetKey
        /// uses.
        /// </summary>
        public string GetKey()
        {
            return SessionKey.ToString();
        }



    }
}
