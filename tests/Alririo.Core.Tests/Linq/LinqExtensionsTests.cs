/*
 * Pins down the sequence extension helpers with one xUnit fact. Each assertion feeds a small
 * literal input and checks the exact output, so the expected arrays double as worked examples of
 * interleaving, trimming, multiset comparison, key-based set operations and deferred cancellation.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Alririo.Linq
{
    public class LinqExtensionsTests
    {
        [Fact]
        public void SequenceHelpers()
        {
            Assert.Equal(new[] { 1, 0, 2, 0, 3 }, new[] { 1, 2, 3 }.Join(0));
            Assert.Empty(new int[0].Join(0));
            Assert.Equal("a-b", new[] { "a", "b" }.Join("-"));
            Assert.Equal("a \"b c\"", new[] { "a", "b c" }.QuoteAndJoin());
            // 5 fails the predicate but is still yielded, and enumeration stops there, so the
            // later 3 is never reached.
            Assert.Equal(new[] { 1, 2, 5 }, new[] { 1, 2, 5, 3 }.TakeWhileInclusive(x => x < 4));
            Assert.Empty(((int[])null).TakeWhileInclusive(x => true));
            Assert.Equal(new[] { 1, 0, 2 }, new[] { 1, 0, 2, 0, 0 }.SkipLastWhile(x => x == 0));
            // Counts matter: {1,2,2} matches {2,1,2} in any order, but not {1,2}.
            Assert.True(new[] { 1, 2, 2 }.SequenceEquivalent(2, 1, 2));
            Assert.False(new[] { 1, 2, 2 }.SequenceEquivalent(1, 2));
            Assert.False(new[] { 1 }.SequenceEquivalent(3));
            Assert.Equal(1, new[] { "a", "B" }.IndexOf("b", StringComparer.OrdinalIgnoreCase));
            Assert.Equal(-1, new[] { "a" }.IndexOf("b"));
            Assert.True(new[] { 1, 2, 3 }.CountGreaterThan(2));
            Assert.False(new[] { 1, 2, 3 }.CountGreaterThan(3));
            Assert.Equal(new[] { 0, 1 }, new[] { 1 }.If(true, x => x.Prepend(0)));
            Assert.Equal(new[] { -1, 1 }, new[] { 1 }.If(false, x => x.Prepend(0), x => x.Prepend(-1)));
            Assert.Equal(new[] { "b1" }, new[] { "a1", "b1" }.Except(new[] { "a2" }, s => s[0]));
            Assert.True(new[] { "a1" }.Contains("A2", s => s[0], new CaseInsensitiveChar()));

            var zipped = new[] { "A1" }.ZipByKey(new[] { "A2", "B2" }, s => s[0]).ToArray();
            Assert.Equal(new[] { ('A', "A1", "A2"), ('B', (string)null, "B2") }, zipped);
            // Here only the second sequence's entry with a new key comes back: 'B' is new, while
            // the dropped 'C' and the unchanged 'A' are not reported, and the next assertion shows
            // that removals alone yield nothing.
            Assert.Equal(new[] { "B2" }, new[] { "A1", "C1" }.GetChanges(new[] { "A1", "B2" }, s => s[0]));
            Assert.Empty(new[] { 1, 2 }.GetChanges(new[] { 2 }, x => x));
            Assert.Equal(new[] { 0 }, new[] { 1 }.GetChanges(new[] { 0, 1 }, x => x));

            var canceled = new CancellationTokenSource();
            canceled.Cancel();
            // Calling ThrowIfCanceled with an already canceled token does not throw. The exception
            // surfaces only when the sequence is enumerated.
            var sequence = new[] { 1 }.ThrowIfCanceled(canceled.Token);
            Assert.Throws<OperationCanceledException>(() => sequence.ToArray());
        }

        /// <summary>
        /// Equal chars must hash alike, so GetHashCode upper-cases the same way Equals does.
        /// </summary>
        private class CaseInsensitiveChar : System.Collections.Generic.IEqualityComparer<char>
        {
            public bool Equals(char x, char y) => char.ToUpperInvariant(x) == char.ToUpperInvariant(y);
            public int GetHashCode(char obj) => char.ToUpperInvariant(obj).GetHashCode();
        }
    }
}
