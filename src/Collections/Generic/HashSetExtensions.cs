/*
 * Bulk add and remove for HashSet that report whether the set changed. Add or Remove runs before
 * the accumulator is checked, so every value is processed and the result is true if any single
 * value made a change.
 */
using System.Collections.Generic;
using System.Linq;

namespace Alririo.Collections.Generic
{
    public static class HashSetExtensions
    {
        public static bool AddRange<T>(this HashSet<T> self, params T[] values) =>
            self.AddRange(values.AsEnumerable());

        public static bool AddRange<T>(this HashSet<T> self, IEnumerable<T> values) =>
            values.Aggregate(false, (acc, value) => self.Add(value) ? true : acc);

        public static bool RemoveRange<T>(this HashSet<T> self, params T[] values) =>
            self.RemoveRange(values.AsEnumerable());

        public static bool RemoveRange<T>(this HashSet<T> self, IEnumerable<T> values)
        {
            return values.Aggregate(false, (acc, value) => self.Remove(value) ? true : acc);
        }
    }
}
