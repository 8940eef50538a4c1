/*
 * Orders and compares DirectoryInfo objects by full path, ignoring case and trailing separators,
 * with existence as a tie-breaker; equality is defined as a zero comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alririo.IO
{
    public class DirectoryInfoComparer : IComparer<DirectoryInfo>, IEqualityComparer<DirectoryInfo>
    {
        public static readonly DirectoryInfoComparer Instance = new DirectoryInfoComparer();

        private static string Normalize(string name)
        {
            // Trims only Path.DirectorySeparatorChar, so C:\a\ and C:\a normalize alike.
            return name.TrimEnd(Path.DirectorySeparatorChar);
        }

        public int Compare(DirectoryInfo x, DirectoryInfo y)
        {
            var xPath = Normalize(x.FullName);
            var yPath = Normalize(y.FullName);
            int comparison = StringComparer.OrdinalIgnoreCase.Compare(xPath, yPath);
            if(comparison==0)
            {
                // For the same path, a missing directory sorts before an existing one, and the two
                // are unequal although their hashes match.
                comparison = Comparer<bool>.Default.Compare(x.Exists, y.Exists);
            }
            return comparison;
        }
        int IComparer<DirectoryInfo>.Compare(DirectoryInfo x, DirectoryInfo y)
        {
            return Compare(x,y);
        }

        public bool Equals(DirectoryInfo x, DirectoryInfo y)
        {
            return Compare(x,y)==0;
        }

        public int GetHashCode(DirectoryInfo obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Normalize(obj.FullName));
        }
    }
}
