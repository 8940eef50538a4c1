/*
 * Checks parsing, set arithmetic, comparison and printing of Range values. The printed form shows
 * half-open [start..end) pieces, a bare number for a single value and oo for an unbounded side.
 */
using System;
using Xunit;

namespace Alririo
{
    public class RangeTests
    {
        [Fact]
        public void ParseAndOperations()
        {
            // Overlapping or touching pieces merge: 1..3 and 3..5 join at 3, and 4..8 extends the
            // result to [1..8).
            Assert.Equal("[1..8)", Range.Parse("1..3, 3..5, 4..8").ToString());
            // Ends are exclusive, so removing 3..5 keeps 5 in the right-hand piece.
            Assert.Equal("[1..3), [5..10)", Range.Parse("1..10").Subtract(Range.Parse("3..5")).ToString());
            Assert.True(Range.Parse("..5").Add(Range.Parse("3..")).IsInfinite());
            Assert.True(Range.Parse("1..3, 7").Contains(7));
            Assert.False(Range.Parse("1..3, 7").Contains(5));
            Assert.True(Range.Parse("1..3, 7").Equals(Range.Parse("7, 1..3")));
            Assert.True(Range.Parse("1..5").CompareTo(Range.Parse("3..5")) < 0);
            Assert.True(Range.Parse("1..3, 7").CompareTo(Range.Parse("1..5")) > 0);
            Assert.Equal("[2147483646..oo)", Range.Create(Inty.MaxValue).ToString());
            Assert.Equal("(-oo..4)", Range.Parse("..4").ToStringSafe());
        }

        [Fact]
        public void ParseAndCreateErrorPaths()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Range.Create(5, 3));
            Assert.Throws<FormatException>(() => Range.Parse("x"));
            Assert.True(Range.Parse(null).IsWildcard());
            Assert.Equal("*", Range.Parse(null).ToStringSafe());
            Assert.True(Range.Parse(" ").IsInfinite());
            Assert.True(Range.Create(4, 4).IsEmpty());
        }

        [Fact]
        public void IntersectOfSeveralRangesIsTheirCutSet()
        {
            // 2..3 and 4..10 share nothing, so the cut of all three is empty even though each
            // overlaps 1..5.
            Assert.True(new[] { Range.Parse("1..5"), Range.Parse("2..3"), Range.Parse("4..10") }.Intersect().IsEmpty());
            Assert.Equal("[2..5)", new[] { Range.Parse("1..5"), Range.Parse("2..10"), Range.Parse("0..7") }.Intersect().ToString());
            Assert.Equal("4", new[] { Range.Parse("1..5"), Range.Parse("4..10") }.Intersect().ToString());
        }
    }
}
