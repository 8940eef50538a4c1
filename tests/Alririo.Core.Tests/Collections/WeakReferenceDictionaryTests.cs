/*
 * Checks that WeakReferenceDictionary stores and looks up values like a dictionary while holding
 * them weakly, so an entry whose value is collected disappears and its key can be reused.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xunit;

namespace Alririo.Collections
{
    public class WeakReferenceDictionaryTests
    {
        [Fact]
        public void HoldsValuesWeakly()
        {
            var dictionary = new WeakReferenceDictionary<string, object>();
            var a = new object();
            dictionary.Add("a", a);
            // Adding a key already present throws.
            Assert.Throws<InvalidOperationException>(() => dictionary.Add("a", new object()));
            Assert.Same(a, dictionary["a"]);
            Assert.Throws<KeyNotFoundException>(() => dictionary["x"]);
            Assert.Same(a, dictionary.GetOrAdd("a", _ => new object()));
            var b = dictionary.GetOrAdd("b", _ => new object());
            Assert.True(dictionary.TryGetValue("b", out var found) && found == b);
            Assert.Equal(2, dictionary.Values.Count);
            // A factory returning null makes AddOrUpdate throw exactly Exception.
            Assert.Throws<Exception>(() => dictionary.AddOrUpdate("c", _ => null, (_, v) => v));

            // The value is created in a separate non-inlined method so no live reference to it
            // remains here.
            AddUnreferenced(dictionary, "d");
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // After collection the entry is gone, and the key can then be added again.
            Assert.False(dictionary.ContainsKey("d"));
            dictionary.Add("d", b);
            Assert.Same(b, dictionary["d"]);
            // Keeps a alive through the collection so its entry survives.
            GC.KeepAlive(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddUnreferenced(WeakReferenceDictionary<string, object> dictionary, string key) => dictionary.Add(key, new object());
    }
}
