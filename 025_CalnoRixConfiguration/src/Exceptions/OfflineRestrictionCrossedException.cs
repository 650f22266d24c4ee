using System;

namespace CalnoRix.Configuration.Exceptions
{
    /// <summary>
    /// The configuration has been offline longer than allowed; carries how long it was offline and
    /// the allowed time, as the offline-restriction event reports them.
    /// </summary>
    [Serializable]
    public class OfflineRestrictionCrossedException : Exception
    {
        public OfflineRestrictionCrossedException(TimeSpan timeInOffline, TimeSpan maxAllowedTimeInOffline)
            : base($"The configuration was offline for {timeInOffline:g}, longer than the allowed {maxAllowedTimeInOffline:g}.")
        {
            TimeInOffline = timeInOffline;
            MaxAllowedTimeInOffline = maxAllowedTimeInOffline;
        }

        public TimeSpan TimeInOffline { get; private set; }

        public TimeSpan MaxAllowedTimeInOffline { get; private set; }
    }
}
