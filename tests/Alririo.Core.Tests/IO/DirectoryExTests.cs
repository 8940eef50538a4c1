/*
 * Builds a temporary tree root/src/a/b and root/test/a/b, with a marker file in root and in
 * root/src/a/b, and checks DirectoryEx's searches upward for folders and files, its mapping of a
 * path into a sibling tree, and its file and folder listings.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Alririo.IO
{
    public class DirectoryExTests
    {
        [Fact]
        public void SearchesAboveAndBesideAFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var current = Path.Combine(root, "src", "a", "b");
            var sibling = Path.Combine(root, "test", "a", "b");
            Directory.CreateDirectory(current);
            Directory.CreateDirectory(sibling);
            var marker = "marker-" + Guid.NewGuid() + ".txt";
            File.WriteAllText(Path.Combine(root, marker), "");
            File.WriteAllText(Path.Combine(current, marker), "");
            File.WriteAllText(Path.Combine(sibling, "f.txt"), "");
            try
            {
                // Walking up from root/src/a/b finds a folder named "test" beside an ancestor:
                // root/test.
                Assert.Equal(Path.Combine(root, "test"), DirectoryEx.GetDirectoryNameOfFolderAbove(current, "test"));
                // A name found nowhere above gives null.
                Assert.Null(DirectoryEx.GetDirectoryNameOfFolderAbove(current, Guid.NewGuid().ToString()));
                // Returns root, not the starting folder, even though the marker sits in both, so
                // the search begins at the parent.
                Assert.Equal(root, DirectoryEx.GetDirectoryNameOfFileAbove(current, marker));
                // A trailing separator on the start path gives the same result.
                Assert.Equal(root, DirectoryEx.GetDirectoryNameOfFileAbove(current + Path.DirectorySeparatorChar, marker));
                Assert.Null(DirectoryEx.GetDirectoryNameOfFileAbove(current, "missing-" + Guid.NewGuid()));

                // The path below "src" is carried over into "test": root/src/a/b maps to
                // root/test/a/b.
                Assert.Equal(sibling, DirectoryEx.GetSiblingDirectoryName(current, "test"));
                Assert.Equal(Path.Combine(root, "test"), DirectoryEx.GetSiblingDirectoryName(Path.Combine(root, "src"), "test"));
                Assert.Null(DirectoryEx.GetSiblingDirectoryName(current, Guid.NewGuid().ToString()));

                // From root/src/a the matching root/test/a is searched including subfolders,
                // finding root/test/a/b/f.txt.
                Assert.Equal(new[] { Path.Combine(sibling, "f.txt") }, DirectoryEx.GetSiblingFilePaths(Path.Combine(root, "src", "a"), "test", "*.txt"));
                // An empty path gives no files.
                Assert.Empty(DirectoryEx.GetFilePathsBelow("", "*"));
                // Lists only files directly in root, not those in subfolders.
                Assert.Equal(new[] { Path.Combine(root, marker) }, DirectoryEx.EnumerateFilesSafe(root));
                Assert.Equal(new[] { "src", "test" }, DirectoryEx.EnumerateDirectoriesSafe(root).Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                // Deletes the whole temporary tree, files included.
                Directory.Delete(root, true);
            }
        }
    }
}
