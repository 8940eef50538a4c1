/*
 * Checks that DualTime takes its delay as remote minus local, prints both times and the delay, and
 * compares equal only with the same two times in the same order.
 */
using System;
using Xunit;

namespace Alririo
{
    public class DualTimeTests
    {
        [Fact]
        public void DelayTextAndEquality()
        {
            var local = new DateTimeOffset(2024, 1, 2, 3, 4, 5, 678, TimeSpan.Zero);
            var remote = local.AddMilliseconds(1500);
            var time = new DualTime(local, remote);
            Assert.Equal(TimeSpan.FromMilliseconds(1500), time.Delay);
            Assert.Equal("Local: 2024/01/02 03:04:05.678, Remote: 2024/01/02 03:04:07.178, Delay: " + TimeSpan.FromMilliseconds(1500).Format(), time.ToString());
            // Seconds are right-aligned to ten characters: 1500 ms gives "    1.5[s]".
            Assert.Equal("    1.5[s]", TimeSpan.FromMilliseconds(1500).Format());
            Assert.True(time == new DualTime(local, remote));
            // Swapping local and remote gives a different value.
            Assert.NotEqual(time, new DualTime(remote, local));
        }
    }
}
