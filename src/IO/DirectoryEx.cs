/*
 * Path lookups that walk up from a directory to find a named folder or file, map a directory onto
 * the matching place under a sibling folder, and enumerate entries. The upward searches start at
 * the parent of the given directory and stop once the parent lookup gives null.
 * GetSiblingDirectoryName builds on the folder search, and GetSiblingFilePaths lists files under
 * its result.
 */
namespace Alririo.IO
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Linq;

    public static class DirectoryEx
    {
        [Obsolete("Use DirectoryEx.GetExecutingDirectoryName() instead")]
        public static String ExecutingPath => GetExecutingDirectoryName();
        public static String GetExecutingDirectoryName()
        {
            // Assembly.GetExecutingAssembly gives the assembly holding this code, so the result is
            // this library's folder, which need not be the application's folder.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public static string GetDirectoryNameOfFolderAbove(string startFromDir, string folderName)
        {
            for(string p=PathEx.GetParentDirectoryName(startFromDir); p!=null; p=PathEx.GetParentDirectoryName(p))
            {
                // SingleOrDefault throws if a wildcard folderName matches more than one folder in
                // the same directory; otherwise the full path of the match is returned.
                string result = Directory.EnumerateDirectories(p, folderName).SingleOrDefault();
                if (result != null)
                    return result;
            }

            return null;
        }

        public static string GetDirectoryNameOfFileAbove(string startFromDir, string filePattern)
        {
            for (string p = PathEx.GetParentDirectoryName(startFromDir); p != null; p = PathEx.GetParentDirectoryName(p))
            {
                // Several matches are allowed; the first one found decides, and only its directory
                // is returned.
                string result = Directory.EnumerateFiles(p, filePattern).FirstOrDefault();
                if (result != null)
                    return Path.GetDirectoryName(result);
            }

            return null;
        }

        public static IEnumerable<string> GetFilePathsBelow(string dir, string filePattern, SearchOption searchOption = SearchOption.AllDirectories)
        {
            // A null or empty dir gives an empty sequence instead of an exception.
            return (!string.IsNullOrEmpty(dir))
                ? Directory.EnumerateFiles(dir, filePattern, searchOption)
                : Enumerable.Empty<string>();
        }

        public static IEnumerable<string> GetSiblingFilePaths(string currentDir, string siblingFolderName, string fileNamePattern, SearchOption searchOption = SearchOption.AllDirectories)
        {
            string siblingDir = GetSiblingDirectoryName(currentDir, siblingFolderName);
            return siblingDir != null
                ? GetFilePathsBelow(siblingDir, fileNamePattern, searchOption)
                : Enumerable.Empty<string>();
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public static string GetSiblingDirectoryName(string currentDir, string siblingFolderName)
        {
            string commonDir = GetDirectoryNameOfFolderAbove(currentDir, siblingFolderName);

            if (commonDir != null)
            {
                string parentDir = PathEx.GetParentDirectoryName(commonDir);
                if (parentDir != null)
                {
                    // Example: currentDir is /a/src/proj/sub and the folder found is /a/tests, so
                    // parentDir is /a; if the relative path comes out as src/proj/sub, the first
                    // segment is src and the remainder is proj/sub. The result is then
                    // /a/tests/proj/sub, whether or not it exists.
                    string relativeCurrentDir = PathEx.GetRelativePath(parentDir, currentDir);
                    // Takes the first segment below the common parent. Without a separator
                    // currentDir is that segment itself, and its sibling is commonDir.
                    int separatorIndex = relativeCurrentDir.IndexOfAny(PathEx.DirectorySeparatorChars);
                    if (separatorIndex < 0)
                        return commonDir;
                    string firstCurrentDirFolder = relativeCurrentDir.Substring(0, separatorIndex);

                    string relativePath = PathEx.GetRelativePath(Path.Combine(parentDir, firstCurrentDirFolder), currentDir);
                    return Path.Combine(commonDir, relativePath);
                }
            }
            return null;
        }

        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public static IEnumerable<string> EnumerateDirectoriesSafe(string path)
        {
            // Drops directories whose full path contains a character listed by
            // Path.GetInvalidPathChars.
            return Directory.EnumerateDirectories(path).Where(x => x.IndexOfAny(Path.GetInvalidPathChars()) < 0);
        }

        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public static IEnumerable<string> EnumerateFilesSafe(string path)
        {
            return Directory.EnumerateFiles(path)
                .Where(x => PathEx.GetFileNameSafe(x).IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        }
    }
}
