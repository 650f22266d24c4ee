/*
 * Records one failed connection attempt keyed by session, with the failure time, an integer
 * failure code and optional links to the session, machine and user.
 */
using System;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{
    public class ConnectionFailureLog
    {
        public long Id { get; set; }

        public Guid SessionKey { get; set; }

        public DateTimeOffset FailureDate { get; set; }

        public Nullable<long> UserId { get; set; }

        public string MachineId { get; set; }

        public int ConnectionFailureEnumValue { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Session Session { get; set; }

        public Machine Machine { get; set; }

        public User User { get; set; }

        /// <summary>
        /// Reads SettingsProvider on every access; this class stores no copy of the value.
        /// </summary>
        public static TimeSpan MaxConnectionFailureLogsAge { get => SettingsProvider.MaxConnectionFailureLogsAge; }

    }
}
