/*
 * Holds at most one disposable value behind a lock. GetOrAdd creates it with the factory only when
 * none is held and calls AddRef on it for every caller. Release calls Release on it and drops it
 * when that returns zero, so the next GetOrAdd builds a new one. Dispose disposes any held value
 * and clears it, and enumeration yields the value if present.
 */
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Alririo.Collections
{
    [Obsolete("Use Alririo.Threading.Singleton instead")]
    [SuppressMessage("Microsoft.Naming", "CA1715")]
    public class SingletonRepository<TValue> : IEnumerable<TValue>, IDisposable
        where TValue : class, IDisposable
    {
        private readonly object gate = new object();
        private TValue value;

        public bool Contains(TValue value)
        {
            lock (this.gate)
            {
                // Uses object.Equals, so passing null returns true when no value is held.
                return Equals(value, this.value);
            }
        }

        public TValue Value
        {
            get
            {
                lock (this.gate)
                {
                    return this.value;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (this.gate)
                {
                    return this.value == null ? 0 : 1;
                }
            }
        }

        public TValue GetOrAdd(Func<TValue> valueFactory)
        {
            lock (this.gate)
            {
                if (this.value == null)
                {
                    // The factory runs inside the lock, so concurrent callers share one created
                    // value instead of each building their own.
                    this.value = valueFactory();
                }
                this.value.AddRef();
                return this.value;
            }
        }

        public TValue Release(TValue value)
        {
            lock (this.gate)
            {
                // Releasing any instance other than the one currently held throws
                // ArgumentException, including one already dropped after reaching zero.
                if (!ReferenceEquals(value, this.value))
                {
                    throw new ArgumentException("value");
                }
                if (this.value.Release() == 0)
                {
                    // Clearing the field lets the next GetOrAdd create a fresh value; the released
                    // value itself is not disposed here.
                    this.value = default(TValue);
                }
                return value;
            }
        }

        public void Dispose()
        {
            lock (this.gate)
            {
                if (this.value != null)
                {
                    // Disposal ignores the reference count, so callers still holding the value are
                    // left with a disposed object.
                    this.value.Dispose();
                    this.value = default(TValue);
                }
            }
        }

        public IEnumerator<TValue> GetEnumerator() => this.Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private IEnumerable<TValue> Items
        {
            get
            {
                // Reads once through the locked Value property, so the lock is never held while
                // yielding.
                var value = this.Value;
                if (value != null)
                {
                    yield return value;
                }
            }
        }
    }
}
