/*
 * Keeps a thread-safe map from keys to disposable values and publishes an array snapshot of the
 * entries through a BehaviorSubject when an entry is added or removed. GetOrAdd and AddOrUpdate
 * call AddRef on the value they return; Release calls Release on it and removes the entry when
 * that returns zero, so each acquire is paired with a Release. Keys, Values and Count read the
 * last published snapshot, while ContainsKey, TryGetValue and enumeration read the live
 * dictionary. Dispose disposes every remaining value, clears the map, then disposes the subject.
 */
using Alririo.Diagnostics;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Alririo.Collections
{
    public class Repository<TKey, TValue> : IRepository<TKey, TValue>
        where TValue : class, IDisposable
    {
        private readonly CompositeDisposable disposable;
        private readonly ConcurrentDictionary<TKey, TValue> container;
        /// <summary>
        /// Starts with an empty array so that Count and new subscribers see zero entries before
        /// anything is added.
        /// </summary>
        private readonly BehaviorSubject<KeyValuePair<TKey, TValue>[]> subject;

        public Repository() : this(EqualityComparer<TKey>.Default) { }
        public Repository(IEqualityComparer<TKey> comparer)
        {
            this.subject = new BehaviorSubject<KeyValuePair<TKey, TValue>[]>(Array.Empty<KeyValuePair<TKey, TValue>>());
            this.container = new ConcurrentDictionary<TKey, TValue>(comparer);
            // CompositeDisposable disposes its members in order, so the stored values are disposed
            // and the map cleared before the subject is disposed.
            this.disposable = new CompositeDisposable(
                Disposable.Create(() =>
                {
                    this.container.ForEach(kv =>
                    {
                        // Entries still present here were never released down to zero or removed,
                        // hence the warning traced around each Dispose.
                        var message = $"WARNING: {this}[{ToString(kv.Key, kv.Value)}].Dispose()";
                        TraceMT.WriteLine($">> {message}");
                        kv.Value.Dispose();
                        TraceMT.WriteLine($"<< {message}");
                    });
                    this.container.Clear();
                }),
                this.subject);
        }

        /// <summary>
        /// These three read the last snapshot published by OnNext, not the live dictionary, so they
        /// can differ from ContainsKey or enumeration.
        /// </summary>
        public IEnumerable<TKey> Keys => this.subject.Value.Select(kv => kv.Key);
        public IEnumerable<TValue> Values => this.subject.Value.Select(kv => kv.Value);
        public int Count => this.subject.Value.Length;
        public bool IsDisposed => this.disposable.IsDisposed;

        public bool ContainsKey(TKey key) => this.container.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => this.container.TryGetValue(key, out value);

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) => GetOrAdd(key, valueFactory, out var _);
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory, out bool created)
        {
            TValue GetValue(TKey k, Func<TKey, TValue> v)
            {
                // Monitor locks are re-entrant, so taking the same lock again inside the outer
                // lock on the same thread does not deadlock.
                lock (this.container)
                {
                    // valueFactory runs while the lock is held, so it must not wait on another
                    // thread that needs this repository.
                    return this.container.GetOrAdd(k, v);
                }
            }
            // The outer lock makes lookup, the RefCount test and AddRef atomic with respect to
            // Release, so a value cannot be removed between being found and being counted.
            lock (this.container)
            {
                var value = GetValue(key, valueFactory);
                // The test runs before AddRef: the first caller sees a count of 0 and gets created
                // true, the count then becomes 1; a second caller sees 1, gets false, and the
                // count becomes 2.
                created = value.RefCount() == 0;
                value.AddRef();
                if (created) this.OnNext();
                return value;
            }
        }

        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory) => AddOrUpdate(key, addValueFactory, updateValueFactory, out var _);
        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory, out bool created)
        {
            TValue GetValue(TKey k, Func<TKey, TValue> a, Func<TKey, TValue, TValue> u)
            {
                lock (this.container)
                {
                    return this.container.AddOrUpdate(k, a, (existingKey, previousValue) =>
                    {
                        var value = u(existingKey, previousValue);
                        // When the update factory returns a different object, the previous value
                        // gets one Release call but is not disposed here; returning the same
                        // instance leaves its count unchanged.
                        if (!ReferenceEquals(value, previousValue)) previousValue.Release();
                        return value;
                    });
                }
            }
            lock (this.container)
            {
                var value = GetValue(key, addValueFactory, updateValueFactory);
                // As in GetOrAdd, created is true only when the resulting value has RefCount zero,
                // which also covers a fresh object returned by the update factory.
                created = value.RefCount() == 0;
                value.AddRef();
                if (created) this.OnNext();
                return value;
            }
        }

        public int Release(TKey key) => Release(key, out var _);
        public int Release(TKey key, out TValue value)
        {
            var refs = 0;
            lock (this.container)
            {
                if (this.container.TryGetValue(key, out value))
                {
                    // refs is the count returned by Release; at zero the entry is removed and a
                    // new snapshot published. A missing key returns 0 with value null.
                    refs = value.Release();
                    if (refs == 0)
                    {
                        if (this.container.TryRemove(key, out var _))
                        {
                            this.OnNext();
                        }
                    }
                }
            }
            return refs;
        }

        public bool TryRemove(TKey key) => TryRemove(key, out var _);
        /// <summary>
        /// Removes the entry whatever its reference count, without calling Release or Dispose on
        /// the value it hands back.
        /// </summary>
        public bool TryRemove(TKey key, out TValue value)
        {
            if (this.container.TryRemove(key, out value))
            {
                this.OnNext();
                return true;
            }
            return false;
        }

        public void Dispose() => this.disposable.Dispose();

        public override string ToString() => TypeEx.GetSmartName(GetType());

        /// <summary>
        /// BehaviorSubject replays its latest value, so an observer gets the current contents at
        /// once and then a new sequence on each publish.
        /// </summary>
        public IDisposable Subscribe(IObserver<IEnumerable<TValue>> observer) => this.subject
            .Select(kvs => kvs.Select(kv => kv.Value))
            .Subscribe(observer);

        /// <summary>
        /// Enumerates the live dictionary, not the published snapshot.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator() => this.container.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Override to change how an entry is shown in the disposal warnings.
        /// </summary>
        protected virtual object ToString(TKey key, TValue value) => $"{key}: {value}";
        /// <summary>
        /// Copies the live dictionary into a new array, so a published snapshot does not change
        /// with later adds or removals.
        /// </summary>
        private void OnNext() => this.subject.OnNext(this.container.ToArray());
    }
}
