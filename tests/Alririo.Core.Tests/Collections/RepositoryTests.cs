/*
 * Checks Repository's reference counting, disposal of released or replaced values and snapshots
 * published to subscribers, that a value whose last reference is being released is not handed out
 * again, and the older SingletonRepository's counting of a single shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

#pragma warning disable CS0618 // SingletonRepository is obsolete

namespace Alririo.Collections
{
    public class RepositoryTests
    {
        /// <summary>
        /// Records whether Dispose was called.
        /// </summary>
        private class Resource : IDisposable
        {
            public bool Disposed { get; private set; }
            public void Dispose() => Disposed = true;
        }

        [Fact]
        public void ReferenceCountedObservableRepository()
        {
            var repository = new Repository<string, Resource>();
            var snapshots = new List<Resource[]>();
            repository.Subscribe(values => snapshots.Add(values.ToArray()));
            // Subscribing at once delivers the current, empty, snapshot.
            Assert.Empty(Assert.Single(snapshots));

            var first = repository.GetOrAdd("k", _ => new Resource(), out var created);
            Assert.True(created);
            // A second GetOrAdd returns the same value and adds a reference without publishing a
            // snapshot.
            Assert.Same(first, repository.GetOrAdd("k", _ => new Resource(), out created));
            Assert.False(created);
            Assert.Equal(1, repository.Count);
            Assert.Equal(new[] { "k" }, repository.Keys);
            Assert.Equal(new[] { first }, snapshots.Last());

            // Release returns the remaining count; the value is disposed and removed only at 0.
            Assert.Equal(1, repository.Release("k"));
            Assert.False(first.Disposed);
            Assert.Equal(0, repository.Release("k"));
            Assert.False(repository.ContainsKey("k"));
            Assert.True(first.Disposed);
            Assert.Empty(snapshots.Last());
            // Snapshots were published on subscribe, on the first add and on the removal: 3 in
            // all.
            Assert.Equal(3, snapshots.Count);

            var old = repository.GetOrAdd("u", _ => new Resource());
            var replacement = repository.AddOrUpdate("u", _ => new Resource(), (_, previous) => new Resource(), out created);
            // Replacing a value disposes the old one, and created is reported as true.
            Assert.True(old.Disposed);
            Assert.True(created);
            Assert.Same(replacement, Assert.Single(repository));

            repository.Dispose();
            // Disposing the repository disposes every value it still holds.
            Assert.True(replacement.Disposed);
            Assert.True(repository.IsDisposed);
        }

        /// <summary>
        /// Dispose signals Disposing and then blocks until Proceed is set, or five seconds pass,
        /// holding a release inside disposal.
        /// </summary>
        private class SlowResource : IDisposable
        {
            public readonly ManualResetEventSlim Disposing = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Proceed = new ManualResetEventSlim();
            public void Dispose()
            {
                Disposing.Set();
                Proceed.Wait(TimeSpan.FromSeconds(5));
            }
        }

        [Fact]
        public void ValueBeingReleasedIsNotHandedOut()
        {
            // Runs the same check once through GetOrAdd and once through AddOrUpdate.
            var adds = new Func<Repository<string, SlowResource>, (SlowResource value, bool created)>[]
            {
                r => (r.GetOrAdd("k", _ => new SlowResource(), out var created), created),
                r => (r.AddOrUpdate("k", _ => new SlowResource(), (_, previous) => previous, out var created), created),
            };
            foreach (var add in adds)
            {
                var repository = new Repository<string, SlowResource>();
                var last = repository.GetOrAdd("k", _ => new SlowResource());
                var release = Task.Run(() => repository.Release("k"));
                // Waits until the release of the only reference is inside Dispose.
                last.Disposing.Wait();
                var adding = Task.Run(() => add(repository));
                // Gives the add up to 200 ms to run while that disposal is still pending.
                adding.Wait(200); // while Release of the last reference is still disposing
                last.Proceed.Set();
                release.Wait();
                Assert.True(adding.Result.created);
                Assert.NotSame(last, adding.Result.value);
                Assert.True(repository.TryGetValue("k", out var held));
                // The add must create a fresh value, and that value is what the repository holds
                // afterwards.
                Assert.Same(held, adding.Result.value);
            }
        }

        [Fact]
        public void SingletonRepositoryCountsReferences()
        {
            var repository = new SingletonRepository<Resource>();
            var made = 0;
            var first = repository.GetOrAdd(() => { made++; return new Resource(); });
            Assert.Same(first, repository.GetOrAdd(() => { made++; return new Resource(); }));
            // The factory runs only once; the second call reuses the instance.
            Assert.Equal(1, made);

            // Releasing an instance the repository never handed out throws.
            Assert.Throws<ArgumentException>(() => repository.Release(new Resource()));
            repository.Release(first);
            Assert.False(first.Disposed);
            Assert.True(repository.Contains(first));
            // The second release ends the last reference, which disposes and removes the instance.
            repository.Release(first);
            Assert.True(first.Disposed);
            Assert.Equal(0, repository.Count);

            var second = repository.GetOrAdd(() => new Resource());
            // After removal a new call builds a new instance.
            Assert.NotSame(first, second);
            repository.Dispose();
            Assert.True(second.Disposed);
            Assert.Empty(repository);
        }
    }
}
