/*
 * Exercises the dictionary and hash-set extensions: range adds, get-or-add with a created flag,
 * read-only lookups with fallbacks, swapping keys with values, merging into collection values, and
 * AddRange and RemoveRange on a set. A second test covers the lookup tables that map one key to a
 * set or a list of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Alririo.Collections.Generic
{
    public class DictionaryExtensionsTests
    {
        [Fact]
        public void DictionaryAndHashSetHelpers()
        {
            IDictionary<string, int> dictionary = new Dictionary<string, int>();
            dictionary.AddRange(new[] { KeyValuePair.Create("a", 1), KeyValuePair.Create("b", 2) });
            // Pairs are added in order and the duplicate "a" throws, but "c", added before it,
            // stays in place.
            Assert.Throws<ArgumentException>(() => dictionary.AddRange(new[] { KeyValuePair.Create("c", 3), KeyValuePair.Create("a", 4) }));
            Assert.Equal(3, dictionary["c"]);

            Assert.Equal(5, dictionary.GetOrAdd("e", k => 5, out var created));
            Assert.True(created);
            Assert.Equal(5, dictionary.GetOrAdd("e", k => 6, out created));
            Assert.False(created);
            Assert.Equal(7, dictionary.GetOrAdd("f", k => 7));

            IReadOnlyDictionary<string, int> readOnly = new Dictionary<string, int> { ["a"] = 1 };
            // The fallback value is returned without being stored.
            Assert.Equal(9, readOnly.GetValueOrDefault("x", k => 9));
            Assert.False(readOnly.ContainsKey("x"));
            Assert.Equal(1, readOnly.TryGetValue("a"));
            // A missing key gives the value type's default, 0.
            Assert.Equal(0, readOnly.TryGetValue("x"));

            Assert.Equal("a", new Dictionary<string, int> { ["a"] = 1 }.Swap()[1]);
            // Two keys sharing a value cannot be inverted, so Swap throws.
            Assert.Throws<ArgumentException>(() => new Dictionary<string, int> { ["a"] = 1, ["b"] = 1 }.Swap());

            var groups = new Dictionary<string, ICollection<int>> { ["a"] = new List<int> { 1 } };
            // Values join an existing collection ("a" becomes [1, 2]) or start a new one ("b").
            groups.Merge(new Dictionary<string, int> { ["a"] = 2, ["b"] = 3 });
            Assert.Equal(new[] { 1, 2 }, groups["a"]);
            Assert.Equal(new[] { 3 }, groups["b"]);

            var set = new HashSet<int> { 1 };
            // Each call reports whether anything changed: {1} plus 1, 2 adds 2 (true), a repeat
            // adds nothing (false), removing 2, 3 drops 2 (true), removing 3 again drops nothing
            // (false), leaving {1}.
            Assert.True(set.AddRange(1, 2));
            Assert.False(set.AddRange(1, 2));
            Assert.True(set.RemoveRange(2, 3));
            Assert.False(set.RemoveRange(3));
            Assert.Equal(new[] { 1 }, set);
        }

        [Fact]
        public void LookupTables()
        {
            // Keys ignore case, so "A" and "a" are the same entry.
            var sets = new LookupHashSetTable<string, int>(StringComparer.OrdinalIgnoreCase);
            Assert.True(sets.Add("a", 1, 2));
            Assert.False(sets.Add("A", 2));
            // Assigning a set merges into the existing one rather than replacing it, giving {1, 2,
            // 3}.
            sets["a"] = new HashSet<int> { 3 };
            Assert.Equal(new[] { 1, 2, 3 }, sets["A"].OrderBy(x => x));
            // True because 1 is removed, even though 9 is absent.
            Assert.True(sets.Remove("a", new[] { 1, 9 }));
            Assert.False(sets.Remove("x", new[] { 1 }));
            Assert.True(sets.Remove("a"));
            Assert.Equal(0, sets.Count);

            var lists = new LookupListTable<string, int>();
            // Lists keep duplicates, and the assigned list is appended, giving [1, 1, 2].
            lists.Add("a", 1, 1);
            lists["a"] = new List<int> { 2 };
            // Adding a key with no values still creates an empty entry.
            lists.Add("b");
            Assert.Equal(new[] { 1, 1, 2 }, lists["a"]);
            Assert.True(lists.TryGetValue("b", out var empty));
            Assert.Empty(empty);
        }
    }
}
