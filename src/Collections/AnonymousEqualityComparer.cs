/*
 * Builds IEqualityComparer<T> instances from delegates. The Create overloads either project both
 * items to a key and compare the keys, or take equals and hash functions directly. Either way the
 * result is the internal EqualityComparer<T> subclass, which forwards Equals and GetHashCode to
 * the stored delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Alririo.Collections
{
    public static class AnonymousEqualityComparer
    {
        public static IEqualityComparer<T> Create<T, TKey>(Func<T, TKey> selector) => Create(selector, EqualityComparer<TKey>.Default);
        /// <summary>
        /// Equality and hashing both go through the same selector and key comparer, so items with
        /// equal keys get equal hash codes, as hash-based collections require.
        /// </summary>
        public static IEqualityComparer<T> Create<T, TKey>(Func<T, TKey> selector, IEqualityComparer<TKey> comparer) => new AnonymousEqualityComparer<T>((x, y) => comparer.Equals(selector(x), selector(y)), x => comparer.GetHashCode(selector(x)));
        /// <summary>
        /// The two delegates must agree: items that equals reports as equal need the same
        /// getHashCode result, or dictionaries and sets will miss matches.
        /// </summary>
        public static IEqualityComparer<T> Create<T>(Func<T, T, bool> equals, Func<T, int> getHashCode) => new AnonymousEqualityComparer<T>(equals, getHashCode);
    }

    [SuppressMessage("Microsoft.Design", "CA1012"), SuppressMessage("Microsoft.Naming", "CA1710")]
    [EditorBrowsable(EditorBrowsableState.Never), Serializable]
    internal class AnonymousEqualityComparer<T> : EqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;
        private readonly Func<T, int> getHashCode;

        public AnonymousEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            this.equals = equals;
            this.getHashCode = getHashCode;
        }

        public override bool Equals(T x, T y) => equals(x, y);
        public override int GetHashCode(T obj) => getHashCode(obj);
    }
}
