/*
 * Checks that ConcurrentFile reads back what it wrote, including through a relative path, and that
 * concurrent writes and reads from many tasks never give mixed content.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alririo.IO
{
    public class ConcurrentFileTests
    {
        [Fact]
        public void WrittenTextReadsBack()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            ConcurrentFile.WriteAllText(path, "text");
            Assert.Equal("text", ConcurrentFile.ReadAllText(path));
            // A relative path reaches the same file as the full path.
            Assert.Equal("text", ConcurrentFile.ReadAllText(Path.GetRelativePath(Environment.CurrentDirectory, path)));
            File.Delete(path);
        }

        [Fact]
        public void ConcurrentWritesAndReadsAreSerialised()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            // Eight tasks each write 100000 copies of their own letter 300 times and read back
            // after each write.
            var tasks = Enumerable.Range(0, 8).Select(task => Task.Run(() =>
            {
                var content = new string((char)('a' + task), 100000);
                var torn = 0;
                for (var round = 0; round < 300; round++)
                {
                    ConcurrentFile.WriteAllText(path, content);
                    var read = ConcurrentFile.ReadAllText(path);
                    // A read may hold another task's letter; it is torn only if its length differs
                    // or its letters are mixed.
                    if (read.Length != content.Length || read.Any(c => c != read[0]))
                        torn++;
                }
                return torn;
            })).ToArray();
            Assert.Equal(0, Task.WhenAll(tasks).Result.Sum());
            File.Delete(path);
        }
    }
}
