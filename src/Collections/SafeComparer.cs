/*
 * Wraps an equality comparer so that Equals handles nulls itself: identical references, including
 * two nulls, are equal, one null is unequal, and only non-null pairs reach the wrapped comparer.
 */
using System.Collections.Generic;

namespace Alririo.Collections
{
    public class SafeComparer<T> : IEqualityComparer<T>
    {
        private readonly IEqualityComparer<T> unsafeComparer;
        public SafeComparer(IEqualityComparer<T> unsafeComparer) => this.unsafeComparer = unsafeComparer;

        public bool Equals(T x, T y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return this.unsafeComparer.Equals(x, y);
        }

        /// <summary>
        /// Adds a fixed unchecked offset to the wrapped hash and passes obj unchanged, including
        /// null, to the wrapped comparer.
        /// </summary>
        public int GetHashCode(T obj) => unchecked(1215139212 * -1521134295) + this.unsafeComparer.GetHashCode(obj);
    }
}
