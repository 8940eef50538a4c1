/*
 * Maps each key to a list, keeping insertion order and duplicates. Add creates a missing key's
 * list on first use and then appends to it, and the indexer's setter appends the same way, so a
 * key's list only grows through this class.
 */
using System.Collections.Generic;

namespace Alririo.Collections.Generic
{
    public class LookupListTable<TKey, TValue> : IEnumerable<KeyValuePair<TKey, List<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> dic;
            
        public LookupListTable()
            => dic = new Dictionary<TKey, List<TValue>>();

        public LookupListTable(IEqualityComparer<TKey> comparer)
            => dic = new Dictionary<TKey, List<TValue>>(comparer);

        public int Count =>
            dic.Count;

        public IEqualityComparer<TKey> Comparer =>
            dic.Comparer;

        /// <summary>
        /// Setting appends to any existing list instead of replacing it; getting a missing key
        /// throws.
        /// </summary>
        public List<TValue> this[TKey key]
        {
            get => dic[key];
            set => Add(key, value);
        }

        public void Add(TKey key, params TValue[] values) =>
            Add(key, (IEnumerable<TValue>)values);

        /// <summary>
        /// A missing key gets an empty list even when values is empty.
        /// </summary>
        public void Add(TKey key, IEnumerable<TValue> values)
        {
            if (!dic.TryGetValue(key, out var list))
                dic.Add(key, list = new List<TValue>());

            list.AddRange(values);
        }

        public bool TryGetValue(TKey key, out List<TValue> group) =>
            dic.TryGetValue(key, out group);

        public IEnumerator<KeyValuePair<TKey, List<TValue>>> GetEnumerator() =>
            dic.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            dic.GetEnumerator();
    }
}
