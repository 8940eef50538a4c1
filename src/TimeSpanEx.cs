/*
 * Time-span helpers: a debugger-aware replacement span, unit-scaled formatting, absolute
 * difference and microsecond conversions.
 */
using System;

namespace Alririo
{
    public static class TimeSpanEx
    {
        /// <summary>
        /// With a debugger attached, whenDebugging (one hour if omitted) is returned instead of
        /// self.
        /// </summary>
        public static TimeSpan DebugAware(this TimeSpan self, TimeSpan? whenDebugging = null)
        {
            whenDebugging ??= TimeSpan.FromHours(1);
            return !System.Diagnostics.Debugger.IsAttached ? self : whenDebugging.Value;
        }

        /// <summary>
        /// Uses the largest unit with magnitude at least 1, one decimal, right-aligned in 10;
        /// brackets are literal, e.g. 90 minutes gives " 1.5[hour]", 0.25 ms gives "   250[us]".
        /// </summary>
        public static string Format(this TimeSpan t)
        {
            var days = t.TotalDays;
            if (Math.Abs(days) >= 1)
            {
                return string.Format("{0,10:0.0[day]}", days);
            }
            var hours = t.TotalHours;
            if (Math.Abs(hours) >= 1)
            {
                return string.Format("{0,10:0.0[hour]}", hours);
            }
            var minutes = t.TotalMinutes;
            if (Math.Abs(minutes) >= 1)
            {
                return string.Format("{0,10:0.0[mn]}", minutes);
            }
            var seconds = t.TotalSeconds;
            if (Math.Abs(seconds) >= 1)
            {
                return string.Format("{0,10:0.0[s]}", seconds);
            }
            var milliseconds = t.TotalMilliseconds;
            if (Math.Abs(milliseconds) >= 1)
            {
                return string.Format("{0,10:0.0[ms]}", milliseconds);
            }
            return
                string.Format("{0,10:##0[us]}", milliseconds * 1000);
        }

        /// <summary>
        /// A non-positive t0 counts as absent and formats zero.
        /// </summary>
        public static string FormatDelta(this TimeSpan t, TimeSpan t0) => t0.Ticks <= 0 ? Format(TimeSpan.Zero) : Format(t - t0);

        /// <summary>
        /// The result is never negative.
        /// </summary>
        public static TimeSpan AbsDiff(this TimeSpan t1, TimeSpan t2) => t1 > t2 ? t1 - t2 : t2 - t1;

        /// <summary>
        /// Ticks are 100 ns, so the result is ticks/10, truncated.
        /// </summary>
        public static long Microseconds(this TimeSpan t) => t.Ticks / TimeSpan.TicksPerMicrosecond;
        /// <summary>
        /// Unlike Microseconds, keeps the fraction.
        /// </summary>
        public static double TotalMicroseconds(this TimeSpan t) => t.TotalMilliseconds * 1000;
    }
}
