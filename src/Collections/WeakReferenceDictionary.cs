/*
 * Implements IDictionary over a ConcurrentDictionary of weak references, so stored values can be
 * garbage-collected while their keys remain. Lookups treat an entry whose target was collected as
 * missing, and Add, CopyTo and enumeration first purge such dead entries. Count and Keys still
 * include dead entries not yet purged, while Values and enumeration skip them. The pair-based
 * Contains and Remove throw NotSupportedException.
 */
using Alririo.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Alririo.Collections
{
    [SuppressMessage("Microsoft.Naming", "CA1710")]
    public class WeakReferenceDictionary<TKey, TValue> : IDictionary<TKey, TValue>
        where TValue : class
    {
        private readonly ConcurrentDictionary<TKey, WeakReference<TValue>> container;

        public WeakReferenceDictionary() => this.container = new ConcurrentDictionary<TKey, WeakReference<TValue>>();
        public WeakReferenceDictionary(IEqualityComparer<TKey> comparer) => this.container = new ConcurrentDictionary<TKey, WeakReference<TValue>>(comparer);

        public TValue this[TKey key]
        {
            get
            {
                if (this.container.TryGetValue(key, out var value) && value.TryGetTarget(out var target))
                {
                    return target;
                }
                throw new KeyNotFoundException($"Key {key} not found");
            }
            // An existing WeakReference is retargeted rather than replaced, so assigning again
            // revives a key whose value was collected.
            set => this.container.AddOrUpdate(key, k => new WeakReference<TValue>(value), (k, wr) =>
            {
                wr.SetTarget(value);
                return wr;
            });
        }

        public bool IsEmpty => this.container.IsEmpty;
        public int Count => this.container.Count;
        public ICollection<TKey> Keys => this.container.Keys;
        /// <summary>
        /// Builds a new list of the targets alive at the time of the call; collected ones are left
        /// out.
        /// </summary>
        public ICollection<TValue> Values => this.container.Values.Select(wr => wr.GetTarget()).NonNull().ToList();

        public bool IsReadOnly => false;
        /// <summary>
        /// Purging first lets a key whose value was collected be added again; a key with a live
        /// value throws InvalidOperationException.
        /// </summary>
        public void Add(TKey key, TValue value) { var _ = Purge(); if (!this.container.TryAdd(key, new WeakReference<TValue>(value))) throw new InvalidOperationException($"Key {key} already exists"); }
        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);
        public void Clear() => this.container.Clear();
        [EditorBrowsable(EditorBrowsableState.Never)] public bool Contains(KeyValuePair<TKey, TValue> item) => throw new NotSupportedException();
        public bool ContainsKey(TKey key) => this.container.TryGetValue(key, out var value) && value.TryGetTarget(out var _);
        public bool Remove(TKey key) => this.container.TryRemove(key, out var _);
        [EditorBrowsable(EditorBrowsableState.Never)] public bool Remove(KeyValuePair<TKey, TValue> item) => throw new NotSupportedException();
        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default;
            // value is reset first so a missing key yields default; a collected target makes
            // TryGetTarget return false with null.
            return this.container.TryGetValue(key, out var wr) && wr.TryGetTarget(out value);
        }
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { var _ = Purge(); this.container.Select(kv => KeyValuePair.Create(kv.Key, kv.Value.GetTarget())).Where(kv => kv.Value != null).ToList().CopyTo(array, arrayIndex); }
        /// <summary>
        /// Reuses AddOrUpdate with an update that keeps a live target or, when the target is null
        /// after collection, rebuilds it with valueFactory; a live target is simply set to itself
        /// again.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) => this.AddOrUpdate(key, valueFactory, (k, value) => value ?? valueFactory(k));
        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
        {
            var value = default(TValue);
            // value captures the object produced by whichever delegate ran, so it can be checked
            // and returned after the dictionary call.
            lock (this.container)
            {
                this.container.AddOrUpdate(key, k => { value = addValueFactory(k); return new WeakReference<TValue>(value); }, (k, wr) =>
                {
                    value = updateValueFactory(k, wr.GetTarget());
                    wr.SetTarget(value);
                    return wr;
                });
            }
            // A null from either factory throws here, though the entry is already stored with a
            // null target, which a later Purge removes.
            if (value == null) throw new Exception($"Unable to add or update {key}");
            return value;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Dead entries are purged first; any collected after this point are still skipped by
            // the null filter while enumerating.
            var _ = Purge();
            return this.container
                .Select(kv => KeyValuePair.Create(kv.Key, kv.Value.GetTarget()))
                .Where(kv => kv.Value != null)
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Removing while enumerating is allowed because ConcurrentDictionary's enumerator
        /// tolerates concurrent changes; the result counts only removals this call actually made.
        /// </summary>
        private int Purge() => this.container
            .Where(kv => !kv.Value.TryGetTarget(out var _))
            .Select(kv => kv.Key)
            .Aggregate(0, (acc, deadKey) => acc + (this.container.TryRemove(deadKey, out var v) ? 1 : 0));
    }

    public static class WeakReferenceExtensions
    {
        /// <summary>
        /// Returns null when the target has been collected, instead of a bool with an out value.
        /// </summary>
        public static T GetTarget<T>(this WeakReference<T> weakReference) where T : class => weakReference.TryGetTarget(out var target) ? target : null;
    }
}
