/*
 * Extension methods for strings and string sequences. They cover regex best-match selection,
 * first-letter case changes, suffix trimming, and substrings that tolerate out-of-range bounds.
 * They also cover wildcard-to-regex conversion, argument tokenizing and quoting, one-line debug
 * strings, and comparison of separator-delimited paths. Every single-string SubstringSafe overload
 * ends in SubstringSafeRaw, which clips the requested range against the string by Range
 * intersection. The path helpers split both strings on a separator and compare segments from the
 * start with ordinal equality. GetCommonHead folds that comparison over several heads, and
 * ShortestTail keeps the shortest remainder across heads. The only static fields are the wildcard
 * character array and a precompiled tokenizer regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Alririo
{
    /// <summary>
    /// Invariant な Alignment は "0" 固定のため、不要。
    /// </summary>
    public static class AlririoCore_StringExtensions
    {
        /// <summary>
        /// Pairs a candidate with the pattern to try on it, so the private BestMatches can run
        /// every candidate/pattern combination in one query.
        /// </summary>
        private struct MatchInfo
        {
            public MatchInfo(string candidate, string pattern)
            {
                Candidate = candidate;
                Pattern = pattern;
            }

            public string Candidate { get; }
            public string Pattern { get; }
        }

        /// <summary>
        /// The lambda gets hotSelf from Memoize and enumerates it once per pattern, so output is
        /// grouped by pattern, then by candidate; e.g. candidates {"ab","cd"} with patterns
        /// {"a","d"} yield "a" then "d".
        /// </summary>
        public static IEnumerable<string> BestMatches(this IEnumerable<string> self, IEnumerable<string> regexPatterns) =>
            self.Memoize(hotSelf => regexPatterns.SelectMany(regexPattern => hotSelf.Select(candidate => new MatchInfo(candidate, regexPattern))).BestMatches());

        public static IEnumerable<string> BestMatches(this IEnumerable<string> self, string regexPattern) => self.Select(candidate => new MatchInfo(candidate, regexPattern)).BestMatches();

        /// <summary>
        /// Yields the matched substring, not the whole candidate, matching case-insensitively under
        /// the invariant culture; failed pairs are dropped, and an invalid pattern throws
        /// ArgumentException only when the result is enumerated.
        /// </summary>
        private static IEnumerable<string> BestMatches(this IEnumerable<MatchInfo> self) =>
            from info in self
            let match = Regex.Match(info.Candidate, info.Pattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)
            where match.Success
            select match.Value;

        /// <summary>
        /// Builds a composite format such as "{0,4}": a positive alignment pads on the left, a
        /// negative one on the right, and longer text is never cut; e.g. "ab".Align(4) gives "
        /// ab".
        /// </summary>
        public static string Align(this string self, int alignment) => string.Format($"{{0,{alignment}}}", self);

        /// <summary>
        /// Lowers the first character with the current culture only when it is upper-case; null,
        /// empty and other strings come back unchanged, e.g. "Name" becomes "name".
        /// </summary>
        public static string ToLowerFirst(this string self)
        {
            if (!string.IsNullOrEmpty(self) && self.Length > 0 && char.IsUpper(self[0]))
            {
                return char.ToLower(self[0]).ToString() + self.Substring(1);
            }
            return self;
        }

        /// <summary>
        /// Counterpart of ToLowerFirst: a lower-case first character is raised with the current
        /// culture, e.g. "name" becomes "Name".
        /// </summary>
        public static string ToUpperFirst(this string self)
        {
            if (!string.IsNullOrEmpty(self) && self.Length > 0 && char.IsLower(self[0]))
            {
                return char.ToUpper(self[0]).ToString() + self.Substring(1);
            }
            return self;
        }

        /// <summary>
        /// Same test as ToLowerFirst, but the lowering ignores the current culture, so the result
        /// does not vary with regional settings.
        /// </summary>
        public static string ToLowerFirstInvariant(this string self)
        {
            if (!string.IsNullOrEmpty(self) && self.Length > 0 && char.IsUpper(self[0]))
            {
                return char.ToLowerInvariant(self[0]).ToString() + self.Substring(1);
            }
            return self;
        }

        /// <summary>
        /// Invariant-culture counterpart of ToUpperFirst.
        /// </summary>
        public static string ToUpperFirstInvariant(this string self)
        {
            if (!string.IsNullOrEmpty(self) && self.Length > 0 && char.IsLower(self[0]))
            {
                return char.ToUpperInvariant(self[0]).ToString() + self.Substring(1);
            }
            return self;
        }

        /// <summary>
        /// Drops the last count characters, e.g. "file.txt".TrimEnd(4) gives "file"; null passes
        /// through, and a count above the length makes Remove throw ArgumentOutOfRangeException.
        /// </summary>
        public static string TrimEnd(this string input, int count) => input?.Remove(input.Length - count);

        /// <summary>
        /// Removes one occurrence of the suffix, only when input ends with it under comparisonType
        /// (ordinal by default); a null input or suffix returns input as is, e.g. "Report.cs" minus
        /// ".cs" gives "Report".
        /// </summary>
        public static string TrimEnd(this string input, string suffixToRemove, StringComparison comparisonType = StringComparison.Ordinal)
        {
            if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove, comparisonType))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }
            return input;
        }

        /// <summary>
        /// Enum.Parse accepts a member name or a numeric string; an unknown name throws
        /// ArgumentException.
        /// </summary>
        public static T ToEnum<T>(this string value, bool ignoreCase = false) => (T)Enum.Parse(typeof(T), value, ignoreCase);
        /// <summary>
        /// Inserts an underscore before each ASCII capital, strips leading underscores, then
        /// upper-cases everything; "fooBarBaz" becomes "foo_Bar_Baz", then "FOO_BAR_BAZ".
        /// </summary>
        public static string ToSnakeCase(this string value) => Regex.Replace(value, "([A-Z])", "_$1", RegexOptions.CultureInvariant).TrimStart('_').ToUpper();

        /// <summary>
        /// Unlike ToLowerFirst, null becomes string.Empty, and the first character is lowered
        /// whatever it is, e.g. "HttpClient" becomes "httpClient".
        /// </summary>
        public static string ToCamelCase(this string self)
        {
            if (string.IsNullOrEmpty(self))
            {
                return string.Empty;
            }

            var chars = self.ToCharArray();
            chars[0] = char.ToLower(chars[0]);
            return new string(chars);
        }

        /// <summary>
        /// Indent.Zero, compared by reference, and blank text return unchanged. Otherwise the
        /// multiline pattern also matches zero-length lines, so empty lines and the spot after a
        /// trailing newline get the indent's string form too.
        /// </summary>
        public static string Indent(this string self, IIndent indent)
        {
            if (ReferenceEquals(indent, Alririo.Indent.Zero) || string.IsNullOrWhiteSpace(self))
            {
                return self;
            }
            return Regex.Replace(self, @"(^.*$)", indent + "$1", RegexOptions.Multiline);
        }

        /// <summary>
        /// Takes the last count characters through SubstringSafe, so "abc".Tail(5) computes offset
        /// -2, length 5, clips to [0,3) and returns "abc".
        /// </summary>
        public static string Tail(this string self, int count) => self.SubstringSafe(self.Length - count);

        /// <summary>
        /// A trailing separator yields an empty fragment, e.g. "a/b/c" gives "c" and "a/b/" gives
        /// "".
        /// </summary>
        public static string LastFragment(this string self, char separator)
        {
            var sepPos = self.LastIndexOf(separator);
            if (sepPos >= 0)
            {
                return self.Substring(sepPos + 1);
            }
            return self;
        }

        /// <summary>
        /// Runs from offset to the end; out-of-range values are clipped or mapped to null by
        /// SubstringSafeRaw instead of throwing.
        /// </summary>
        public static string? SubstringSafe(this string self, int offset) => self == null ? null : self.SubstringSafeRaw(offset, self.Length - offset);

        public static string? SubstringSafe(this string self, int offset, int length) => self == null ? null : self.SubstringSafeRaw(offset, length);

        public static string? SubstringSafe(this IEnumerable<string> self, int offset, int length) => self.SubstringSafe(offset, length, out var _);

        /// <summary>
        /// Treats the non-empty elements as one concatenated text but returns only from the element
        /// holding offset; index is that element's position among non-empty elements. E.g.
        /// {"ab","","cde"}, offset 3, length 5: "ab" is skipped (offset 1, index 1), and "cde"
        /// gives "de". Past the total length the result is null, with index equal to the non-empty
        /// count.
        /// </summary>
        public static string? SubstringSafe(this IEnumerable<string> self, int offset, int length, out int index)
        {
            // Negative lengths throw here, whereas the single-string overloads return null for
            // them.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), @"length should be greater or equal to zero");
            }

            index = 0;
            foreach (var elem in self.NonNullNorEmpty())
            {
                if (offset < elem.Length)
                {
                    return elem.SubstringSafe(offset, length);
                }
                offset -= elem.Length;
                index++;
            }
            return null;
        }

        /// <summary>
        /// A null sequence counts as empty; null and empty elements are filtered lazily.
        /// </summary>
        public static IEnumerable<string> NonNullNorEmpty(this IEnumerable<string> self) => self == null ? Enumerable.Empty<string>() : self.Where(s => !string.IsNullOrEmpty(s));

        #region Wildcard

        /// <summary>
        /// '*' and '?' are the only characters IndexOfAnyWildcard and ContainsWildcards look for.
        /// </summary>
        public static readonly char[] WildCards = new[] { '*', '?' };

        public static int IndexOfAnyWildcard(this string self) => self.IndexOfAny(WildCards);

        public static bool ContainsWildcards(this string self) => self.IndexOfAnyWildcard() >= 0;

        /// <summary>
        /// Without flags the pattern matches anywhere; e.g. "a*.txt" with both flags gives
        /// "^a(?:.*?)\.txt$".
        /// </summary>
        public static string Wildcard2RegexPattern(this string self, bool matchFromStart = false, bool matchToEnd = false)
        {
            var result = self.Wildcard2RegexMatchAnyPositionPattern();
            if (matchFromStart)
            {
                result = "^" + result;
            }
            if (matchToEnd)
            {
                result += "$";
            }
            return result;
        }

        #endregion

        #region Args

        /// <summary>
        /// Quotes already inside self are not escaped.
        /// </summary>
        public static string Quote(this string self) => "\"" + self + "\"";

        /// <summary>
        /// Only space and tab trigger quoting; newlines do not, and null or empty input is returned
        /// as is.
        /// </summary>
        public static string QuoteIfContainsWhiteSpace(this string self) =>
            !string.IsNullOrEmpty(self) && (self.Contains(' ') || self.Contains('\t')) ? self.Quote() : self;

        /// <summary>
        /// A string of zeros or an empty one becomes "0", e.g. "000" gives "0" and "0042" gives
        /// "42".
        /// </summary>
        public static string TrimLeadingZeros(this string self)
        {
            self = self.TrimStart('0');
            return !string.IsNullOrEmpty(self) ? self : "0";
        }

        #endregion

        /// <summary>
        /// Only CRLF pairs change; a lone CR stays.
        /// </summary>
        public static string NormalizeLineBreaks(this string self) => self.Replace("\r\n", "\n");

        /// <summary>
        /// Each match is either a double-quoted run, captured without its quotes and allowed to
        /// hold backslash-escaped quotes, or a run of non-whitespace; both alternatives fill the
        /// group named arg.
        /// </summary>
        private static readonly Regex TokenizeAndUnquoteRegex = new Regex("(?:(?:\\s*\"(?<arg>(?:\\\\\"|[^\"])*)\")|(?:\\s*(?<arg>\\S+)))", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Escaping backslashes stay in the captured value; e.g. a "b c" d yields a, b c and d.
        /// </summary>
        public static IEnumerable<string> TokenizeAndUnquote(this string self) => TokenizeAndUnquoteRegex.Matches(self).Cast<Match>().Where(m => m.Success).Select(m => m.Groups["arg"].Value);

        private const int MaxDebugStringLength = 1024;

        /// <summary>
        /// Renders bytes as upper-case two-digit hex inside braces, e.g. {0x0A, 0xFF} gives "{0A
        /// FF}". The string overload then flattens it, with -1 meaning the 1024-character default
        /// cap.
        /// </summary>
        public static string ToDebugString(this IEnumerable<byte> self, int offset = 0, int count = -1)
        {
            IEnumerable<byte> GetSegment()
            {
                // An offset of zero or less is ignored and a negative count means through the end;
                // the local function reassigns the captured self.
                if (offset > 0)
                {
                    self = self.Skip(offset);
                }
                if (count >= 0)
                {
                    return self.Take(count);
                }
                return self;
            }

            return ("{" + string.Join(" ", GetSegment().Select(b => b.ToString("X2"))) + "}").ToDebugString(maxLength: -1);
        }

        /// <summary>
        /// Splits on each character of Environment.NewLine, trims every line and joins them with
        /// nothing between, so multi-line text becomes one line; a negative maxLength selects the
        /// 1024 default.
        /// </summary>
        public static string ToDebugString(this string self, int maxLength = -1)
        {
            maxLength = maxLength < 0 ? MaxDebugStringLength : maxLength;

            var lines = self
                .Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Trim());

            var result = lines.Any() ? lines.Aggregate((s1, s2) => s1 + s2) : string.Empty;

            if (result.Length > maxLength)
            {
                if (maxLength > 3)
                {
                    // Keeps head and tail around "..."; for maxLength 10, the 7 remaining
                    // characters split 3 leading and 4 trailing, the odd one going to the tail.
                    var leading = MathEx.DivRem(maxLength - 3, 2, out var rem);
                    var trailing = leading + rem;
                    result = $"{result.Substring(0, leading)}...{result.Substring(result.Length - trailing, trailing)}";
                }
                else
                {
                    // At maxLength 3 or less there is no room for the ellipsis, so the text is
                    // simply cut.
                    result = result.Substring(0, maxLength);
                }
            }
            return result;
        }

        /// <summary>
        /// An empty string becomes null and sets changed; null stays null and leaves changed alone.
        /// changed is never reset, so one flag can gather several calls.
        /// </summary>
        public static string? NullifyIfEmpty(this string self, ref bool changed)
        {
            if (string.IsNullOrEmpty(self) && self != null)
            {
                changed = true;
                return null;
            }
            return self;
        }

        /// <summary>
        /// An empty sequence makes Aggregate throw InvalidOperationException; on equal lengths
        /// Shortest keeps the later element and Longest the earlier one, and the array versions do
        /// the same.
        /// </summary>
        public static string Shortest(this IEnumerable<string> self) => self.Aggregate((v1, v2) => v1.Length < v2.Length ? v1 : v2);
        public static string Longest(this IEnumerable<string> self) => self.Aggregate((v1, v2) => v1.Length < v2.Length ? v2 : v1);

        public static T[] ShortestArray<T>(this IEnumerable<T[]> self) => self.Aggregate((v1, v2) => v1.Length < v2.Length ? v1 : v2);
        public static T[] LongestArray<T>(this IEnumerable<T[]> self) => self.Aggregate((v1, v2) => v1.Length < v2.Length ? v2 : v1);

        public static string? ShortestTail(this string self, char separator, params string[] heads) => self.ShortestTail(separator, heads.AsEnumerable());

        /// <summary>
        /// Strips, for each head, the leading segments shared with self and keeps the shortest
        /// remainder; e.g. "a/b/c" with heads "a" and "a/b" gives [b,c] and [c], so "c". No heads
        /// returns self.
        /// </summary>
        public static string? ShortestTail(this string self, char separator, IEnumerable<string> heads) => !heads.Any() ? self : string.Join(separator.ToString(), self.SplitAndRemoveCommonHead(separator, heads).ShortestArray());

        /// <summary>
        /// Removes the leading segments self shares with from. If all of from's segments match, the
        /// rest of self is returned, e.g. "a/b/c" from "a/b" gives "c". If self equals from, its
        /// last segment is returned.
        /// </summary>
        public static string ShortestPath(this string self, char separator, string from)
        {
            var selfSegments = self.Split(separator);
            var fromSegments = from.Split(separator);
            var selfLength = selfSegments.Length;
            var fromLength = fromSegments.Length;

            var shorter = Math.Min(fromLength, selfLength);

            var headLength = 0;
            for (; headLength < shorter; headLength++)
            {
                if (selfSegments[headLength] != fromSegments[headLength])
                {
                    break;
                }
            }
            if (headLength == fromLength)
            {
                return headLength == selfLength ? selfSegments[selfLength - 1] : string.Join(separator.ToString(), selfSegments, headLength, selfLength - headLength);
            }
            // This is a special case! Actual \ path doesn't have a trailing slash even its an actual directory
            headLength = Math.Max(0, headLength - 1);
            // E.g. "a/b/c" from "a/b/x" matches 2 segments, steps back to 1 and returns "b/c".
            return string.Join(separator.ToString(), selfSegments, headLength, selfLength - headLength);
        }

        public static IEnumerable<string[]> SplitAndRemoveCommonHead(this string self, char separator, IEnumerable<string> heads) => heads.Select(head => self.SplitAndRemoveCommonHead(separator, head));

        public static string[] SplitAndRemoveCommonHead(this string self, char separator, string head) =>
            self.SplitAndRemoveCommonHead(separator, head, out var removedCount);

        /// <summary>
        /// Stops at the first differing position; e.g. "a/b/c" against "a/x" sets removedCount 1
        /// and returns [b, c], while no shared first segment returns the split array itself.
        /// </summary>
        public static string[] SplitAndRemoveCommonHead(this string self, char separator, string head, out int removedCount)
        {
            var selfSegments = self.Split(separator);
            var headSegments = head.Split(separator);

            var segmentCount = Math.Min(selfSegments.Length, headSegments.Length);

            removedCount = 0;
            while (removedCount < segmentCount)
            {
                if (selfSegments[removedCount] != headSegments[removedCount])
                {
                    break;
                }
                removedCount++;
            }

            return removedCount != 0 ? selfSegments.Skip(removedCount).ToArray() : selfSegments;
        }

        public static IEnumerable<string[]> SplitAndGetCommonHead(this string self, char separator, IEnumerable<string> heads) => heads.Select(head => self.SplitAndGetCommonHead(separator, head));

        public static string[] SplitAndGetCommonHead(this string self, char separator, string head) =>
            self.SplitAndGetCommonHead(separator, head, out var removedCount);

        /// <summary>
        /// Returns the matching leading segments instead of the rest; e.g. "a/b/c" against "a/b/x"
        /// gives [a, b] with remainingCount 1.
        /// </summary>
        public static string[] SplitAndGetCommonHead(this string self, char separator, string head, out int remainingCount)
        {
            var selfSegments = self.Split(separator);
            var headSegments = head.Split(separator);

            var segmentCount = Math.Min(selfSegments.Length, headSegments.Length);

            var i = 0;
            for (; i < segmentCount; i++)
            {
                if (selfSegments[i] != headSegments[i])
                {
                    break;
                }
            }
            remainingCount = selfSegments.Length - i;

            return i != 0 ? selfSegments.Take(i).ToArray() : Array.Empty<string>();
        }

        /// <summary>
        /// 共通するヘッドを取り除いたパスを返す。
        /// </summary>
        public static string RemoveCommonHead(this string self, char separator, string head)
        {
            var segments = self.SplitAndRemoveCommonHead(separator, head);
            return string.Join(separator.ToString(), segments);
        }

        /// <summary>
        /// 共通するヘッドを得る。
        /// self と head が共通するヘッドを持たない場合は、空文字列を返す。
        /// </summary>
        public static string GetCommonHead(this string self, char separator, string head)
        {
            var segments = self.SplitAndGetCommonHead(separator, head);
            return string.Join(separator.ToString(), segments);
        }


        public static string GetCommonHead(this string self, char separator, params string[] heads) => self.GetCommonHead(separator, heads.AsEnumerable());

        /// <summary>
        /// Narrows the head one argument at a time, e.g. "a/b/c" with "a/b/d" then "a/x" goes to
        /// "a/b", then "a"; no heads returns self.
        /// </summary>
        public static string GetCommonHead(this string self, char separator, IEnumerable<string> heads) => heads.Aggregate(self, (acc, head) => acc.GetCommonHead(separator, head));

        /// <summary>
        /// The first element seeds the fold; an empty sequence or a null first element gives
        /// string.Empty.
        /// </summary>
        public static string GetCommonHead(this IEnumerable<string> self, char separator)
        {
            var acc = self.FirstOrDefault();
            return acc != null ? acc.GetCommonHead(separator, self.Skip(1)) : string.Empty;
        }

        #region Helpers

        /// <summary>
        /// Clips [offset, offset + length) to [0, self.Length). A negative length gives null, and
        /// an overlap gives its characters, e.g. "abc" from 1 with length 10 gives "bc". An empty
        /// overlap gives string.Empty when strR contains offset, else null.
        /// </summary>
        private static string? SubstringSafeRaw(this string self, int offset, int length)
        {
            if (length < 0)
            {
                return null;
            }

            // Settled up front so offset 0 on an empty string gives string.Empty however an empty
            // range answers Contains.
            if (self.Length == 0 && offset == 0)
            {
                return string.Empty;
            }

            var strR = Range.Create(0, self.Length);
            var subR = Range.Create(offset, offset + length).Intersect(strR);
            if (subR.IsEmpty())
            {
                if (strR.Contains(offset))
                {
                    return string.Empty;
                }
            }
            else
            {
                return self.Substring((int)subR.Begin, (int)subR.End - (int)subR.Begin);
            }

            return null;
        }

        /// <summary>
        /// Escapes metacharacters first, then maps escaped ? to one character and escaped * to a
        /// lazy run; neither crosses a newline. Null and empty pass through.
        /// </summary>
        private static string Wildcard2RegexMatchAnyPositionPattern(this string self) => string.IsNullOrEmpty(self) ? self : Regex.Escape(self).Replace(@"\?", "(?:.)").Replace(@"\*", "(?:.*?)");

        #endregion
    }
}
