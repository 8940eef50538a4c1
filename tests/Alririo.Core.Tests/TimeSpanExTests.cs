/*
 * Checks the unit-picking span formatter, span differences and microsecond conversion.
 */
using System;
using Xunit;

namespace Alririo
{
    public class TimeSpanExTests
    {
        [Fact]
        public void FormatsAndMeasuresSpans()
        {
            // The unit is chosen from the magnitude, and the number is right-aligned in a width
            // that differs per unit, as the literals show.
            Assert.Equal(" 1.5[hour]", TimeSpan.FromMinutes(90).Format());
            Assert.Equal("  2.0[day]", TimeSpan.FromDays(2).Format());
            Assert.Equal("  -1.5[mn]", TimeSpan.FromSeconds(-90).Format());
            Assert.Equal("   2.5[ms]", TimeSpan.FromTicks(25000).Format());
            Assert.Equal("   500[us]", TimeSpan.FromTicks(5000).Format());
            // A zero reference formats as zero rather than as the whole span. Otherwise the
            // difference is formatted.
            Assert.Equal(TimeSpan.Zero.Format(), TimeSpan.FromSeconds(5).FormatDelta(TimeSpan.Zero));
            Assert.Equal(TimeSpan.FromSeconds(3).Format(), TimeSpan.FromSeconds(5).FormatDelta(TimeSpan.FromSeconds(2)));
            Assert.Equal(TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(2).AbsDiff(TimeSpan.FromSeconds(5)));
            Assert.Equal(TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5).AbsDiff(TimeSpan.FromSeconds(2)));
            Assert.Equal(946080000000000L, TimeSpan.FromDays(365 * 30).Microseconds());
            // 15009 ticks are 1500.9 microseconds, truncated to 1500.
            Assert.Equal(1500L, TimeSpan.FromTicks(15009).Microseconds());
            Assert.Equal(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1).DebugAware());
        }
    }
}
