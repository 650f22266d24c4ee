/*
 * Records one connection failure for a session, with its time and a numeric failure code. Equality
 * compares the stored columns. The snapshot keeps only failures newer than
 * ConnectionFailureLogsMinutes, keys them by Id and dates them by the later of the created and
 * modified times.
 */
using System;
using System.Linq;

namespace Cloud.Obrotro.Monitor.Model
{
    public partial class ConnectionFailureLog : IEquatable<ConnectionFailureLog>, WelteRel.API.ISnapshotEntity<long>
    {
        /// <summary>
        /// The window, in minutes, that SatisfySnapshotCriteria uses to decide how recent a failure
        /// must be.
        /// </summary>
        public const Int32 ConnectionFailureLogsMinutes = 60;

        public ConnectionFailureLog() { }

        public static ConnectionFailureLog CreateConnectionFailureLog(long ID, Guid sessionKey, System.DateTimeOffset failureDate, int connectionFailureEnumValue, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            ConnectionFailureLog connectionFailureLog = new ConnectionFailureLog();
            connectionFailureLog.Id = ID;
            connectionFailureLog.SessionKey = sessionKey;
            connectionFailureLog.FailureDate = failureDate;
            connectionFailureLog.ConnectionFailureEnumValue = connectionFailureEnumValue;
            connectionFailureLog.CreatedDate = createdDate;
            connectionFailureLog.ModifiedDate = modifiedDate;
            return connectionFailureLog;
        }

        public long Id { get; set; }

        public Guid SessionKey { get; set; }

        public System.DateTimeOffset FailureDate { get; set; }

        public int ConnectionFailureEnumValue { get; set; }

        public System.DateTimeOffset CreatedDate { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public Session Session { get; set; }

        /// <summary>
        /// Compares only the stored columns and ignores the Session reference.
        /// </summary>
        public bool Equals(ConnectionFailureLog other)
        {
            return Id == other.Id &&
                   SessionKey == other.SessionKey &&
                   FailureDate == other.FailureDate &&
                   ConnectionFailureEnumValue == other.ConnectionFailureEnumValue &&
                   CreatedDate == other.CreatedDate &&
                   ModifiedDate == other.ModifiedDate;
        }

        public bool SatisfySnapshotCriteria
        {
            get
            {
                // Recomputed on every read against the current UTC clock, so a log that passes now
                // stops passing later. For example, at 12:00 UTC a failure at 11:15 is inside the
                // 60-minute window and one at 10:55 is not. A failure at exactly 11:00 also fails,
                // because the comparison is strict.
                return FailureDate > DateTime.UtcNow.AddMinutes(-ConnectionFailureLogsMinutes);
            }
        }

        /// <summary>
        /// The later of CreatedDate and ModifiedDate, never null.
        /// </summary>
        public System.DateTimeOffset? LastUpdateDate
        {
            get
            {
                return new[]
                {
                    CreatedDate,
                    ModifiedDate,
                }.Max();
            }
        }

        public long GetKey()
        {
            return Id;
        }
    }
}
