/*
 * Stores synonym groups as a key plus its set of synonyms, with further tables to consult as
 * fallbacks. GetSynonyms checks this table first, by key or by membership, then merges the results
 * from every fallback table. AreSynonyms builds on GetSynonyms. Trace writes the groups only in
 * DEBUG builds.
 */
using System.Collections.Generic;
using System.Linq;

using Alririo.Collections.Generic;
using Alririo.Linq;

using System.Diagnostics;

namespace Alririo.Collections.Generic
{
    public class SynonymsTable<T> : LookupHashSetTable<T, T>
    {
        /// <summary>
        /// A set, so the same fallback table is consulted once.
        /// </summary>
        private readonly HashSet<SynonymsTable<T>> fallback;

        public SynonymsTable(params SynonymsTable<T>[] fallback)
            : this(EqualityComparer<T>.Default, fallback) { }

        public SynonymsTable(IEqualityComparer<T> comparer, params SynonymsTable<T>[] fallback)
            : base(comparer)
            => this.fallback = new HashSet<SynonymsTable<T>>(fallback);

        /// <summary>
        /// The synonyms of the given value, kept only where they also appear in the given sequence.
        /// </summary>
        public IEnumerable<T> GetSynonyms(T of, IEnumerable<T> inside) =>
            this.GetSynonyms(of).Intersect(inside, Comparer);

        /// <summary>
        /// With {a: {b, c}}, asking for a gives b and c, and asking for b gives a and c. A key
        /// lookup leaves the key out of the result, while a member lookup adds the key and drops
        /// the queried value.
        /// </summary>
        public IEnumerable<T> GetSynonyms(T of)
        {
            var result = new HashSet<T>(Comparer);

            if (this.TryGetValue(of, out var synonyms))
            {
                result.AddRange(synonyms);
            }
            else
            {
                // This search compares values one by one, and only the first group that contains
                // the value is used.
                foreach (var pair in this)
                {
                    if (pair.Value.Contains(of, Comparer))
                    {
                        result.AddRange(pair.Value.Except(EnumerableEx.Return(of), Comparer).StartWith(pair.Key));
                        break;
                    }
                }
            }

            if (this.fallback.Any())
            {
                // Fallback results go into the same set, so each value appears once.
                result.AddRange(this.fallback.SelectMany(table => table.GetSynonyms(of)));
            }
            return result;
        }

        /// <summary>
        /// Calls compile only when the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void Trace() =>
            this.Trace(title: null);

        [Conditional("DEBUG")]
        public void Trace(string title, string indent = null)
        {
            indent = indent ?? string.Empty;

            System.Diagnostics.Trace.WriteLine(indent + title);
            indent = indent + "  ";

            foreach (var pair in this)
            {
                System.Diagnostics.Trace.WriteLine($"{indent}{pair.Key} : {pair.Value.ToStringInline()}");
            }
        }

        /// <summary>
        /// Returns this so calls can be chained.
        /// </summary>
        internal SynonymsTable<T> AddFallback(SynonymsTable<T> table)
        {
            this.fallback.Add(table);
            return this;
        }
    }

    public static class SynonymsTableExtensions
    {
        public static bool AreSynonyms<T>(this SynonymsTable<T> self, T item1, T item2) =>
            self.AreSynonyms(item1, item2, EqualityComparer<T>.Default);

        /// <summary>
        /// Because GetSynonyms(item1) does not include item1 itself, AreSynonyms(x, x) is true only
        /// if x is listed among its own synonyms.
        /// </summary>
        public static bool AreSynonyms<T>(this SynonymsTable<T> self, T item1, T item2, IEqualityComparer<T> comparer) =>
            self.GetSynonyms(item1).Contains(item2, comparer);
    }
}
