/*
 * Checks the comparer helpers: comparers built from a key or a delegate, equality comparers with
 * their hash codes, SafeComparer's null handling, DirectoryInfoComparer's path matching, and list
 * accessors that write through to the list.
 */
using System.IO;
using System.Linq;
using Alririo.IO;
using Xunit;

namespace Alririo.Collections
{
    public class ComparerTests
    {
        [Fact]
        public void Comparers()
        {
            // Ordering by length puts "c" (1), "bb" (2), "aaa" (3) first to last.
            Assert.Equal(new[] { "c", "bb", "aaa" }, new[] { "aaa", "c", "bb" }.OrderBy(s => s, AnonymousComparer.Create<string, int>(s => s.Length)));
            // The delegate y - x reverses order, so Compare(1, 2) gives 1.
            Assert.True(AnonymousComparer.Create<int>((x, y) => y - x).Compare(1, 2) > 0);

            var byLower = AnonymousEqualityComparer.Create<string, string>(s => s.ToLowerInvariant());
            Assert.True(byLower.Equals("A", "a"));
            Assert.Equal(byLower.GetHashCode("A"), byLower.GetHashCode("a"));
            // Equality here is parity, so 1 and 2 differ.
            Assert.False(AnonymousEqualityComparer.Create<int>((x, y) => x % 2 == y % 2, x => x % 2).Equals(1, 2));

            var safe = new SafeComparer<string>(byLower);
            // Two nulls count as equal and null never equals a value; otherwise the wrapped
            // comparer decides.
            Assert.True(safe.Equals(null, null));
            Assert.False(safe.Equals("a", null));
            Assert.True(safe.Equals("a", "A"));
            Assert.Equal(safe.GetHashCode("A"), safe.GetHashCode("a"));

            var folder = Path.Combine(Path.GetTempPath(), "Alririo");
            // A trailing separator and letter case are both ignored when matching folders.
            Assert.True(DirectoryInfoComparer.Instance.Equals(new DirectoryInfo(folder + Path.DirectorySeparatorChar), new DirectoryInfo(folder.ToUpperInvariant())));
            Assert.Equal(DirectoryInfoComparer.Instance.GetHashCode(new DirectoryInfo(folder + Path.DirectorySeparatorChar)), DirectoryInfoComparer.Instance.GetHashCode(new DirectoryInfo(folder)));
            Assert.True(DirectoryInfoComparer.Instance.Compare(new DirectoryInfo(Path.Combine(folder, "a")), new DirectoryInfo(Path.Combine(folder, "b"))) < 0);
        }

        [Fact]
        public void ListAccessorsReadAndWriteTheList()
        {
            var list = new[] { "a", "b" }.ToList();
            var accessors = ListIndexer.Create(list).ToArray();
            Assert.Equal(new[] { "a", "b" }, accessors.Select(a => a.Value));
            accessors[1].Value = "c";
            // Setting an accessor's Value changes the underlying list itself.
            Assert.Equal(new[] { "a", "c" }, list);
            var indexer = Indexer.Create(list, 0);
            indexer.Value = "x";
            Assert.Equal("x", list[0]);
        }
    }
}
