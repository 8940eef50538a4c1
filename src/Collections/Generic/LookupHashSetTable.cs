/*
 * Maps each key to a hash set of values, so values gathered under one key have no duplicates.
 * Adding to an existing key merges into its set instead of replacing it, and the indexer's setter
 * does the same. Removing values leaves the key in place, even when its set becomes empty.
 */
using System.Collections.Generic;

namespace Alririo.Collections.Generic
{
    public class LookupHashSetTable<TKey, TValue> : IEnumerable<KeyValuePair<TKey, HashSet<TValue>>>
    {
        private readonly Dictionary<TKey, HashSet<TValue>> dic;
            
        public LookupHashSetTable()
            => dic = new Dictionary<TKey, HashSet<TValue>>();

        public LookupHashSetTable(IEqualityComparer<TKey> comparer)
            => dic = new Dictionary<TKey, HashSet<TValue>>(comparer);

        public int Count =>
            dic.Count;

        public IEqualityComparer<TKey> Comparer =>
            dic.Comparer;

        /// <summary>
        /// The getter throws for a missing key. The setter adds the given values to any set already
        /// stored and does not replace it.
        /// </summary>
        public HashSet<TValue> this[TKey key]
        {
            get => dic[key];
            set => Add(key, value);
        }

        public bool TryGetValue(TKey key, out HashSet<TValue> group) =>
            dic.TryGetValue(key, out group);

        public bool Add(TKey key, params TValue[] values) =>
            Add(key, (IEnumerable<TValue>)values);

        /// <summary>
        /// True when a new key was created, even with no values, or when at least one value was new
        /// to an existing set. The new set uses the default comparer for TValue.
        /// </summary>
        public bool Add(TKey key, IEnumerable<TValue> values)
        {
            if (dic.TryGetValue(key, out var set))
            {
                return set.AddRange(values);
            }
            else
            {
                dic.Add(key, new HashSet<TValue>(values));
                return true;
            }
        }

        /// <summary>
        /// False when the key is missing or none of the values were present.
        /// </summary>
        public bool Remove(TKey key, IEnumerable<TValue> values) =>
            dic.TryGetValue(key, out var set) && set.RemoveRange(values);

        public bool Remove(TKey key) =>
            dic.Remove(key);

        public IEnumerator<KeyValuePair<TKey, HashSet<TValue>>> GetEnumerator() =>
            dic.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            dic.GetEnumerator();
    }
}
