using System;

namespace CalnoRix.ZalriVio.Client
{
    public static class TimeExtensions
    {
        /// <summary>
        ///   Creates a new <see cref = "TimeSpan"/> without the Milliseconds of the original one.
        /// </summary>
        public static TimeSpan StripMilliseconds(this TimeSpan time)
        {
            // Truncates to whole seconds. For example, 12,345,678 ticks (1.2345678 s) becomes
            // 10,000,000 ticks (1 s). Negative values are truncated toward zero.
            return TimeSpan.FromTicks(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond);
        }

        /// <summary>
        ///   Creates a new <see cref = "TimeSpan"/> without the Ticks of the original one.
        /// </summary>

        public static TimeSpan StripTicksFromMillisecond(this TimeSpan time)
        {
            // On .NET Framework, FromMilliseconds rounds to the nearest whole millisecond, so a
            // result can be up to half a millisecond above or below the input.
            return TimeSpan.FromMilliseconds(time.TotalMilliseconds);
        }

        /// <summary>
        ///   Creates a new <see cref = "DateTime"/> without the Milliseconds of the original one.
        /// </summary>

        public static DateTime StripMilliseconds(this DateTime dateTime)
        {
            return dateTime.AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        ///   Creates a new <see cref = "DateTime"/> without the Ticks of the original one.
        /// </summary>

        public static DateTime StripTicksFromMillisecond(this DateTime dateTime)
        {
            return dateTime.AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerMillisecond));
        }

        /// <summary>
        ///   Rounds the <see cref = "DateTime"/> up to the nearest multiple of the given interval.
        /// </summary>

        public static DateTime RoundUp(this DateTime dt, TimeSpan d)
        {
            // Adding d minus one tick before the integer division rounds up, while exact multiples
            // stay unchanged. For example, 10:07 with a five-minute interval gives 10:10. A zero
            // interval throws DivideByZeroException, and the Kind is preserved.
            return new DateTime((dt.Ticks + d.Ticks - 1) / d.Ticks * d.Ticks, dt.Kind);
        }

        /// <summary>
        ///   Rounds the <see cref = "DateTime"/> down to the nearest multiple of the given interval.
        /// </summary>

        public static DateTime RoundDown(this DateTime dt, TimeSpan d)
        {
            // Subtracts the remainder, so 10:07 with a five-minute interval gives 10:05.
            var delta = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks - delta, dt.Kind);
        }
    }
}
