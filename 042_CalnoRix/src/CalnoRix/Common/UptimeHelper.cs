/*
 * Measures elapsed time: converts a running Stopwatch into whole seconds while carrying leftover
 * milliseconds between calls, turns Unix seconds into a UTC DateTime, and gives seconds since a
 * start time, or -1 when that time is unset.
 */
namespace CalnoRix.Common
{
    using System;
    using System.Diagnostics;

    public static class UptimeHelper
    {
        private static readonly DateTime _epoch = new DateTime(0x7b2, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns whole seconds and keeps the fraction in the remainder: a remainder of 400 plus
        /// 1800 elapsed gives 2200, returning 2 and leaving 200. A stopped watch returns 0; either
        /// way it is reset and restarted.
        /// </summary>
        public static int GetIntervalSeconds(Stopwatch sw, ref double intervalRemainder)
        {
            int intervalSecondAdd = 0;
            if (sw.IsRunning)
            {
                double milliseconds = sw.Elapsed.TotalMilliseconds;
                sw.Stop();
                intervalRemainder += milliseconds;
                intervalSecondAdd = (int) (intervalRemainder / 1000);
                intervalRemainder -= intervalSecondAdd * 1000;
            }
            sw.Reset();
            sw.Start();
            return intervalSecondAdd;
        }

        public static DateTime FromUnixTime(long unixTime)
        {
            return _epoch.AddSeconds((double) unixTime);
        }

        public static double GetUpTimeSeconds(DateTime uptime)
        {
            if (!IsDatetimeMinValue(uptime))
            {
                // DateTime subtraction ignores Kind, so the given value is treated as local time.
                return DateTime.Now.Subtract(uptime).TotalSeconds;
            }
            return -1.0;
        }

        public static double GetUpTimeSecondsByLocalTime(DateTime uptime)
        {
            if (!IsDatetimeMinValue(uptime))
            {
                // ToUniversalTime treats an Unspecified value as local.
                return DateTime.UtcNow.Subtract(uptime.ToUniversalTime()).TotalSeconds;
            }
            return -1.0;
        }

        public static double GetUpTimeSecondsByUtc(DateTime uptime)
        {
            if (!IsDatetimeMinValue(uptime))
            {
                return DateTime.UtcNow.Subtract(uptime).TotalSeconds;
            }
            return -1.0;
        }

        private static bool IsDatetimeMinValue(DateTime uptime)
        {
            // Also catches MinValue after a local-time conversion.
            return ((uptime == DateTime.MinValue) || (uptime == DateTime.MinValue.ToLocalTime()));
        }
    }
}
