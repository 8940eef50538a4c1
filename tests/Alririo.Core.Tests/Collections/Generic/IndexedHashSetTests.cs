/*
 * Checks that IndexedHashSet gives each item an index, reports set operations as value and index
 * pairs, and does not reuse indices after removal, including in a clone.
 */
using System.Linq;
using Xunit;

namespace Alririo.Collections.Generic
{
    public class IndexedHashSetTests
    {
        [Fact]
        public void IndexesAndSetOperations()
        {
            var set = new IndexedHashSet<string>("a", "b", "c");
            Assert.Equal(1, set.IndexOf("b"));
            Assert.Equal(-1, set.IndexOf("x"));
            Assert.False(set.Add("a"));
            // Returns false because "a" is already present, yet "d" is still added, as the Except
            // result shows.
            Assert.False(set.AddRange("d", "a"));

            var pairs = set.Intersect(new IndexedHashSet<string>("c", "a"));
            // Each pair carries the item's index in each set: "a" is 0 on the left and 1 on the
            // right.
            Assert.Equal(new[] { ("a", 0, 1), ("c", 2, 0) }, pairs.Select(p => (p.Left.Value, p.Left.Index, p.Right.Index)));
            Assert.Equal(new[] { "b", "c", "d" }, set.Except("a").Select(e => e.Value));
            // Removed entries come back with the index they held.
            Assert.Equal(new[] { ("b", 1) }, set.RemoveWhere(v => v == "b").Select(e => (e.Value, e.Index)));
            Assert.False(set.Contains("b"));
            Assert.Empty(set.RemoveWhere(v => v == "x"));
            Assert.Equal(new[] { ("c", 2) }, set.RemoveRange("c", "x").Select(e => (e.Value, e.Index)));
        }

        [Fact]
        public void AddNeverRepeatsAnIndexInUse()
        {
            var set = new IndexedHashSet<string>("a", "b", "c");
            set.Remove("a");
            set.Add("d");
            Assert.Equal(3, set.Select(set.IndexOf).Distinct().Count());

            var clone = set.Clone();
            clone.Add("e");
            // "a" took 0, "b" 1, "c" 2; after removing "a", "d" got 3 and the clone's "e" got 4,
            // so the freed 0 is not reused and the clone keeps counting on.
            Assert.Equal(new[] { 1, 2, 3, 4 }, clone.Select(clone.IndexOf).OrderBy(i => i));
        }
    }
}
