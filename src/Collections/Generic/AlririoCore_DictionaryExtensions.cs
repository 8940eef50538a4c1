/*
 * Extension helpers for dictionaries that read a value, add missing entries from a factory, invert
 * keys and values, and group values into per-key collections. The read helpers work on
 * IReadOnlyDictionary and never change the source. GetOrAdd, AddRange and Merge change the
 * dictionary passed in. Swap builds a new dictionary and leaves the source untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alririo.Collections.Generic
{
    public static class AlririoCore_DictionaryExtensions
    {
        /// <summary>
        /// Each pair goes through IDictionary.Add, so a key that already exists makes Add throw,
        /// and any pairs added before it stay in the dictionary.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> self, IEnumerable<KeyValuePair<TKey, TValue>> values) =>
            values.ForEach(value => self.Add(value));

        /// <summary>
        /// The factory runs only on a miss, and its result is stored through the indexer before it
        /// is returned; created tells the caller which branch ran.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Func<TKey, TValue> valueFactory, out bool created)
        {
            if (source.TryGetValue(key, out TValue value))
            {
                created = false;
                return value;
            }
            else
            {
                created = true;
                return source[key] = valueFactory(key);
            }
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (source.TryGetValue(key, out TValue value))
            {
                return value;
            }
            else
            {
                return source[key] = valueFactory(key);
            }
        }

        /// <summary>
        /// Unlike GetOrAdd, the factory's result is only returned and never stored, so the next
        /// call on a missing key runs the factory again.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> source, TKey key, Func<TKey, TValue> defaultFactory)
        {
            if (source.TryGetValue(key, out TValue value))
            {
                return value;
            }
            else
            {
                return defaultFactory(key);
            }
        }

        /// <summary>
        /// A miss gives default(TValue), so a stored default value looks the same as a missing key.
        /// </summary>
        public static TValue TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> self, TKey key) =>
            self.TryGetValue(key, out TValue value) ? value : default;

        /// <summary>
        /// The values become keys with the default comparer for TValue; two keys that share a value
        /// make Dictionary.Add throw.
        /// </summary>
        public static IDictionary<TValue, TKey> Swap<TKey, TValue>(this IDictionary<TKey, TValue> source)
        {
            var dict = new Dictionary<TValue, TKey>(source.Count);
            foreach (var keyValue in source)
            {
                dict.Add(keyValue.Value, keyValue.Key);
            }

            return dict;
        }

        /// <summary>
        /// Groups each value under its key and fills self in place; a key that is not yet present
        /// gets a new collection from the factory, which is a List when no factory is given.
        /// </summary>
        public static IDictionary<TKey, ICollection<TValue>> Merge<TKey, TValue>(this IDictionary<TKey, ICollection<TValue>> self, IDictionary<TKey, TValue> value, Func<ICollection<TValue>> collectionFactory = null)
        {
            collectionFactory = collectionFactory ?? (() => new List<TValue>());
            foreach (var keyValue in value)
            {
                if (!self.TryGetValue(keyValue.Key, out var collection))
                {
                    self.Add(keyValue.Key, collection = collectionFactory());
                }

                collection.Add(keyValue.Value);
            }

            return self;
        }
    }
}
