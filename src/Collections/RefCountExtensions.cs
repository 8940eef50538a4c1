using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Alririo.Collections
{
    /// <summary>
    /// A thread-safe reference count kept per object; an object never counted has 0.
    /// </summary>
    public static class RefCountExtensions
    {
        private static readonly ConditionalWeakTable<IDisposable, StrongBox<int>> Counts = new ConditionalWeakTable<IDisposable, StrongBox<int>>();

        public static int RefCount(this IDisposable self) =>
            Counts.TryGetValue(self, out var count) ? Volatile.Read(ref count.Value) : 0;

        public static int AddRef(this IDisposable self) =>
            Interlocked.Increment(ref Counts.GetOrCreateValue(self).Value);

        /// <summary>
        /// Disposes the object when its count reaches zero.
        /// </summary>
        public static int Release(this IDisposable self)
        {
            var count = Interlocked.Decrement(ref Counts.GetOrCreateValue(self).Value);
            if (count == 0)
            {
                self.Dispose();
            }
            return count;
        }
    }
}
