/*
 * Builds IComparer<T> instances from delegates. Each Create overload wraps either a key selector
 * with a key comparer, or a raw Comparison, in the internal Comparer<T> subclass, which forwards
 * every Compare call to the stored delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Alririo.Collections
{
    public static class AnonymousComparer
    {
        public static IComparer<T> Create<T, TKey>(Func<T, TKey> selector) => Create(selector, Comparer<TKey>.Default);
        /// <summary>
        /// Each Compare call runs the selector on both arguments and caches no keys, so a costly
        /// selector runs again on every comparison during a sort.
        /// </summary>
        public static IComparer<T> Create<T, TKey>(Func<T, TKey> selector, IComparer<TKey> comparer) => new AnonymousComparer<T>((x, y) => comparer.Compare(selector(x), selector(y)));
        public static IComparer<T> Create<T>(Comparison<T> comparison) => new AnonymousComparer<T>(comparison);
    }

    [SuppressMessage("Microsoft.Design", "CA1012"), SuppressMessage("Microsoft.Naming", "CA1710")]
    [EditorBrowsable(EditorBrowsableState.Never), Serializable]
    internal class AnonymousComparer<T> : Comparer<T>
    {
        private readonly Comparison<T> comparison;

        public AnonymousComparer(Comparison<T> comparison) => this.comparison = comparison;
        public override int Compare(T x, T y) => comparison(x, y);
    }
}
