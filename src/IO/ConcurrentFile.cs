/*
 * Serializes whole-file reads and writes per path inside this process. Each call normalizes the
 * path and takes a shared counter box from a static table under a global lock. It then locks that
 * box for the file operation itself. Disposing the token returned by EnsureLock decrements the
 * counter and drops the entry when it reaches zero, so the table only holds paths that are
 * currently in use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;

namespace Alririo.IO
{
    using Collections.Generic;

    public static class ConcurrentFile
    {
        /// <summary>
        /// Keys compare ignoring case, so paths that differ only in letter case share one lock.
        /// </summary>
        private static readonly Dictionary<string, StrongBox<int>> Locks = new Dictionary<string, StrongBox<int>>(StringComparer.OrdinalIgnoreCase);

        public static string ReadAllText(string path)
        {
            using (EnsureLock(path, out var fileLock))
            {
                lock (fileLock)
                {
                    return File.ReadAllText(path);
                }
            }
        }

        public static void WriteAllText(string path, string content)
        {
            using (EnsureLock(path, out var fileLock))
            {
                lock (fileLock)
                {
                    File.WriteAllText(path, content);
                }
            }
        }

        private static IDisposable EnsureLock(string path, out object fileLock)
        {
            path = NormalizePath(path);
            lock (Locks)
            {
                // The lock object counts its holders and waiters; the last one to leave removes it.
                var users = Locks.GetOrAdd(path, _ => new StrongBox<int>());
                users.Value++;
                fileLock = users;
            }
            // The normalized path is captured so the release finds the same entry that was
            // counted.
            return Disposable.Create(() => RemoveLock(path));
        }

        private static void RemoveLock(string path)
        {
            lock (Locks)
            {
                if (--Locks[path].Value == 0)
                {
                    Locks.Remove(path);
                }
            }
        }

        private static string NormalizePath(string path)
        {
            // Going through Uri lets file URIs be accepted; a relative path is resolved as it is.
            return Path.GetFullPath(Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri.LocalPath : path);
        }
    }
}
