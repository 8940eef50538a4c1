/*
 * Exercises the string extension helpers: padding and casing, trimming, safe substrings,
 * wildcard-to-regex conversion, quoting and tokenizing, debug shortening, indentation and
 * segment-wise path comparison. Each assertion is a worked example of one edge case, such as
 * out-of-range offsets, ties or null input.
 */
using System;
using System.Linq;
using Xunit;

namespace Alririo
{
    public class StringExtensionsTests
    {
        [Fact]
        public void CasingAndSmallEdits()
        {
            // A positive width pads on the left and a negative one on the right.
            Assert.Equal("  ab", "ab".Align(4));
            Assert.Equal("ab  ", "ab".Align(-4));
            Assert.Equal("abc", "Abc".ToLowerFirst());
            Assert.Equal("Abc", "abc".ToUpperFirst());
            Assert.Equal("iOError", "IOError".ToLowerFirstInvariant());
            Assert.Equal("Abc", "abc".ToUpperFirstInvariant());
            // Every capital starts a new word, so the consecutive capitals in IOError become
            // separate single-letter words.
            Assert.Equal("I_O_ERROR", "IOError".ToSnakeCase());
            Assert.Equal("FOO_BAR", "fooBar".ToSnakeCase());
            Assert.Equal("fooBar", "FooBar".ToCamelCase());
            Assert.Equal(string.Empty, ((string)null).ToCamelCase());
            Assert.Equal("abcd", "abcdef".TrimEnd(2));
            Assert.Equal("file", "file.txt".TrimEnd(".TXT", StringComparison.OrdinalIgnoreCase));
            Assert.Equal("file.txt", "file.txt".TrimEnd(".doc"));
            Assert.Equal(DayOfWeek.Friday, "friday".ToEnum<DayOfWeek>(ignoreCase: true));
            Assert.Throws<ArgumentException>(() => "Someday".ToEnum<DayOfWeek>());
            Assert.Equal("7", "007".TrimLeadingZeros());
            // An all-zero string keeps one zero instead of becoming empty.
            Assert.Equal("0", "000".TrimLeadingZeros());
            // Only the \r\n pair is collapsed, and a lone \r is left in place.
            Assert.Equal("a\nb\rc", "a\r\nb\rc".NormalizeLineBreaks());
        }

        [Fact]
        public void SafeSubstrings()
        {
            Assert.Equal("bc", "abc".SubstringSafe(1, 10));
            // A start past the end or a negative length yields null, while a zero length yields an
            // empty string.
            Assert.Null("abc".SubstringSafe(5, 1));
            Assert.Equal(string.Empty, "abc".SubstringSafe(1, 0));
            Assert.Null("abc".SubstringSafe(0, -1));
            Assert.Equal("ef", "abcdef".Tail(2));
            // Offset 3 counts across the strings as if they were joined: "ab" covers 0 and 1 and
            // the empty string adds nothing, so position 3 is the 'd' of "cde".
            Assert.Equal("de", new[] { "ab", "", "cde" }.SubstringSafe(3, 2, out var index));
            Assert.Equal(1, index);
            Assert.Null(new[] { "ab" }.SubstringSafe(5, 1));
            Assert.Equal("c", "a/b/c".LastFragment('/'));
            Assert.Equal("abc", "abc".LastFragment('/'));
            Assert.Equal(new[] { "a" }, new[] { null, "", "a" }.NonNullNorEmpty());
        }

        [Fact]
        public void WildcardsMatchesQuotingAndTokenizing()
        {
            Assert.Equal("a(?:.*?)b", "a*b".Wildcard2RegexPattern());
            Assert.Equal("^a(?:.)b\\.c$", "a?b.c".Wildcard2RegexPattern(true, true));
            Assert.True("a?".ContainsWildcards());
            Assert.False("ab".ContainsWildcards());
            // Results follow the pattern order, not the input order. Matching ignores case, and
            // for "bar2" only the matched text "bar" is returned.
            Assert.Equal(new[] { "FOO1", "foo3", "bar" }, new[] { "FOO1", "bar2", "foo3" }.BestMatches(new[] { @"foo\d", "bar" }));
            Assert.Equal("\"a b\"", "a b".Quote());
            Assert.Equal("ab", "ab".QuoteIfContainsWhiteSpace());
            Assert.Equal("\"a\tb\"", "a\tb".QuoteIfContainsWhiteSpace());
            // A quoted segment stays one token, a quote inside a word is kept literally, and
            // repeated spaces make no empty tokens.
            Assert.Equal(new[] { "a", "b c", "x\"y", "d" }, "a \"b c\" x\"y  d".TokenizeAndUnquote());
        }

        [Fact]
        public void DebugStrings()
        {
            // With a limit of 10, the 16 chars become 3 head chars, "..." and 4 tail chars. A
            // limit too small for the ellipsis just truncates.
            Assert.Equal("012...CDEF", "0123456789ABCDEF".ToDebugString(10));
            Assert.Equal("01", "0123".ToDebugString(2));
            Assert.Equal("abc", "a\n b \n\nc".ToDebugString());
            Assert.Equal("{0A FF}", new byte[] { 10, 255 }.ToDebugString());
            // Offset 1 and count 1 select only the 255 byte.
            Assert.Equal("{FF}", new byte[] { 10, 255, 1 }.ToDebugString(1, 1));
        }

        [Fact]
        public void IndentingText()
        {
            Assert.Equal("  a\n  b", "a\nb".Indent(new Indent(2)));
            Assert.Equal("a\nb", "a\nb".Indent(Indent.Zero));
        }

        [Fact]
        public void SegmentPaths()
        {
            Assert.Equal("c", "a/b/c".ShortestTail('/', "a", "a/b"));
            Assert.Equal("a/b", "a/b".ShortestTail('/'));
            Assert.Equal("b/x", "a/b/x".ShortestPath('/', "a/b/c"));
            Assert.Equal("c", "a/b/c".ShortestPath('/', "a/b"));
            Assert.Equal("c", "a/b/c".ShortestPath('/', "a/b/c"));
            // The shared head "a" is one segment, so removed is 1 and the rest is returned.
            // SplitAndGetCommonHead instead returns the head and reports how many segments remain.
            Assert.Equal(new[] { "b", "c" }, "a/b/c".SplitAndRemoveCommonHead('/', "a/x", out var removed));
            Assert.Equal(1, removed);
            Assert.Equal(new[] { "a", "b" }, "a/b/c".SplitAndGetCommonHead('/', "a/b/x", out var remaining));
            Assert.Equal(1, remaining);
            Assert.Empty("a/b".SplitAndGetCommonHead('/', "x/b"));
            Assert.Equal("c", "a/b/c".RemoveCommonHead('/', "a/b"));
            Assert.Equal("a", "a/b/c".GetCommonHead('/', "a/b/d", "a/x"));
            Assert.Equal("a/b", new[] { "a/b/c", "a/b/d" }.GetCommonHead('/'));
            // Among equal lengths, Shortest returns the later "bb", while Longest keeps the
            // earlier "aaa".
            Assert.Equal("bb", new[] { "aa", "bb", "ccc" }.Shortest());
            Assert.Equal("aaa", new[] { "aaa", "bbb", "c" }.Longest());
            Assert.Equal(new[] { 2 }, new[] { new[] { 1, 1 }, new[] { 2 } }.ShortestArray());
            Assert.Equal(new[] { 1, 1 }, new[] { new[] { 1, 1 }, new[] { 2 } }.LongestArray());
            Assert.Throws<InvalidOperationException>(() => new string[0].Shortest());
            var changed = false;
            // The flag is raised only when an empty string is turned into null.
            Assert.Equal("a", "a".NullifyIfEmpty(ref changed));
            Assert.False(changed);
            Assert.Null("".NullifyIfEmpty(ref changed));
            Assert.True(changed);
        }
    }
}
