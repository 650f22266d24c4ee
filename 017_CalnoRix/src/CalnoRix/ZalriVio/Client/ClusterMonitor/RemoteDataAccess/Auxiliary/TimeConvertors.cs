/*
 * Converts between DateTime and whole seconds counted from the Unix epoch in UTC, held in a static
 * field that both methods share.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary
{
    public class TimeConvertors
    {
        public TimeConvertors() { }

        private static readonly DateTime epochDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int ConvertToEpochTime(DateTime datetime)
        {
            // The cast truncates toward zero, so 2.9 seconds after the epoch gives 2.
            return (int)(datetime - epochDate).TotalSeconds;
        }

        public static DateTime ConvertFromEpochTime(int totalSeconds)
        {
            return epochDate.AddSeconds(totalSeconds);
        }
    }
}
