using System.IO;

namespace Alririo.IO
{
    public static class PathEx
    {
        public static readonly char[] DirectorySeparatorChars = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>
        /// Null above the root.
        /// </summary>
        public static string GetParentDirectoryName(string path) => Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(path));

        public static string GetRelativePath(string relativeTo, string path) => Path.GetRelativePath(relativeTo, path);

        /// <summary>
        /// The part after the last separator, also for names holding characters that Path rejects.
        /// </summary>
        public static string GetFileNameSafe(string path) => path.Substring(path.LastIndexOfAny(DirectorySeparatorChars) + 1);
    }
}
