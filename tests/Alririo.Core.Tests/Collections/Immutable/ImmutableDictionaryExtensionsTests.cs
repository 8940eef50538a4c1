/*
 * Checks the Option-based immutable dictionary helpers: Lookup returns Some or None,
 * SetOrRemoveItem and SetAndRemoveItems set a key for Some and remove it for None, and SetOrAdd
 * returns a new dictionary.
 */
using System;
using System.Collections.Immutable;
using Xunit;

namespace Alririo.Collections.Immutable
{
    public class ImmutableDictionaryExtensionsTests
    {
        [Fact]
        public void LookupSetAndRemoveWithOptions()
        {
            IImmutableDictionary<string, int> dictionary = ImmutableDictionary<string, int>.Empty.Add("a", 1).Add("b", 2);
            var found = dictionary.Lookup("a");
            Assert.True(found.IsSome);
            Assert.Equal(1, (int)found);
            Assert.True(dictionary.Lookup("x").IsNone);

            Assert.Equal(5, dictionary.SetOrRemoveItem("a", Option.Some(5))["a"]);
            Assert.False(dictionary.SetOrRemoveItem("a", Option.None<int>()).ContainsKey("a"));

            // Keys and options pair by position: "a" gets 7 and "b" is removed.
            var changed = dictionary.SetAndRemoveItems(new[] { "a", "b" }, new[] { Option.Some(7), Option.None<int>() });
            Assert.Equal(7, changed["a"]);
            Assert.False(changed.ContainsKey("b"));

            Assert.Equal(3, dictionary.SetOrAdd("c", 3)["c"]);
            Assert.Equal(4, dictionary.SetOrAdd("a", 4)["a"]);
            // The original dictionary is unchanged after all these calls.
            Assert.Equal(1, dictionary["a"]);

            // Casting a None to its value throws.
            Assert.Throws<InvalidOperationException>(() => (int)Option.None<int>());
        }
    }
}
