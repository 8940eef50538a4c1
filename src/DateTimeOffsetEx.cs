using System;

namespace Alririo
{
    public static class DateTimeOffsetEx
    {
        /// <summary>
        /// Four-digit year and the time to the millisecond, in the layout of TraceMT.Time.
        /// </summary>
        public static string ToStringFullDateTimeWithMilliseconds(this DateTimeOffset self) => self.ToString("yyyy/MM/dd HH:mm:ss.fff");
    }
}
