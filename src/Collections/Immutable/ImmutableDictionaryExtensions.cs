/*
 * Helpers for immutable dictionaries that return a new dictionary and leave the one they are
 * called on unchanged. Lookup and SetOrRemoveItem connect dictionary entries with the Option type.
 * SetAndRemoveItems applies a batch of optional values, and SetOrAdd inserts or overwrites a
 * single key.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Alririo.Collections.Immutable
{
    public static class ImmutableDictionaryExtensions
    {
        public static Option<TValue> Lookup<TKey, TValue>(this IImmutableDictionary<TKey, TValue> self, TKey key) =>
            ((IReadOnlyDictionary<TKey, TValue>)self).TryGetValue(key, out var x) ? Option.Some(x) : Option.None<TValue>();

        public static IImmutableDictionary<TKey, TValue> SetOrRemoveItem<TKey, TValue>(this IImmutableDictionary<TKey, TValue> self, TKey key, Option<TValue> value) =>
            Option.None(Option.Some(value, item => self.SetItem(key, item)), () => self.Remove(key));

        /// <summary>
        /// Zip pairs keys with values and stops at the shorter sequence. The zipped pairs are
        /// enumerated twice, once for the values to set and once for the keys to remove, and the
        /// removals are applied after the sets.
        /// </summary>
        public static IImmutableDictionary<TKey, TValue> SetAndRemoveItems<TKey, TValue>(this IImmutableDictionary<TKey, TValue> self, IEnumerable<TKey> keys, IEnumerable<Option<TValue>> values)
        {
            var kvps = keys.Zip(values, (key, value) => new { key, value });
            var someKvps = kvps.Where(kv => kv.value.IsSome).Select(kv => new KeyValuePair<TKey, TValue>(kv.key, (TValue)kv.value));
            var noneKeys = kvps.Where(kv => kv.value.IsNone).Select(kv => kv.key);
            return self.SetItems(someKvps).RemoveRange(noneKeys);
        }

        /// <summary>
        /// Works only when source is an ImmutableDictionary; any other implementation makes the
        /// cast throw.
        /// </summary>
        public static IImmutableDictionary<TKey, TValue> SetOrAdd<TKey, TValue>(this IImmutableDictionary<TKey, TValue> source, TKey key, TValue value) =>
            ((ImmutableDictionary<TKey, TValue>)source).SetOrAdd(key, value);

        public static ImmutableDictionary<TKey, TValue> SetOrAdd<TKey, TValue>(this ImmutableDictionary<TKey, TValue> source, TKey key, TValue value)
        {
            var golden = source;

            // AddOrUpdate runs on a local copy, so it only produces a new dictionary that adds the
            // key or overwrites it with value, and source itself is not changed.
            ImmutableInterlocked.AddOrUpdate(ref golden, key, value, (k, v) => value);

            return golden;
        }
    }
}
